// Stand-in for the Jotunn modding library: only the members that NoPlantsGlow calls.
using System;
using Jotunn.Entities;

namespace Jotunn
{
    public class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }

    public static class Logger
    {
        public static void LogInfo(object data)
        {
            // Writes straight to the console, unlike Jotunn, which passes the message to the
            // BepInEx log.
            Console.WriteLine(data);
        }
    }
}

namespace Jotunn.Entities
{
    public class CustomLocalization
    {
    }
}

namespace Jotunn.Managers
{
    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new LocalizationManager();

        private readonly CustomLocalization localization = new CustomLocalization();

        public CustomLocalization GetLocalization()
        {
            return localization;
        }
    }
}
