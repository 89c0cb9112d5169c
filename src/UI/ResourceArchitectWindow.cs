/*
 * Draws the plugin's IMGUI window and turns its clicks into calls on the shared VeinEditor: a
 * sidebar of tool buttons and resource settings, a two-column grid of the catalog's resources, and
 * a status bar showing editor.Status. OnGUI draws only while Visible, lazily builds textures and
 * styles on first use, and passes DrawWindow to GUI.Window, which draws the sections in a fixed
 * order. The window keeps a fixed size and is clamped onto the screen every frame and on every
 * reopen. Dispose destroys the generated textures and resets the flag, so the next OnGUI rebuilds
 * them.
 */
using System.Collections.Generic;
using PlanetaryResourceArchitect.Core;
using UnityEngine;

namespace PlanetaryResourceArchitect.UI {
    internal sealed class ResourceArchitectWindow {
        /// <summary>
        /// Id handed to GUI.Window; IMGUI tells windows apart by this number, so it must not clash
        /// with other windows drawn in the same pass.
        /// </summary>
        private const int WindowId = 47291;
        /// <summary>
        /// Width and Height are enforced by ClampToScreen, so any size GUI.Window returns is reset
        /// to these values.
        /// </summary>
        private const float Width = 680f;
        private const float Height = 600f;
        private const float TitleBarHeight = 42f;
        private const float SidebarWidth = 208f;

        private readonly VeinEditor editor;
        private Rect windowRect;
        private bool stylesReady;

        private Texture2D panelTexture;
        private Texture2D panelAltTexture;
        private Texture2D borderTexture;
        private Texture2D accentTexture;
        private Texture2D selectedTexture;

        private GUIStyle titleStyle;
        private GUIStyle centeredTitleStyle;
        private GUIStyle sectionTitleStyle;
        private GUIStyle navStyle;
        private GUIStyle navSelectedStyle;
        private GUIStyle bodyStyle;
        private GUIStyle bodyWrapStyle;
        private GUIStyle smallStyle;
        private GUIStyle resourceNameStyle;
        private GUIStyle buttonStyle;
        private GUIStyle closeButtonStyle;
        /// <summary>
        /// Maps item id to icon texture; only found textures are stored, so a missing icon is
        /// looked up again on later frames.
        /// </summary>
        private readonly Dictionary<int, Texture> iconCache = new Dictionary<int, Texture>();

        internal ResourceArchitectWindow(VeinEditor editor) {
            this.editor = editor;
            windowRect = CenterRect(Width, Height);
        }

        internal bool Visible { get; private set; }
        internal Rect Rect => windowRect;

        /// <summary>
        /// Opening clears the editor's selection and re-clamps the rect, since the screen size may
        /// have changed while hidden; closing calls DisableTool(true), as Close does.
        /// </summary>
        internal void Toggle() {
            Visible = !Visible;
            if (Visible) {
                editor.ClearSelection();
                windowRect = ClampToScreen(windowRect);
            } else {
                editor.DisableTool(true);
            }
        }

        internal void Close() {
            Visible = false;
            editor.DisableTool(true);
        }

        /// <summary>
        /// Mouse input measures y from the bottom, while windowRect uses GUI coordinates measured
        /// from the top; on a 1080-high screen, a mouse y of 100 becomes 980.
        /// </summary>
        internal bool IsMouseOver() {
            if (!Visible) return false;
            Vector3 mouse = UnityEngine.Input.mousePosition;
            Vector2 guiPoint = new Vector2(mouse.x, Screen.height - mouse.y);
            return windowRect.Contains(guiPoint);
        }

        internal void OnGUI() {
            if (!Visible) return;
            EnsureStyles();

            Event currentEvent = Event.current;
            // Escape is handled before GUI.Window, so the window is not drawn on the frame it
            // closes, and Use consumes the key so other IMGUI code doesn't react to it.
            if (currentEvent != null && currentEvent.type == EventType.KeyDown && currentEvent.keyCode == KeyCode.Escape) {
                Close();
                currentEvent.Use();
                return;
            }

            // GUI.Window returns the rect after any drag in DrawWindow; clamping it keeps the
            // window fully on screen.
            windowRect = GUI.Window(WindowId, windowRect, DrawWindow, GUIContent.none, GUI.skin.window);
            windowRect = ClampToScreen(windowRect);
        }

        private void DrawWindow(int id) {
            // Order matters: later draws paint over earlier ones, so the borders lie on top of
            // every section.
            GUI.DrawTexture(new Rect(0f, 0f, windowRect.width, windowRect.height), panelTexture);
            DrawTopBar();
            DrawSidebar();
            DrawMainPanel();
            DrawStatusBar();
            GUI.DrawTexture(new Rect(0f, 0f, windowRect.width, 1f), borderTexture);
            GUI.DrawTexture(new Rect(0f, windowRect.height - 1f, windowRect.width, 1f), borderTexture);
            GUI.DrawTexture(new Rect(0f, 0f, 1f, windowRect.height), borderTexture);
            GUI.DrawTexture(new Rect(windowRect.width - 1f, 0f, 1f, windowRect.height), borderTexture);
            // Called last so the buttons drawn above get their clicks first; the drag strip stops
            // 70 px from the right edge, short of the close button, which begins 62 px from it.
            GUI.DragWindow(new Rect(0f, 0f, windowRect.width - 70f, TitleBarHeight));
        }

        private void DrawTopBar() {
            GUI.DrawTexture(new Rect(0f, 0f, windowRect.width, TitleBarHeight), panelAltTexture);
            GUI.Label(new Rect(20f, 0f, windowRect.width - 40f, TitleBarHeight), "Planetary Resource Architect", centeredTitleStyle);

            Rect closeRect = new Rect(windowRect.width - 62f, 1f, 46f, TitleBarHeight - 2f);
            Event currentEvent = Event.current;
            // The hover highlight is painted before the invisible button and the X label after it,
            // so the label stays on top of the red fill.
            if (currentEvent != null && closeRect.Contains(currentEvent.mousePosition)) {
                GUI.color = new Color(0.91f, 0.16f, 0.18f, 1f);
                GUI.DrawTexture(closeRect, Texture2D.whiteTexture);
                // Resets the tint so later draws in this window aren't coloured red.
                GUI.color = Color.white;
            }

            if (GUI.Button(closeRect, GUIContent.none, GUIStyle.none)) {
                Close();
            }
            GUI.Label(closeRect, "X", closeButtonStyle);
        }

        private void DrawSidebar() {
            GUI.DrawTexture(new Rect(0f, TitleBarHeight, SidebarWidth, windowRect.height - TitleBarHeight - 40f), panelAltTexture);
            DrawSectionTitle("TOOLS", 54f);

            // Buttons start at 82 and step 35 px (31 high plus a 4 px gap); the seventh starts at
            // 292 and ends at 323, above the settings block at 342.
            float y = 82f;
            DrawToolButton(EditorTool.Add, "Add Resource", ref y);
            DrawToolButton(EditorTool.MoveSingle, "Move Single", ref y);
            DrawToolButton(EditorTool.MoveGroup, "Move Group", ref y);
            DrawToolButton(EditorTool.MoveResourceType, "Move Type", ref y);
            DrawToolButton(EditorTool.SplitGroup, "Split Group", ref y);
            DrawToolButton(EditorTool.MergeGroups, "Merge Groups", ref y);
            DrawToolButton(EditorTool.Remove, "Remove Vein", ref y);
            DrawResourceSettings(10f, 342f);
        }

        private void DrawToolButton(EditorTool tool, string label, ref float y) {
            Rect rect = new Rect(7f, y, 194f, 31f);
            bool selected = editor.Tool == tool;
            if (selected) {
                GUI.DrawTexture(rect, selectedTexture);
            }

            if (GUI.Button(rect, label, selected ? navSelectedStyle : navStyle)) {
                // Clicking the active tool turns it off with DisableTool(false); clicking any
                // other tool switches to it.
                if (selected) editor.DisableTool(false);
                else editor.ActivateTool(tool);
            }
            y += 35f;
        }

        private void DrawResourceSettings(float x, float y) {
            ResourceDefinition selectedResource = ResourceCatalog.Get(editor.SelectedType);
            GUI.Label(new Rect(x, y, 188f, 24f), "RESOURCE SETTINGS", sectionTitleStyle);
            // Get returns null for a type the catalog lacks, which is shown as None.
            string resourceName = selectedResource != null ? selectedResource.Name : "None";
            GUI.Label(new Rect(x, y + 24f, 188f, 40f), "Selected: " + resourceName, smallStyle);

            if (editor.SelectedType == EVeinType.Oil) {
                GUI.Label(new Rect(x, y + 66f, 188f, 22f), "Oil rate (/s)", smallStyle);
                // The slider value is written back every frame, rounded to one decimal: 12.34
                // becomes 123.4, rounds to 123 and ends as 12.3.
                float oilRate = GUI.HorizontalSlider(new Rect(x, y + 90f, 142f, 20f), editor.OilRatePerSecond, 0.1f, 50f);
                editor.OilRatePerSecond = Mathf.Round(oilRate * 10f) / 10f;
                GUI.Label(new Rect(x + 148f, y + 82f, 40f, 28f), editor.OilRatePerSecond.ToString("0.0"), smallStyle);
            } else {
                GUI.Label(new Rect(x, y + 66f, 188f, 22f), "Vein amount", smallStyle);
                DrawAmountPreset(x, y + 88f, 500, "500");
                DrawAmountPreset(x + 62f, y + 88f, 1000000, "1M");
                DrawAmountPreset(x + 124f, y + 88f, 1000000000, "Infinite");
            }

            GUI.Label(new Rect(x, y + 126f, 188f, 22f), "Split count", smallStyle);
            float split = GUI.HorizontalSlider(new Rect(x, y + 151f, 142f, 20f), editor.SplitCount, 1f, 72f);
            // Rounds to a whole number and clamps to 1..72, so a slider value of 36.6 becomes 37.
            editor.SplitCount = Mathf.Clamp(Mathf.RoundToInt(split), 1, 72);
            GUI.Label(new Rect(x + 148f, y + 143f, 40f, 28f), editor.SplitCount.ToString(), smallStyle);
        }

        private void DrawAmountPreset(float x, float y, int amount, string label) {
            // A preset is highlighted only when VeinAmount equals its value exactly, so any other
            // amount leaves all three unhighlighted.
            bool selected = editor.VeinAmount == amount;
            Rect rect = new Rect(x, y, 60f, 30f);
            if (selected) {
                GUI.DrawTexture(rect, selectedTexture);
            }
            if (GUI.Button(rect, label, selected ? navSelectedStyle : buttonStyle)) {
                editor.VeinAmount = amount;
            }
        }

        private void DrawMainPanel() {
            float x = SidebarWidth;
            GUI.DrawTexture(new Rect(x, TitleBarHeight, windowRect.width - x, windowRect.height - TitleBarHeight - 40f), panelTexture);
            GUI.Label(new Rect(x + 12f, 52f, windowRect.width - x - 24f, 30f), "Planetary Resources", sectionTitleStyle);
            DrawResourceGrid(x + 12f, 88f);
        }

        private void DrawResourceGrid(float x, float y) {
            for (int i = 0; i < ResourceCatalog.All.Length; i++) {
                // Two tiles per row, 228 px apart across and 67 px down: index 5 is row 2, column
                // 1, placed at (x + 228, y + 134). Fourteen entries fill seven rows, and the last
                // row ends at 88 + 6 × 67 + 64 = 554, above the status bar at 560.
                int row = i / 2;
                int column = i % 2;
                ResourceDefinition resource = ResourceCatalog.All[i];
                Rect rect = new Rect(x + column * 228f, y + row * 67f, 220f, 64f);
                bool selected = editor.SelectedType == resource.Type;
                GUI.DrawTexture(rect, selected ? selectedTexture : panelAltTexture);
                if (selected) GUI.DrawTexture(new Rect(rect.x, rect.yMax - 3f, rect.width, 3f), accentTexture);

                Rect iconRect = new Rect(rect.x + 10f, rect.y + 15f, 34f, 34f);
                Texture icon = GetResourceIcon(resource);
                if (icon != null) GUI.DrawTexture(iconRect, icon, ScaleMode.ScaleToFit, true);
                GUI.Label(new Rect(rect.x + 52f, rect.y + 5f, rect.width - 60f, rect.height - 10f), resource.Name, resourceNameStyle);

                // An invisible button laid over the whole tile after the icon and label makes
                // every point of the tile clickable; a click toggles that resource in the editor.
                if (GUI.Button(rect, GUIContent.none, GUIStyle.none)) {
                    editor.ToggleResource(resource.Type);
                }
            }
        }

        private void DrawStatusBar() {
            float top = windowRect.height - 40f;
            GUI.DrawTexture(new Rect(0f, top, windowRect.width, 40f), panelAltTexture);
            GUI.Label(new Rect(12f, top + 6f, windowRect.width - 24f, 28f), "Status: " + editor.Status, smallStyle);
        }

        private Texture GetResourceIcon(ResourceDefinition resource) {
            if (resource == null) return null;
            if (iconCache.TryGetValue(resource.ItemId, out Texture cached)) return cached;
            // Item data may not be loaded yet; returning null without caching lets a later frame
            // try again.
            if (LDB.items == null) return null;

            ItemProto item = LDB.items.Select(resource.ItemId);
            if (item == null || item.iconSprite == null) return null;
            cached = item.iconSprite.texture;
            if (cached != null) iconCache[resource.ItemId] = cached;
            return cached;
        }

        private void DrawSectionTitle(string text, float y) {
            GUI.Label(new Rect(16f, y, 176f, 24f), text, sectionTitleStyle);
        }

        private void EnsureStyles() {
            // Built inside OnGUI because GUI.skin can only be read during OnGUI; stylesReady makes
            // this run once, until Dispose resets it.
            if (stylesReady) return;

            panelTexture = MakeTexture(new Color(0.075f, 0.085f, 0.105f, 1f));
            panelAltTexture = MakeTexture(new Color(0.105f, 0.115f, 0.14f, 1f));
            borderTexture = MakeTexture(new Color(0.30f, 0.34f, 0.42f, 1f));
            accentTexture = MakeTexture(new Color(0.20f, 0.48f, 0.90f, 1f));
            selectedTexture = MakeTexture(new Color(0.14f, 0.22f, 0.34f, 1f));

            titleStyle = MakeTextStyle(15, FontStyle.Bold, Color.white);
            centeredTitleStyle = new GUIStyle(titleStyle) { alignment = TextAnchor.MiddleCenter };
            sectionTitleStyle = MakeTextStyle(15, FontStyle.Bold, new Color(0.82f, 0.86f, 0.94f));
            bodyStyle = MakeTextStyle(15, FontStyle.Bold, new Color(0.94f, 0.95f, 0.98f));
            bodyWrapStyle = new GUIStyle(bodyStyle) { wordWrap = true };
            smallStyle = MakeTextStyle(15, FontStyle.Bold, new Color(0.78f, 0.82f, 0.90f));
            smallStyle.wordWrap = true;
            resourceNameStyle = new GUIStyle(smallStyle) {
                alignment = TextAnchor.MiddleLeft,
                clipping = TextClipping.Clip,
                fontSize = 15,
                fontStyle = FontStyle.Bold,
                wordWrap = true
            };

            navStyle = new GUIStyle(GUI.skin.button) {
                alignment = TextAnchor.MiddleLeft,
                fontSize = 15,
                fontStyle = FontStyle.Bold,
                padding = new RectOffset(14, 8, 0, 0),
                normal = { textColor = new Color(0.92f, 0.94f, 0.98f) }
            };
            // Copies navStyle, so selected buttons differ only in their white text colour.
            navSelectedStyle = new GUIStyle(navStyle);
            navSelectedStyle.normal.textColor = Color.white;
            navSelectedStyle.fontStyle = FontStyle.Bold;

            buttonStyle = new GUIStyle(GUI.skin.button) {
                alignment = TextAnchor.MiddleCenter,
                fontSize = 15,
                fontStyle = FontStyle.Bold,
                normal = { textColor = new Color(0.94f, 0.95f, 0.98f) }
            };

            closeButtonStyle = MakeTextStyle(15, FontStyle.Bold, Color.white);
            closeButtonStyle.alignment = TextAnchor.MiddleCenter;
            stylesReady = true;
        }

        private static GUIStyle MakeTextStyle(int size, FontStyle style, Color color) {
            return new GUIStyle(GUI.skin.label) {
                fontSize = size,
                fontStyle = style,
                normal = { textColor = color },
                clipping = TextClipping.Clip
            };
        }

        private static Texture2D MakeTexture(Color color) {
            // A 1×1 texture of one colour, which DrawTexture stretches to fill any rect; Apply
            // uploads the pixel to the GPU.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            texture.SetPixel(0, 0, color);
            texture.Apply();
            return texture;
        }

        private static Rect CenterRect(float width, float height) {
            // On a screen smaller than the window, the offset is held at 0 rather than going
            // negative.
            return new Rect(Mathf.Max(0f, (Screen.width - width) * 0.5f), Mathf.Max(0f, (Screen.height - height) * 0.5f), width, height);
        }

        private static Rect ClampToScreen(Rect rect) {
            rect.width = Width;
            rect.height = Height;
            // On a 1280×720 screen, maxX is 600 and maxY is 120, so a rect at (900, -10) moves to
            // (600, 0). On a screen smaller than the window, both maxima are 0 and the window is
            // pinned to the top-left.
            float maxX = Mathf.Max(0f, Screen.width - rect.width);
            float maxY = Mathf.Max(0f, Screen.height - rect.height);
            rect.x = Mathf.Clamp(rect.x, 0f, maxX);
            rect.y = Mathf.Clamp(rect.y, 0f, maxY);
            return rect;
        }

        internal void Dispose() {
            DestroyTexture(ref panelTexture);
            DestroyTexture(ref panelAltTexture);
            DestroyTexture(ref borderTexture);
            DestroyTexture(ref accentTexture);
            DestroyTexture(ref selectedTexture);
            // Clearing the flag makes the next OnGUI rebuild textures and styles, so the window
            // can be shown again after Dispose.
            stylesReady = false;
        }

        private static void DestroyTexture(ref Texture2D texture) {
            if (texture != null) Object.Destroy(texture);
            texture = null;
        }
    }
}
