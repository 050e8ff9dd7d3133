/*
 * Holds the game's save data. SaveData groups config, progress, gacha tickets and prizes, bonus,
 * login, campaign and ad counters, and this SaveSystem subclass hands it over for serializing and
 * replaces it from JSON on load. CompletedLoad runs after every load, including when no file
 * existed. It tops up stage entries, releases the first stages, adds a shop entry for each new
 * skin type and assigns a Guid. Ticket and medal counts sit behind a Protector, so their fields
 * hold only masked values and must be reached through the properties.
 */
using LitJson;

using System;
using System.Linq;
using System.Collections.Generic;

using UniRx;

using UnityEngine;

using UnityGame.App.Network;
using UnityGame.Core;

namespace UnityGame.App.Manager
{
    [DisallowMultipleComponent]
    public class SaveManager : SaveSystem
    {
        [System.Serializable]
        public class ShopData
        {
            public int Index = 0;
            public bool IsReleased = false;
            public bool IsSet = false;
        }

        [System.Serializable]
        public class GameData
        {
            /// <summary>
            /// A fresh GameData starts with Define.InitialSetCoin coins.
            /// </summary>
            public int Coin = Define.InitialSetCoin;
            public int GameOverRetry = 0;
            public int StartPlayStageNo = 1;
            /// <summary>
            /// One entry per DataShop.Type, matched by Index and topped up in CompletedLoad.
            /// </summary>
            public List<ShopData> Shop = new List<ShopData>();
            /// <summary>
            /// Indexed by stage number and padded to Scene.Stage.MaxStage entries in CompletedLoad.
            /// </summary>
            public List<StageData> Stage = new List<StageData>();
        }

        [System.Serializable]
        public class StageData
        {
            public bool IsRelease = false;
            public bool IsClear = false;
            public bool IsEnter = false;
            public int CheckPointNo = 0;
            public List<int> StarCoin = new List<int>();
        }

        [System.Serializable]
        public class ConfigData
        {
            public bool IsReview = false;
            public int ReviewCount = 0;
            public bool IsSe = true;
            public bool IsBgm = true;
            public bool IsOpning = false;
            public bool IsRoulette = false;
            public bool IsToS = false;
            public MenuProcessType MenuProcess = MenuProcessType.UnLockedGacha;
            public int OpenApp = 0;
        }

        [System.Serializable]
        public class GachaData
        {
            public bool IsGachaVisited = false;

            public int TopMenuOpen;

            /// <summary>
            /// Each GachaData gets its own random key, so two instances store different masked
            /// values for equal counts.
            /// </summary>
            Protector _Protector = new Protector();

            private int _TicketNormal;

            /// <summary>
            /// Reads and writes both pass through Mask, so the field holds the value XOR the key
            /// while callers see the plain count. With key K, setting 3 stores 3^K and reading
            /// gives 3 again.
            /// </summary>
            public int TicketNormal
            {
                get { return _Protector.Mask(_TicketNormal); }
                set { _TicketNormal = _Protector.Mask(value); }
            }

            private int _TicketGold;

            public int TicketGold
            {
                get { return _Protector.Mask(_TicketGold); }
                set { _TicketGold = _Protector.Mask(value); }
            }

            private int _TicketPlatinum = 0;

            public int TicketPlatinum
            {
                get { return _Protector.Mask(_TicketPlatinum); }
                set { _TicketPlatinum = _Protector.Mask(value); }
            }

            private int _RaphaelMedal = 0;

            public int RaphaelMedal
            {
                get { return _Protector.Mask(_RaphaelMedal); }
                set { _RaphaelMedal = _Protector.Mask(value); }
            }

            private int _TicketNormalAdd;

            public int TicketNormalAdd
            {
                get { return _Protector.Mask(_TicketNormalAdd); }
                set { _TicketNormalAdd = _Protector.Mask(value); }
            }

            private int _TicketGoldAdd;

            public int TicketGoldAdd
            {
                get { return _Protector.Mask(_TicketGoldAdd); }
                set { _TicketGoldAdd = _Protector.Mask(value); }
            }

            /// <summary>
            /// Reads the same field as TicketNormal and has no setter.
            /// </summary>
            public int TicketNormalRaw
            {
                get { return _Protector.Mask(_TicketNormal); }
            }

            public string Guid = "";
            public string UserId = "";


            public List<string> GotPresents = new List<string>();
            public List<NotAcceptedData> NotAccepted = new List<NotAcceptedData>();

            /// <summary>
            /// Without these calls the fields would stay 0 and read back as the key. Storing
            /// Mask(0) makes each count read as 0.
            /// </summary>
            public GachaData()
            {
                TicketNormal = 0;
                TicketGold = 0;
                TicketPlatinum = 0;
                RaphaelMedal = 0;

                TicketNormalAdd = 0;
                TicketGoldAdd = 0;
            }
        }

        [System.Serializable]
        public class NotAcceptedData
        {
            public string Code = "";
            public string Name = "";
            public int Id = -1;
            public long Ticks;
            /// <summary>
            /// Returns true while now is at most 86400 seconds (one day) after Ticks. The now value
            /// must be in seconds on the same scale as Ticks divided by TimeSpan.TicksPerSecond.
            /// For example, Ticks for 1000 s and now 87400 give a gap of 86400, which is still in
            /// time.
            /// </summary>
            public bool IsInTime(float now)
            {
                TimerUnit once = new TimerUnit();
                once.Load(Ticks);

                return now - once <= 86400f;
            }
        }

        [System.Serializable]
        public class LoginBonusData
        {
            public int Count = 0;

            public int Year;
            public int Month;
            public int Day;
            /// <summary>
            /// Returns true only on the first call for a new calendar day and records that day; a
            /// second call on the same day returns false. Fresh data has all fields at zero, so the
            /// first real date always counts as new.
            /// </summary>
            public bool Check(DateTime date)
            {
                bool ret = false;

                if (Year != date.Year || Month != date.Month || Day != date.Day)
                {
                    Year = date.Year;
                    Month = date.Month;
                    Day = date.Day;
                    ret = true;
                }

                return ret;
            }
        }

        [System.Serializable]
        public class BonusData
        {
            public bool IsBonusVisited = false;
            public long GenerationTicks = 0;
            public long BonusTicks = 0;
            public List<bool> IsBonusTickets = new List<bool>();
        }

        [System.Serializable]
        public class CampaignData
        {
            public int Id = -1;

            public int Year;
            public int Month;
            public int Day;
            public bool IsNotAccepted = false;

            /// <summary>
            /// Same day check as LoginBonusData.Check, tracked separately for the campaign.
            /// </summary>
            public bool Check(DateTime date)
            {
                bool ret = false;

                if (Year != date.Year || Month != date.Month || Day != date.Day)
                {
                    Year = date.Year;
                    Month = date.Month;
                    Day = date.Day;
                    ret = true;
                }

                return ret;
            }
        }

        [System.Serializable]
        public class AdData
        {
            public int PopupCount;
            public int InterstitialCount;
        }

        [System.Serializable]
        public class SaveData : SaveDataBase
        {
            public ConfigData Config = new ConfigData();

            public GameData Game = new GameData();

            public GachaData Gacha = new GachaData();

            public BonusData Bonus = new BonusData();

            public LoginBonusData LoginBonus = new LoginBonusData();

            public CampaignData Campaign = new CampaignData();

            /// <summary>
            /// A property, unlike the other parts, which are fields.
            /// </summary>
            public AdData Ad { get; set; } = new AdData();
        }

        /// <summary>
        /// The order sets the integer values; a fresh ConfigData starts at UnLockedGacha.
        /// </summary>
        public enum MenuProcessType
        {
            UnLockedGacha,
            UnLockedBonus,
            UnLockedAll,
        }

        protected override string AesIV { get { return "YOUR_AES_IV_16CH"; } }

        protected override string AesKey { get { return "YOUR_AES_KEY_16C"; } }

        /// <summary>
        /// Hides the base Instance and casts the shared SaveSystem singleton, so it only works when
        /// that singleton is a SaveManager.
        /// </summary>
        public new static SaveManager Instance
        {
            get { return (SaveManager)Singleton<SaveSystem>.Instance; }
        }

        /// <summary>
        /// LoadJson replaces this object whole, so any part read before loading is not the live
        /// one. The accessors below always read the current instance.
        /// </summary>
        SaveData _SaveData = new SaveData();
        protected override SaveDataBase _AppData
        {
            get { return _SaveData; }
        }
        
        public ConfigData Config
        {
            get { return _SaveData.Config; }
        }

        public GameData Game
        {
            get { return _SaveData.Game; }
        }

        public GachaData Gacha
        {
            get { return _SaveData.Gacha; }
        }

        public BonusData Bonus
        {
            get { return _SaveData.Bonus; }
        }
        
        public LoginBonusData LoginBonus
        {
            get { return _SaveData.LoginBonus; }
        }


        public CampaignData Campaign
        {
            get { return _SaveData.Campaign; }
        }

        public AdData Ad
        {
            get { return _SaveData.Ad; }
        }

        /// <summary>
        /// A ReactiveProperty gives each new subscriber its current value as soon as it subscribes.
        /// </summary>
        ReactiveProperty<int> _StreamTicketNormal = new ReactiveProperty<int>();
        public IObservable<int> StreamTicketNormal
        {
            get { return _StreamTicketNormal; }
        }

        ReactiveProperty<int> _StreamTicketGold = new ReactiveProperty<int>();
        public IObservable<int> StreamTicketGold
        {
            get { return _StreamTicketGold; }
        }

        ReactiveProperty<int> _StreamTicketPlatinum = new ReactiveProperty<int>();
        public IObservable<int> StreamTicketPlatinum
        {
            get { return _StreamTicketPlatinum; }
        }


        ReactiveProperty<int> _StreamRaphaelMedal = new ReactiveProperty<int>();
        public IObservable<int> StreamRaphaelMedal
        {
            get { return _StreamRaphaelMedal; }
        }

        /// <summary>
        /// Overwrites the default data with the decrypted JSON; CompletedLoad runs next.
        /// </summary>
        protected override void LoadJson(string json)
        {
            _SaveData = JsonMapper.ToObject<SaveData>(json);
        }

        protected override void CompletedLoad()
        {
            // Only a missing or empty Guid gets a new one, so an existing id survives later loads.
            if (string.IsNullOrEmpty(Gacha.Guid))
            {
                Gacha.Guid = System.Guid.NewGuid().ToString();
            }

            // Saves with fewer stages get blank StageData appended; for example 5 stored stages
            // and a MaxStage of 8 add 3.
            if (Game.Stage.Count < Scene.Stage.MaxStage)
            {
                Enumerable.Range(0, Scene.Stage.MaxStage - Game.Stage.Count).ToList().ForEach((_) =>
                {
                    Game.Stage.Add(new StageData());
                });
            }

            // Releases every stage in the order data whose LevelNo is at most
            // Define.InitialReleaseStageCount, indexing Game.Stage by StageNo. The step is skipped
            // when DataManager or its stage data is missing, and it only sets flags, never clears
            // them.
            DataManager.Instance?._DataStage?.Order.FindAll(x => x.LevelNo <= Define.InitialReleaseStageCount).ForEach(x => Game.Stage[x.StageNo].IsRelease = true);
            // Adds a ShopData for each skin type not yet saved. Only Default starts released and
            // worn, and existing entries keep their state.
            Enum.GetValues(typeof(Data.DataShop.Type)).Cast<Data.DataShop.Type>().Where(t => !Game.Shop.Exists(x => x.Index == (int)t)).ToList()
                .ForEach(t => Game.Shop.Add(new ShopData() { Index = (int)t, IsReleased = t == Data.DataShop.Type.Default, IsSet = t == Data.DataShop.Type.Default }));
        }


        protected override void CompletedSave()
        {

        }
    }
}
