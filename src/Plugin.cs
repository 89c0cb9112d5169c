/*
 * Plugin entry point. Awake builds the vein editor, the window that drives it and the input guard
 * that reads back from this plugin, then installs the guard. Each frame F7 toggles the window, the
 * editor ticks with whether the mouse is over the visible window, and the guard re-fits its
 * blocker to the window. OnDestroy tears down the guard and then the window.
 */
using BepInEx;
using PlanetaryResourceArchitect.Core;
using PlanetaryResourceArchitect.Input;
using PlanetaryResourceArchitect.UI;
using UnityEngine;

namespace PlanetaryResourceArchitect {
    [BepInPlugin("com.quavavex.planetaryresourcearchitect", "Planetary Resource Architect", "2.0.1")]
    [BepInProcess("DSPGAME.exe")]
    public sealed class Plugin : BaseUnityPlugin {
        private VeinEditor editor;
        private ResourceArchitectWindow window;
        private InputGuard inputGuard;

        internal bool Visible => window != null && window.Visible;
        /// <summary>
        /// True only while the window is visible and the editor has a tool other than None
        /// selected.
        /// </summary>
        internal bool ToolActive => Visible && editor != null && editor.Tool != EditorTool.None;

        internal bool IsMouseOverWindow() {
            return window != null && window.IsMouseOver();
        }

        private void Awake() {
            editor = new VeinEditor();
            window = new ResourceArchitectWindow(editor);
            inputGuard = new InputGuard(this);
            inputGuard.Install();
            Logger.LogInfo("Planetary Resource Architect v2.0.1 loaded.");
        }

        private void Update() {
            if (UnityEngine.Input.GetKeyDown(KeyCode.F7)) {
                window.Toggle();
            }

            editor.Tick(window.Visible && window.IsMouseOver());
            inputGuard.Update(window.Rect, window.Visible);
        }

        private void OnGUI() {
            window?.OnGUI();
        }

        private void OnDestroy() {
            try { inputGuard?.Dispose(); } catch { }
            try { window?.Dispose(); } catch { }
            inputGuard = null;
            window = null;
            editor = null;
        }
    }
}
