/*
 * A ScriptableObject asset, made from the editor's create menu, that lists shop entries, each
 * tying a Type to its idle, dead, jump and run sprites and a coin value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.Data
{
    [CreateAssetMenu(menuName = "世界一/Shop")]
    public class DataShop : DataBase
    {
        public enum Type
        {
            Default = 0,

            IconMan = 1,
            /// <summary>
            /// These take implicit values counting on from IconMan, so Diver is 2 and Ironman is
            /// 32; inserting a member shifts every later value.
            /// </summary>
            Diver,
            Dinosaur,
            SoccerMan,
            Soldier,
            Fireball,
            Snails,
            Monochrome,
            Chick,
            Cosmos,
            Zombie,
            Helicopter,
            Crab,
            Superman,
            Knight,
            Tron,
            TankMan,
            Kenpo,
            Ninja1,
            Alien,
            ZaurusMan,
            Mosaic,
            Astronaut,
            Flamingo,
            Catman,
            Turtles,
            TrackcarMan,
            Skull,
            Snowman,
            Mirrorball,
            Sunflower,
            Ironman,

            /// <summary>
            /// Explicit numbers from 99 to 113; Unity saves enum fields as their integer value.
            /// </summary>
            Student = 99,
            Ninja2 = 100,
            Nurse = 101,
            Witch = 102,
            Pajama = 103,
            GorgeousWoman = 104,
            WolfMan = 105,
            JackTheRipper = 106,
            CandyMan = 107,
            KimonoWoman = 108,
            EyeballMan = 109,
            OverallMan = 110,
            BearMan = 111,
            WeatherMan = 112,
            ChickMan = 113,
        }

        /// <summary>
        /// Serializable so Unity shows the entries in the inspector and stores them in the asset.
        /// </summary>
        [System.Serializable]
        public class Data
        {
            public Type Type;
            public Sprite IdleSprite;
            public Sprite DeadSprite;
            public Sprite JumpSprite;
            public List<Sprite> RunSprite;
            public int SetCoin;
        }
        /// <summary>
        /// Entries keep the order set in the asset, and nothing here stops two entries from sharing
        /// a Type.
        /// </summary>
        public List<Data> Order;
    }
}
