/*
 * Protector hides ints by XOR with a random key per instance. TimerUnit turns stored ticks into
 * seconds so they can be subtracted from a float time.
 */
namespace UnityGame.Core
{
    /// <summary>
    /// メモリ上の値を隠す (Mask(Mask(x)) == x)
    /// </summary>
    public class Protector
    {
        private readonly int _Key = System.Random.Shared.Next();

        public int Mask(int value) => value ^ _Key;
    }

    /// <summary>
    /// 時刻 (Ticks) を秒で扱う
    /// </summary>
    public class TimerUnit
    {
        /// <summary>
        /// Raw ticks. Subtracting gives now minus ticks / 10,000,000, so 30,000,000 ticks taken
        /// from a now of 10 give 7.
        /// </summary>
        private long _Ticks;

        public void Load(long ticks)
        {
            _Ticks = ticks;
        }

        /// <summary>秒の差</summary>
        public static float operator -(float now, TimerUnit unit) => (float)(now - (double)unit._Ticks / System.TimeSpan.TicksPerSecond);
    }
}
