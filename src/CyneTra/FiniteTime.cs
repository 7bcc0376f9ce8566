/*
 * Measures elapsed time against a limit using Time.realtimeSinceStartup, so counting is unaffected
 * by Time.timeScale. Elapsed time is split between m_runTime, the total banked at the last Start
 * or Pause, and m_startTime, the moment of the last Start or Resume; while running they combine as
 * now minus start plus banked time. A negative limit means no limit, and Stop zeroes the limit so
 * the timer reads as ended.
 */
using UnityEngine;

namespace CyneTra
{
    public class FiniteTime
    {
        protected float m_limitTime;


        protected float m_startTime;


        protected float m_runTime;

        protected bool m_isRunning;


        protected bool m_isPause = true;

        public float passTime
        {
            get
            {
                return clampToLimit(Time.realtimeSinceStartup - m_startTime + m_runTime);
            }
        }

        /// <summary>
        /// A run time no longer than the limit; an unlimited (negative) limit leaves it as it is.
        /// </summary>
        private float clampToLimit(float time)
        {
            return m_limitTime < 0 ? time : Mathf.Min(m_limitTime, time);
        }

        public float restTime
        {
            get
            {
                if (m_limitTime < 0) return -1;
                // A paused timer uses the banked time alone, because m_startTime is stale: limit
                // 10, paused after 4 seconds, gives 6.
                if (m_isPause) return m_limitTime - m_runTime;
                return m_limitTime - passTime;
            }
        }

        public bool isEnd
        {
            get
            {
                if (m_limitTime < 0)//负数无时间概念
                    return false;
                if (!m_isRunning || 0 == m_limitTime)//对象未计时或者时长为0无时间概念
                    return true;
                if (m_isPause)//判断是否暂停
                    return m_runTime >= m_limitTime;
                return progress >= 1;
            }
        }

        public bool isPause
        {
            get { return m_isPause; }
        }

        public bool isRunning
        {
            get { return m_isRunning; }
        }

        public float duration
        {
            get { return m_limitTime; }
        }

        public float progress
        {
            get
            {
                if (m_limitTime <= 0) return 0;
                // Limit 10 with 4 seconds elapsed gives restTime 6 and progress 1 - 6/10 = 0.4.
                return Mathf.Min(1 - restTime / m_limitTime, 1);
            }
        }


        public virtual void Start(float limitTime, float runTime = 0, bool isPause = false)
        {
            m_limitTime = limitTime;
            m_runTime = clampToLimit(runTime);
            m_isPause = isPause;
            m_isRunning = true;
            // A timer started paused gets its real start time from Resume; while paused, restTime
            // and isEnd never read this 0.
            m_startTime = m_isPause ? 0 : Time.realtimeSinceStartup;
        }

        public virtual void Pause()
        {
            if (!m_isPause)
            {
                m_isPause = true;
                // Banks the running stretch: started with runTime 2 and paused 3 seconds later,
                // m_runTime becomes 5.
                m_runTime = clampToLimit(m_runTime + Time.realtimeSinceStartup - m_startTime);
            }
        }

        public virtual void Resume()
        {
            if (m_isPause)
            {
                m_isPause = false;
                m_startTime = Time.realtimeSinceStartup;
            }
        }

        public virtual void Reset(float runTime, bool isPause)
        {
            Start(m_limitTime, runTime, isPause);
        }

        public virtual void Stop()
        {
            m_isRunning = false;
            m_limitTime = 0;
        }
    }
}
