// Stand-in for Unity's immediate-mode GUI. Nothing is rendered: GUI.Window, Button,
// HorizontalSlider and DragWindow act on the current event as Unity's do, and a repaint records
// the windows and label texts drawn, for the host to print.
using System.Collections.Generic;

namespace UnityEngine {
    public enum EventType { MouseDown, MouseMove, MouseDrag, KeyDown, Repaint, Used }
    public enum TextAnchor { MiddleLeft, MiddleCenter }
    public enum FontStyle { Normal, Bold }
    public enum TextClipping { Overflow, Clip }
    public enum ScaleMode { ScaleToFit }
    public enum TextureFormat { RGBA32 }

    public sealed class Event {
        public static Event current { get; set; }
        public EventType type;
        public KeyCode keyCode;
        public Vector2 mousePosition;
        public Vector2 delta;

        public void Use() {
            type = EventType.Used;
        }
    }

    public class Texture : Object { }

    public sealed class Texture2D : Texture {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

        public static Texture2D whiteTexture { get; } = new Texture2D(1, 1, TextureFormat.RGBA32, false);

        /// <summary>
        /// Both do nothing in this stub, unlike Unity, where SetPixel writes the pixel and Apply
        /// uploads the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object {
        public Texture2D texture { get; set; }
    }

    public sealed class GUIContent {
        public static readonly GUIContent none = new GUIContent();
    }

    public sealed class RectOffset {
        public RectOffset(int left, int right, int top, int bottom) { }
    }

    public sealed class GUIStyleState {
        public Color textColor;
    }

    public sealed class GUIStyle {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public RectOffset padding;
        public GUIStyleState normal = new GUIStyleState();
        public bool wordWrap;
        public TextClipping clipping;

        public GUIStyle() { }

        // Nothing reads a style, so a copy starts blank.
        public GUIStyle(GUIStyle other) { }

        public static GUIStyle none => new GUIStyle();
    }

    public sealed class GUISkin {
        public GUIStyle window = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI {
        public delegate void WindowFunction(int id);

        public static readonly List<Rect> DrawnWindows = new List<Rect>();
        public static readonly List<string> DrawnLabels = new List<string>();
        private static Rect window;
        private static int windowId;
        private static int? draggedWindow;

        public static GUISkin skin { get; } = new GUISkin();
        public static Color color { get; set; } = Color.white;

        // The window function sees the mouse relative to the window. A press anywhere ends a drag
        // that an earlier press began.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) {
            Event current = Event.current;
            if (current.type == EventType.Repaint) DrawnWindows.Add(clientRect);
            if (current.type == EventType.MouseDown) draggedWindow = null;
            window = clientRect;
            windowId = id;
            Vector2 mouse = current.mousePosition;
            current.mousePosition = mouse - clientRect.position;
            func(id);
            current.mousePosition = mouse;
            return window;
        }

        public static void DragWindow(Rect position) {
            Event current = Event.current;
            if (current.type == EventType.MouseDown && position.Contains(current.mousePosition)) {
                draggedWindow = windowId;
                current.Use();
            } else if (current.type == EventType.MouseDrag && draggedWindow == windowId) {
                window.x += current.delta.x;
                window.y += current.delta.y;
                current.Use();
            }
        }

        /// <summary>
        /// The text is dropped, so button captions never reach DrawnLabels; Unity's GUI.Button
        /// draws it.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, GUIContent.none, style);

        public static bool Button(Rect position, GUIContent content, GUIStyle style) {
            Event current = Event.current;
            if (current.type != EventType.MouseDown || !position.Contains(current.mousePosition)) return false;
            current.Use();
            return true;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
            Event current = Event.current;
            // Only a press sets the value in this stub; Unity's slider also follows the mouse
            // while it is dragged.
            if (current.type != EventType.MouseDown || !position.Contains(current.mousePosition)) return value;
            current.Use();
            return leftValue + (current.mousePosition.x - position.x) / position.width * (rightValue - leftValue);
        }

        public static void Label(Rect position, string text, GUIStyle style) {
            if (Event.current.type == EventType.Repaint) DrawnLabels.Add(text);
        }

        /// <summary>
        /// Unlike Unity's, these draw nothing and leave no trace in DrawnWindows or DrawnLabels.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
    }
}
