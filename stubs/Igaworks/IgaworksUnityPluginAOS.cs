// Stand-in for the IGAWorks Adbrix SDK (no analytics service here): prints each call with its values.
using System;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin() => Console.Out.WriteLine("IgaworksUnityPluginAOS.InitPlugin");

        public static class Common
        {
            public static void startApplication() => Console.Out.WriteLine("Common.startApplication");
            public static void startSession() => Console.Out.WriteLine("Common.startSession");
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string name) => Console.Out.WriteLine($"Adbrix.firstTimeExperience {name}");
            public static void retention(string name) => Console.Out.WriteLine($"Adbrix.retention {name}");
        }
    }
}
