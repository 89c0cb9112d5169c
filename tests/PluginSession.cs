using System;
using DSPGAME;
using PlanetaryResourceArchitect;
using Xunit;

// The engine stand-in, the game's statics and the Harmony patch are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlanetaryResourceArchitect.Tests {
    // Each test gets the plug-in loaded into a new game host. The window opens at (620, 240).
    public abstract class PluginSession : IDisposable {
        protected const string OpenOrClose = "key F7";
        protected const string MoveSingleButton = "click 700 372";
        protected const string IronCell = "click 950 360";

        private protected readonly GameHost host = new GameHost("DSPGAME");

        protected PluginSession() {
            host.Load(typeof(Plugin).Assembly);
        }

        private protected Plugin Plugin => (Plugin)host.Plugins[0];

        // Runs the commands and returns what the last one printed.
        protected string Run(params string[] commands) {
            string shown = "";
            foreach (string command in commands) {
                shown = host.Run(command);
            }
            return shown;
        }

        public void Dispose() {
            host.Unload();
        }
    }
}
