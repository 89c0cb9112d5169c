// Stand-in for the game's main loop and BepInEx's chain loader. A frame runs the game's input
// update, each plug-in's Update, then OnGUI for the frame's event and again for a repaint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace DSPGAME {
    internal sealed class GameHost {
        // The item ids of the game's 14 vein resources.
        private static readonly int[] ResourceItemIds = { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1011, 1012, 1013, 1014, 1015, 1016, 1117 };

        private const float PlanetRadius = 200f;
        private const int TerrainLayer = 8;

        private readonly string processName;
        private readonly GameObject planet;
        private readonly GameObject camera;
        private readonly List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
        private Vector2 mouse;

        internal GameHost(string processName) {
            this.processName = processName;
            LDB.items = new ItemProtoSet {
                dataArray = ResourceItemIds.Select(id => new ItemProto {
                    ID = id,
                    iconSprite = new Sprite { texture = new Texture2D(1, 1, TextureFormat.RGBA32, false) }
                }).ToArray()
            };
            // The local planet, a 200 m sphere on the terrain layer at the origin, and the main
            // camera facing it from the screen centre at 2.5 pixels a metre.
            GameMain.localPlanet = new PlanetData { realRadius = PlanetRadius, factory = new PlanetFactory() };
            planet = new GameObject("Planet", typeof(SphereCollider)) { layer = TerrainLayer };
            planet.GetComponent<SphereCollider>().radius = PlanetRadius;
            camera = new GameObject("Main Camera", typeof(Camera));
            camera.transform.position = new Vector3(0f, 0f, -2f * PlanetRadius);
            Camera.main = camera.GetComponent<Camera>();
            Camera.main.orthographicSize = Screen.height * 0.5f / 2.5f;
        }

        internal IReadOnlyList<BaseUnityPlugin> Plugins => plugins;

        // Starts each plug-in class of the assembly, unless its BepInProcess names another game.
        internal void Load(Assembly assembly) {
            GameObject manager = new GameObject("BepInEx_Manager");
            foreach (Type type in assembly.GetTypes()) {
                if (!typeof(BaseUnityPlugin).IsAssignableFrom(type) || type.IsAbstract) continue;
                BepInPlugin info = type.GetCustomAttribute<BepInPlugin>();
                if (info == null) continue;
                BepInProcess[] processes = type.GetCustomAttributes<BepInProcess>().ToArray();
                if (processes.Length > 0 && !processes.Any(p => string.Equals(Path.GetFileNameWithoutExtension(p.ProcessName), processName, StringComparison.OrdinalIgnoreCase))) {
                    Console.WriteLine("[Warning:   BepInEx] Skipping " + info.Name + ": it is not for " + processName + ".");
                    continue;
                }
                BaseUnityPlugin plugin = (BaseUnityPlugin)manager.AddComponent(type);
                plugins.Add(plugin);
                // Unity sends Awake to a script on an active object before AddComponent returns.
                // This stub's AddComponent does not, so Awake is called by hand right after.
                Call(plugin, "Awake");
            }
        }

        // Runs the frames of one command, in screen pixels with y down from the top, and returns
        // what they show.
        internal string Run(string line) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float[] numbers = words.Skip(1).Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
            bool numeric = !numbers.Any(float.IsNaN);
            string command = words.Length > 0 ? words[0] : "";
            if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key)) {
                return Frame(EventType.KeyDown, key, Vector2.zero);
            }
            if ((command == "click" || command == "move") && numbers.Length == 2 && numeric) {
                mouse = new Vector2(numbers[0], numbers[1]);
                return Frame(command == "click" ? EventType.MouseDown : EventType.MouseMove, KeyCode.None, Vector2.zero);
            }
            if (command == "drag" && numbers.Length == 4 && numeric) {
                mouse = new Vector2(numbers[0], numbers[1]);
                string pressed = Frame(EventType.MouseDown, KeyCode.None, Vector2.zero);
                Vector2 to = new Vector2(numbers[2], numbers[3]);
                Vector2 delta = to - mouse;
                mouse = to;
                return pressed + Frame(EventType.MouseDrag, KeyCode.None, delta);
            }
            return "? " + line + " (commands: key F7|Escape, click X Y, drag X1 Y1 X2 Y2, move X Y)\n";
        }

        // Calls each plug-in's OnDestroy, then runs the game's input update once more, with the
        // cursor where it was, to show whether the input patch is gone.
        internal string Unload() {
            CallAll("OnDestroy");
            plugins.Clear();
            UnityEngine.Object.Destroy(planet);
            UnityEngine.Object.Destroy(camera);
            VFInput.UpdateGameStates();
            Patches patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(VFInput), nameof(VFInput.UpdateGameStates)));
            bool patched = patches != null && patches.Owners.Count > 0;
            return "unloaded: input patch " + (patched ? "still there" : "gone") + "; " + InputFlags() + "\n";
        }

        private string Frame(EventType type, KeyCode key, Vector2 delta) {
            UnityEngine.Input.keyPressed = key;
            UnityEngine.Input.leftButtonPressed = type == EventType.MouseDown;
            UnityEngine.Input.mousePosition = new Vector3(mouse.x, Screen.height - mouse.y, 0f);
            VFInput.UpdateGameStates();
            CallAll("Update");
            // Unity runs OnGUI with a Layout event before each other event. This host skips Layout
            // and sends only the input event and one repaint.
            Event.current = new Event { type = type, keyCode = key, mousePosition = mouse, delta = delta };
            CallAll("OnGUI");
            GUI.DrawnWindows.Clear();
            GUI.DrawnLabels.Clear();
            Event.current = new Event { type = EventType.Repaint, mousePosition = mouse };
            CallAll("OnGUI");
            return Describe();
        }

        private string Describe() {
            StringBuilder text = new StringBuilder();
            foreach (Rect window in GUI.DrawnWindows) {
                text.Append(FormattableString.Invariant($"window: open at ({window.x:0}, {window.y:0}), {window.width:0}x{window.height:0}\n"));
            }
            if (GUI.DrawnWindows.Count == 0) text.Append("window: closed\n");
            if (GUI.DrawnLabels.Count > 0) text.Append("drew: " + string.Join(" | ", GUI.DrawnLabels) + "\n");
            text.Append("input: " + InputFlags() + "\n");
            GameObject blocker = GameObject.Find("ResourceArchitectWindowRaycastTarget");
            if (blocker == null) {
                text.Append("blocker: hidden\n");
            } else {
                RectTransform rect = blocker.GetComponent<RectTransform>();
                text.Append(FormattableString.Invariant($"blocker: active at ({rect.anchoredPosition.x:0}, {rect.anchoredPosition.y:0}) from the screen centre, {rect.sizeDelta.x:0}x{rect.sizeDelta.y:0}\n"));
            }
            PlanetFactory factory = GameMain.localPlanet.factory;
            foreach (VeinData vein in factory.veinPool.Where(vein => vein.id != 0)) {
                text.Append(FormattableString.Invariant($"vein {vein.id}: {vein.type} {vein.amount} at ({vein.pos.x:0}, {vein.pos.y:0}, {vein.pos.z:0}) in group {vein.groupIndex}\n"));
            }
            for (int i = 0; i < factory.veinGroups.Length; i++) {
                PlanetData.VeinGroup group = factory.veinGroups[i];
                if (group.count > 0) text.Append($"group {i}: {group.type}, {group.count} veins, {group.amount}\n");
            }
            return text.ToString();
        }

        private static string InputFlags() {
            return "onGUI=" + VFInput.onGUI + " onGUIOperate=" + VFInput.onGUIOperate + " inScrollView=" + VFInput.inScrollView;
        }

        private void CallAll(string message) {
            foreach (BaseUnityPlugin plugin in plugins) {
                Call(plugin, message);
            }
        }

        // Calls a MonoBehaviour message, public or private, as Unity does.
        private static void Call(BaseUnityPlugin plugin, string message) {
            plugin.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
        }
    }
}
