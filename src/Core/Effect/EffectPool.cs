/*
 * UniRx object pool for one effect prefab. Each new instance is instantiated, parented under the
 * given transform and returned as its EffectBase.
 */
using UniRx.Toolkit;
using UnityEngine;

namespace UnityGame.Core.Effect
{
    public class EffectPool : ObjectPool<EffectBase>
    {
        private readonly GameObject _Prefab;
        private readonly Transform _ParentTransform;
        
        public EffectPool(Transform parentTransform, GameObject prefab)
        {
            _ParentTransform = parentTransform;
            _Prefab = prefab;
        }

        protected override EffectBase CreateInstance()
        {
            var effect = Object.Instantiate(_Prefab);
            effect.transform.SetParent(_ParentTransform);
            // A prefab with no EffectBase yields null here.
            return effect.GetComponent<EffectBase>();
        }
    }
}
