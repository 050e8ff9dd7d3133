/*
 * Gives one shared access point to the device's local time; each read returns a fresh
 * DateTime.Now.
 */
using System;

namespace UnityGame.App.Manager
{
    /// <summary>時刻管理 (端末の現地時刻)</summary>
    public class TimeManager
    {
        public static TimeManager Instance { get; } = new TimeManager();

        public DateTime NowDateTime
        {
            get { return DateTime.Now; }
        }
    }
}
