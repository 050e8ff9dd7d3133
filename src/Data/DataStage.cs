/*
 * An asset created from the editor menu that lists stage entries in order, each pairing a StageNo
 * with a Level and a LevelNo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.Data
{
    [CreateAssetMenu(menuName = "世界一/Stage")]
    public class DataStage : DataBase
    {
        [System.Serializable]
        public class Data
        {
            public int StageNo;
            public App.Scene.Stage.Level Level;
            public int LevelNo;
        }
        public List<Data> Order;
    }
}
