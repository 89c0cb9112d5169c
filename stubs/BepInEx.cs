// Stand-in for BepInEx 5: the plug-in attributes and base class that the chain loader looks for.
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx {
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute {
        /// <summary>
        /// The guid and version are dropped in this stub, unlike BepInEx, whose attribute keeps
        /// them.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BepInProcess : Attribute {
        public BepInProcess(string processName) {
            ProcessName = processName;
        }

        public string ProcessName { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour {
        protected BaseUnityPlugin() {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging {
    public sealed class ManualLogSource {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data) {
            Console.WriteLine("[Info   :" + sourceName + "] " + data);
        }
    }
}
