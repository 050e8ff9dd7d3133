/*
 * Base for pooled particle effects. Awake caches every child ParticleSystem and deactivates the
 * object. While the object is active, Update checks the particles each frame. Once none is alive,
 * it invokes OnFinished and deactivates the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core.Effect
{
    public abstract class EffectBase : MonoBehaviour
    {
        protected List<ParticleSystem> _Particles = new List<ParticleSystem>();
        
        public UnityAction OnFinished { get; set; }
        protected virtual void Awake()
        {
            _Particles = GetComponentsInChildren<ParticleSystem>().ToList();
            gameObject.SetActive(false);
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
            // With no child particles, isAlive stays false, so the effect finishes on its first
            // active frame.
            var isAlive = false;
            _Particles.ForEach(p =>
            {
                if (p.IsAlive(true))
                    isAlive = true;
            });
            if (!isAlive)
            {
                OnFinished?.Invoke();
                gameObject.SetActive(false);
            }
        }
    }
}
