using UniRx.Toolkit;
using UnityEngine;

namespace UnityGame.Core.Effect
{
    public class EffectPool : ObjectPool<EffectBase>
    {
        private readonly GameObject _Prefab;
        private readonly Transform _ParenTransform;
        
        public EffectPool(Transform parenTransform, GameObject prefab)
        {
            _ParenTransform = parenTransform;
            _Prefab = prefab;
        }

        protected override EffectBase CreateInstance()
        {
            var effect = Object.Instantiate(_Prefab);
            effect.transform.SetParent(_ParenTransform);
            return effect.GetComponent<EffectBase>();
        }
    }
}
