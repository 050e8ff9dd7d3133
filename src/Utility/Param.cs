/*
 * Mutable holders that group two or three values of any types. Properties are numbered from zero
 * while the constructor arguments are numbered from one, so t1 lands in Param0.
 */
namespace UnityGame.Utility
{
    public class Param2<T1, T2>
    {
        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }

        public Param2(T1 t1, T2 t2)
        {
            Param0 = t1;
            Param1 = t2;
        }
    }

    public class Param3<T1, T2, T3>
    {
        public T1 Param0 { get; set; }
        public T2 Param1 { get; set; }
        public T3 Param2 { get; set; }

        public Param3(T1 t1, T2 t2, T3 t3)
        {
            Param0 = t1;
            Param1 = t2;
            Param2 = t3;
        }
    }
}
