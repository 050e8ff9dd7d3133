/*
 * Holds the hint sprites for each stage, filled in the Inspector on a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App.Action.Presenter
{
    /// <summary>
    /// ステージ毎のヒント画像
    /// </summary>
    public class HintPrefab : MonoBehaviour
    {
        public List<Sprite> Sprite;
    }
}
