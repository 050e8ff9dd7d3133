/*
 * Loops a delayed bob and pulse on this object with LeanTween, using the serialized offset, scale,
 * duration and delay.
 */
using UnityEngine;

namespace UnityGame.App.Timeline
{
    public class CharacterAnimation : MonoBehaviour
    {
        [SerializeField] private float _Scale = 1.1f;
        [SerializeField] private float _OffsetY = 0.1f;
        [SerializeField] private float _Sec = 0.2f;
        [SerializeField] private float _Delay = 0.5f;
        
        private void Start()
        {
            System.Action anim = null;
            anim = () =>
            {
                LeanTween.moveLocalY(this.gameObject, _OffsetY, _Sec).setDelay(_Delay).setLoopPingPong(1);
                // When the scale tween completes, it calls anim again. That restarts both tweens
                // along with their delay, so the motion keeps repeating.
                LeanTween.scale(this.gameObject, Vector3.one * _Scale,_Sec).setDelay(_Delay).setLoopPingPong(1).setOnComplete(anim);
            };
            anim();
        }
    }
}
