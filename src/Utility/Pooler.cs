/*
 * Keeps a stack of inactive copies of one prefab under a parent transform. Get reactivates a copy
 * or instantiates a new one, and Free deactivates a copy and pushes it back. Destroy empties the
 * stack, after which Free destroys returned objects instead of pooling them.
 */
using UnityEngine;
using System.Collections;

namespace UnityGame.Utility
{
    /// <summary>
    /// Pool objects class.
    /// </summary>
    public class Pooler
    {
        /// <summary>Stack.</summary>
        private Stack _Stack = new Stack();
        
        /// <summary>プール用原本</summary>
        private GameObject _Original;

        /// <summary>プールして戻す場所</summary>
        private Transform _Parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pooler"/> class.
        /// </summary>
        public Pooler(GameObject original, Transform parent, int num)
        {
            _Original = original;
            _Parent = parent;

            // Pre-creates num inactive instances; num 0 gives an empty pool that grows through Get
            // and Free.
            for( int i = 0; i < num; ++i )
            {
                var obj = Object.Instantiate( _Original );

                // Passing false keeps the prefab's local position, rotation and scale under the
                // parent instead of preserving its world placement.
                obj.transform.SetParent( _Parent, false );
                obj.SetActive( false );
                _Stack.Push( obj );
            }
        }

        /// <summary>
        /// プールから獲得。
        /// noCreate が false ならプールが足りなかったら追加して返す。
        /// </summary>
        public GameObject Get(bool noCreate = false)
        {
            GameObject ret = null;

            if( _Stack.Count <= 0 )
            {
                if( noCreate )
                {
                    return null;
                }

                // Pool empty and creation allowed: the new instance joins the stack only once it
                // is passed to Free.
                ret = Object.Instantiate( _Original );

                ret.transform.SetParent( _Parent, false );
            }
            else
            {
                ret = _Stack.Pop() as GameObject;
            }

            if( ret != null )
            {
                ret.SetActive( true );
            }

            return ret;
        }

        /// <summary>
        /// プールにオブジェクトを戻す
        /// </summary>
        public void Free(GameObject go)
        {
            // すでにプール側の変数が解放されている
            if( _Stack == null )
            {
                Object.Destroy( go );
                return;
            }

            go.SetActive( false );
            go.transform.SetParent( _Parent, false );
            _Stack.Push( go );
        }

        /// <summary>
        /// プールしているオブジェクトをすべて破棄する
        /// プール用変数もすべて破棄する。
        /// このクラスを破棄してしまうとプールに戻されたオブジェクトが常駐してしまう恐れがあるので必ず呼ぶこと。
        /// </summary>
        public void Destroy()
        {
            // Only objects currently in the pool are destroyed; ones handed out by Get and not yet
            // freed stay alive.
            while( _Stack.Count > 0 )
            {
                var obj = _Stack.Pop();
                Object.Destroy( obj as Object );
            }

            _Stack = null;
            _Parent = null;
            _Original = null;
        }
    } // class Pooler
} // namespace Utility
