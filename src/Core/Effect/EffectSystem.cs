/*
 * Pooled effect spawner. Start builds one EffectPool per PoolData entry and preloads Num
 * instances. Activate rents from a pool by index and places the effect. OnFinished then returns it
 * to that pool under this transform, and OnDestroy disposes all pools.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core.Effect
{
    public abstract class EffectSystem : Singleton<EffectSystem>
    {
        [Serializable] private class PoolData
        {
            public GameObject Prefab;
            public int Num = 1;
        }
        
        [SerializeField] private List<PoolData> _Prefabs = new List<PoolData>();

        private List<EffectPool> _Pooler = new List<EffectPool>();

        private void Start()
        {
            foreach (var poolData in _Prefabs)
            {
                var pooler = new EffectPool(transform, poolData.Prefab);
                // Subscribe starts the preload, because the returned observable does nothing until
                // it is subscribed.
                pooler.PreloadAsync(poolData.Num, poolData.Num).Subscribe();
                _Pooler.Add(pooler);
            }
        }

        private void OnDestroy()
        {
            _Pooler.ForEach(x => x.Dispose());
            _Pooler.Clear();
        }

        protected GameObject Activate(int type, Vector3 wpos, Quaternion rot, Transform parent = null)
        {
            // type indexes the pools in _Prefabs order. An out-of-range type returns null instead
            // of throwing.
            if (type < 0 || type >= _Pooler.Count)
            {
                return null;
            }
            var go = _Pooler[type].Rent();
            if (go == null) return null;
            
            go.transform.position = wpos;
            go.transform.rotation = rot;
            if (parent != null) go.transform.SetParent(parent,true);
            
            go.GetComponent<EffectBase>().OnFinished = () =>
            {
                go.transform.SetParent(transform);
                _Pooler[type].Return(go);
            };
            return go.gameObject;
        }
    }
}
