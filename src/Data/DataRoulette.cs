/*
 * An asset created from the editor menu that holds an ordered list of entries, each with a Coin
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.Data
{
    [CreateAssetMenu(menuName = "世界一/Roulette")]
    public class DataRoulette : DataBase
    {
        [System.Serializable]
        public class Data
        {
            public int Coin;
        }
        public List<Data> Order;
    }
}
