// Stand-in for the game's executable: loads the plug-in beside it as BepInEx does, then runs one
// frame for each command read on standard input and prints what the player would see.
using System;
using System.IO;
using System.Reflection;

namespace DSPGAME {
    internal static class Program {
        private static void Main() {
            GameHost host = new GameHost(AppDomain.CurrentDomain.FriendlyName);
            host.Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "PlanetaryResourceArchitect.dll")));
            string line;
            while ((line = Console.ReadLine()) != null) {
                Console.Write(host.Run(line));
            }
            Console.Write(host.Unload());
        }
    }
}
