/*
 * Plays named states on a child Animator and drives an optional EffectBind attached to each name.
 * Awake collects the controller's clip names as keys. The indexer assigns a Transform per name and
 * caches the EffectBind found under it. Play switches the animator and makes that bind current,
 * and Update refreshes it each frame until it reports isEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneTra;

namespace UT_Utility
{
    public class  EffectPlay : MonoBehaviour
    {
        public Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();
        private Dictionary<string, Transform> m_effectNodes = new Dictionary<string, Transform>();
        private Dictionary<string, EffectBind> m_effectBinds = new Dictionary<string, EffectBind>();
        public Animator animator;
        private EffectBind m_effectBind;
        /// <summary>
        /// The getter throws KeyNotFoundException for names that were never collected or assigned.
        /// The setter accepts any name and drops the stored bind when the Transform is null or has
        /// no EffectBind.
        /// </summary>
        public Transform this[string name]
        {
            set
            {
                if (value == null)
                {
                    m_effectBinds.Remove(name);
                }
                else
                {
                    EffectBind bind = value.GetComponentInChildren<EffectBind>();
                    if (bind == null)
                    {
                        m_effectBinds.Remove(name);
                    }
                    else
                    {
                        m_effectBinds[name] = bind;
                    }   
                }
                m_effectNodes[name] = value;
            }
            get
            {
                return m_effectNodes[name];
            }
        }

        public void Awake()
        {
            GetAnimation();
        }

        void Update()
        {
            if (m_effectBind != null&&!m_effectBind.isEnd)
            {
                m_effectBind.Refesh();
            }
        }

        public void GetAnimation()
        {
            animationClips.Clear();
            m_effectNodes.Clear();
            // Passing true also finds an Animator on an inactive child; when clip names repeat,
            // the first clip is kept, and each name starts with a null node.
            animator = gameObject.GetComponentInChildren<Animator>(true);
            if(animator!=null&&animator.runtimeAnimatorController!=null)
            {
                AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
                for (int i = 0, max = clips.Length; i < max; i++)
                {
                    AnimationClip clip = clips[i];
                    string name = clip.name;
                    if (!animationClips.ContainsKey(name))
                    {
                        animationClips.Add(name, clip);
                        m_effectNodes.Add(name, null);
                    }
                }
            }
        }

        public void Play(string name)
        {
            if (animator != null)
            {
                // Zero transition duration and normalized time 0 restart the state instantly on
                // layer 0.
                animator.CrossFade(name, 0, 0, 0);
                // TryGetValue writes straight into m_effectBind, so a name without a bind sets it
                // to null and Update stops refreshing the previous effect.
                if(m_effectBinds.TryGetValue(name,out m_effectBind))
                {
                    m_effectBind.Play(transform);
                }
            }
        }


        /// <summary>
        /// Stops only the bind, and only when an animator exists; the animator state and
        /// m_effectBind are left unchanged.
        /// </summary>
        public void Stop(string name)
        {
            if (animator != null)
            {
                EffectBind bind;
                if (m_effectBinds.TryGetValue(name, out bind))
                {
                    bind.Stop();
                }
            }
        }
    }
}
