/*
 * Holds an inspector-assigned sprite array and exposes it read-only to other components.
 */
using UnityEngine;

namespace UnityGame.App.Collection
{
    public class PrefabSprite : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] _Sprites;
        public Sprite[] Sprites { get { return _Sprites; } }
    }
}
