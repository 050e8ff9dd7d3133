/*
 * Plays every cached child particle system each time the object is enabled.
 */
using UnityEngine;

namespace UnityGame.Core.Effect
{
    public class EffectParticle : EffectBase
    {
        private void OnEnable()
        {
            _Particles.ForEach(p =>
            {
                p.Play();
            });
        }
    }
}
