/*
 * Drives a visual effect placed on a target. Play arms a delay timer and either snaps to the
 * target with offsets or looks up a named bone under it. Refesh, called repeatedly, starts all
 * child particle systems and animations once the delay has passed, then marks the effect complete
 * when the duration timer ends. Stop halts everything at once and also marks it complete, after
 * which Refesh does nothing until the next Play. SetColor tints particles and trails independently
 * of the timing.
 */
using UnityEngine;

namespace CyneTra
{
    public class EffectBind : MonoBehaviour
    {
        public BindType bindType;              //绑定类型
        public string boneName = string.Empty;    //绑定骨骼
        public Transform bone;                 //骨骼节点
        public Vector3 positionOffset = Vector3.zero;          //位置偏移
        public Vector3 rotateOffset = Vector3.zero;            //角度偏移
        public bool applyTerrain;
        public float heightOffset;
        public float trackSpeed;
        public float delay;                    //延时
        public float duration;                 //持续时间
        private FiniteTime   m_delay = new FiniteTime();            //延时
        private FiniteTime   m_duration = new FiniteTime();         //持续时间
        private ParticleSystem[] m_particleSystems;                          //粒子系统
        private Animation[] m_animations;                                           //动画
        private bool m_isComplete;


        /// <summary>
        /// True only once the duration timer has been started and reports that it has ended, so it
        /// stays false while the delay is still running.
        /// </summary>
        public bool isEnd
        {
            get
            {
                return m_duration.isRunning && m_duration.isEnd;
            }
        }

        void Awake()
        {

            // Collected once here, so children added later are not started or stopped by Play,
            // Refesh or Stop.
            m_particleSystems = GetComponentsInChildren<ParticleSystem>();
            m_animations = GetComponentsInChildren<Animation>();

        }

        public void Play(Transform target)
        {
            m_isComplete = false;
            // The duration timer is stopped so that Refesh starts it afresh, along with the
            // particles and animations, after the new delay.
            m_duration.Stop();
            m_delay.Start(delay);

            if (target != null)
            {
                if (bindType == BindType.follow)
                {
                    transform.position = target.position + positionOffset;
                    transform.eulerAngles = target.eulerAngles + rotateOffset;
                }
                else
                {
                    // For other bind types only the bone reference is stored; the effect is not
                    // moved here.
                    bone =  GetChildByName(target, boneName);
                }
            }
        }


        public void SetColor(Color color)
        {
            // 粒子系统中改变颜色
            foreach (var ps in m_particleSystems)
            {
                Renderer r = ps.GetComponent<Renderer>();

                if (r != null)
                {

                    // Reading Renderer.material gives this renderer its own material instance, so
                    // the tint does not change the shared asset.
                    r.material.color = color;
                }

                var main = ps.main;
                main.startColor = color;
              
            }

            // 拖尾中改变颜色
            TrailRenderer[] trailRenders = GetComponentsInChildren<TrailRenderer>();
            foreach (var trail in trailRenders)
            {
                trail.startColor = color;
                trail.endColor = color;
            }
        }

        public void Stop()
        {
            if (m_particleSystems != null)
            {
                foreach (var ps in m_particleSystems)
                {
                    ps.Stop();
                }
            }

            if (m_animations != null)
            {
                foreach (var anim in m_animations)
                {
                    anim.Stop();
                }
            }

            m_duration.Stop();
            m_isComplete = true;
        }

        public void Refesh()
        {
 

            if (m_isComplete)
            {
                return;
            }

            if (isEnd)
            {
                m_duration.Stop();
                m_isComplete = true;
                return;
            }

            // Entered once per Play: after this first pass the duration timer is running, so
            // particles and animations are not restarted on every call.
            if (m_delay.isEnd && !m_duration.isRunning)
            {
                m_duration.Start(duration);

                foreach (var ps in m_particleSystems)
                {
                    ps.Play();
                }

                foreach (var anim in m_animations)
                {
                    anim.Play();
                }
            }

            // While the duration runs and the type is not follow, each call logs a red message.
            if (m_duration.isRunning && !m_duration.isEnd && bindType != BindType.follow)
            {
                
                if (bindType == BindType.follow)
                {
                    if (bone != null)
                    {
                        transform.position = bone.position + positionOffset;
                        transform.eulerAngles = bone.eulerAngles+rotateOffset;
                    }
                }
                else
                {
                    Debug.Log("<color=#ff0000>跟踪尚未支持,马上支持...</color>");
                }
            }
        }

        private Transform GetChildByName(Transform root, string name)
        {
            if (root == null)
            {
                return null;
            }

            // The match is case-insensitive and checks the root first, then searches children
            // depth-first and returns the first hit. For a boneName of "Head", a child named
            // "head" matches.
            if (root.name.ToLower() == name.ToLower())
            {
                return root;
            }

            foreach (Transform child in root)
            {
                var ret = GetChildByName(child, name);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }
    }
}
