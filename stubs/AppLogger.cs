// Stand-in for the analytics SDK (Obberel.AppLogger), which is not on these machines. Sessions
// print "applogger start / end / exit"; its online-config server can't be had, so the config is
// served from this machine: key=value lines of the file onlineconfig.txt in the working directory.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Obberel
{
    public static class AppLogger
    {
        static readonly Dictionary<string, string> config = new Dictionary<string, string>();

        internal static void Reset() => config.Clear();

        public static void init(string appKey, string channel) { }

        public static void enableOnlineConfig()
        {
            config.Clear();
            if (!File.Exists("onlineconfig.txt")) return;
            foreach (string line in File.ReadAllLines("onlineconfig.txt"))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) config[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public static string getOnlineConfig(string key, string defaultValue) =>
            config.TryGetValue(key, out string value) ? value : defaultValue;

        public static void onStart() => Engine.Print("applogger start");
        public static void onEnd() => Engine.Print("applogger end");
        public static void onExit() => Engine.Print("applogger exit");
    }
}
