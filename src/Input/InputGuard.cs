/*
 * Works in two ways while the plugin's window is visible. Install patches VFInput.UpdateGameStates
 * with a Harmony postfix that sets three VFInput flags to true whenever the mouse is over the
 * window. It also builds a transparent, raycast-targeted Image on a top-sorted overlay canvas,
 * which Update moves and sizes each frame to cover the window. Dispose removes both the patch and
 * the canvas.
 */
using System;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace PlanetaryResourceArchitect.Input {
    internal sealed class InputGuard {
        /// <summary>
        /// Static because the Harmony postfix is a static method with no reference to the guard;
        /// the constructor sets it and Dispose clears it.
        /// </summary>
        private static InputGuard instance;
        private readonly Plugin plugin;
        private Harmony harmony;
        private GameObject canvasObject;
        private Canvas canvas;
        private GraphicRaycaster raycaster;
        private RectTransform blockerRect;
        private Image blockerImage;

        internal InputGuard(Plugin plugin) {
            this.plugin = plugin;
            instance = this;
        }

        internal void Install() {
            harmony = new Harmony("com.quavavex.planetaryresourcearchitect.inputguard");
            MethodInfo original = AccessTools.Method(typeof(VFInput), "UpdateGameStates");
            if (original != null) {
                harmony.Patch(
                    original,
                    postfix: new HarmonyMethod(typeof(InputGuard), nameof(VFInputPostfix)));
            }
            EnsureBlocker();
        }

        internal void Dispose() {
            try { harmony?.UnpatchSelf(); } catch { }
            harmony = null;
            if (canvasObject != null) {
                try { UnityEngine.Object.Destroy(canvasObject); } catch { }
            }
            canvasObject = null;
            canvas = null;
            raycaster = null;
            blockerRect = null;
            blockerImage = null;
            // Clears the static link only if it still points at this guard, so disposing an older
            // guard cannot detach a newer one.
            if (ReferenceEquals(instance, this)) instance = null;
        }

        internal void Update(Rect windowRect, bool visible) {
            // Rebuilds the blocker if it is missing, including after its GameObject was destroyed,
            // because Unity's null comparison reports destroyed objects as null.
            if (canvasObject == null) EnsureBlocker();
            if (canvasObject == null || blockerRect == null || canvas == null) return;

            if (!visible) {
                if (canvasObject.activeSelf) canvasObject.SetActive(false);
                return;
            }

            Camera screenCamera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            // IMGUI rects measure y down from the top and screen points measure it up from the
            // bottom, hence the flip: on a 1080-high screen, a window at (620, 240) sized 680 by
            // 600 has corners (620, 840) and (1300, 240), so its centre is (960, 540).
            Vector2 screenTopLeft = new Vector2(windowRect.x, Screen.height - windowRect.y);
            Vector2 screenBottomRight = new Vector2(windowRect.xMax, Screen.height - windowRect.yMax);
            Vector2 screenCenter = (screenTopLeft + screenBottomRight) * 0.5f;

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform, screenCenter, screenCamera, out Vector2 localPoint)) {
                return;
            }

            // The blocker's anchors and pivot sit at its middle, so this centres it on the mapped
            // point; with the anchors collapsed, sizeDelta becomes its full size.
            blockerRect.anchoredPosition = localPoint;
            blockerRect.sizeDelta = new Vector2(windowRect.width, windowRect.height);
            if (!canvasObject.activeSelf) canvasObject.SetActive(true);
        }

        private static void VFInputPostfix() {
            InputGuard guard = instance;
            if (guard == null || !guard.plugin.Visible) return;
            if (!guard.plugin.IsMouseOverWindow()) return;

            VFInput.onGUI = true;
            VFInput.onGUIOperate = true;
            VFInput.inScrollView = true;
        }

        private void EnsureBlocker() {
            if (canvasObject != null) return;

            canvasObject = new GameObject(
                "Planetary Resource Architect - Input Blocker",
                typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            UnityEngine.Object.DontDestroyOnLoad(canvasObject);

            canvas = canvasObject.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.overrideSorting = true;
            canvas.sortingOrder = 32767;
            raycaster = canvasObject.GetComponent<GraphicRaycaster>();

            GameObject imageObject = new GameObject(
                "ResourceArchitectWindowRaycastTarget", typeof(RectTransform), typeof(Image));
            imageObject.transform.SetParent(canvasObject.transform, false);

            blockerRect = imageObject.GetComponent<RectTransform>();
            blockerImage = imageObject.GetComponent<Image>();
            // Fully transparent but still a raycast target, so it takes UI raycasts without being
            // seen.
            blockerImage.color = new Color(1f, 1f, 1f, 0f);
            blockerImage.raycastTarget = true;

            blockerRect.anchorMin = blockerRect.anchorMax = new Vector2(0.5f, 0.5f);
            blockerRect.pivot = new Vector2(0.5f, 0.5f);
            blockerRect.localScale = Vector3.one;
            blockerRect.anchoredPosition = Vector2.zero;
            blockerRect.sizeDelta = Vector2.zero;
            canvasObject.SetActive(false);
        }
    }
}
