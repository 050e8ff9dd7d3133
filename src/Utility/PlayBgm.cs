/*
 * On every enable, requests the serialized track through NextFrameAction; nothing plays when
 * SoundManager.Instance is null.
 */
namespace UnityGame.Utility
{
    using UnityEngine;
    using UnityGame.App.Manager;

    public class PlayBgm : ActionBase
    {
        [SerializeField] SoundManager.Bgm _Bgm;

        void OnEnable()
        {
            NextFrameAction(() =>
            {
                SoundManager.Instance?.PlayBgm(_Bgm);
            });
        }
    }
}
