// Stand-in for the Unity engine: the math types, objects, components, input, screen, camera and
// physics that the plug-in calls, with no renderer. The host sets the input and screen state for
// each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode { None, Escape, F7 }
    public enum RenderMode { ScreenSpaceOverlay }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1E-05f ? this * (1f / magnitude) : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 position => new Vector2(x, y);

        public bool Contains(Vector2 point) => point.x >= x && point.x < xMax && point.y >= y && point.y < yMax;
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
    }

    public static class Mathf {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Screen {
        /// <summary>
        /// These are settable fixed values in this stub; Unity's Screen.width and height are
        /// read-only and report the actual window size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    // The host sets the cursor, the key and the mouse button pressed in each frame.
    public static class Input {
        public static Vector3 mousePosition { get; set; }
        public static KeyCode keyPressed { get; set; }
        public static bool leftButtonPressed { get; set; }

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyPressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonPressed;
    }

    // As in Unity, a destroyed object compares equal to null.
    public class Object {
        private bool destroyed;

        /// <summary>
        /// Destruction takes effect at once in this stub. Unity delays it until after the current
        /// Update loop, so until then the object still compares unequal to null.
        /// </summary>
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            if (obj is GameObject gameObject) GameObject.live.Remove(gameObject);
        }

        // There are no scenes to unload here.
        public static void DontDestroyOnLoad(Object target) { }

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object obj && this == obj;
        public override int GetHashCode() => base.GetHashCode();

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;
    }

    public sealed class GameObject : Object {
        internal static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components) {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = (Transform)AddComponent(rect ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components) {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
            live.Add(this);
        }

        public string name { get; }
        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && this != null && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => live.Find(gameObject => gameObject.name == name && gameObject.activeInHierarchy);

        public Component AddComponent(Type type) {
            // Adding a component here runs none of its messages, unlike Unity, which calls Awake
            // and OnEnable on a MonoBehaviour added to an active object before AddComponent
            // returns.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T found) return found;
            }
            return default(T);
        }

        public void SetActive(bool value) {
            // Only the flag is set in this stub; Unity also sends OnEnable or OnDisable to the
            // object's scripts when the state changes.
            activeSelf = value;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component {
        public Transform parent { get; private set; }
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform parent, bool worldPositionStays) {
            // worldPositionStays is ignored, and position is left as it was either way. In Unity,
            // false keeps the local position, so the world position follows the new parent.
            this.parent = parent;
        }
    }

    public sealed class RectTransform : Transform {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public sealed class Canvas : Component {
        public RenderMode renderMode { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    // An unrotated orthographic camera looking along +z; orthographicSize is half the screen's
    // height in world units.
    public sealed class Camera : Component {
        public static Camera main { get; set; }
        public float orthographicSize { get; set; }

        public Ray ScreenPointToRay(Vector3 position) {
            float scale = orthographicSize / (Screen.height * 0.5f);
            Vector3 offset = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, 0f) * scale;
            return new Ray(transform.position + offset, new Vector3(0f, 0f, 1f));
        }
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit {
        public Vector3 point;
    }

    public sealed class SphereCollider : Component {
        public float radius { get; set; }
    }

    public static class Physics {
        // Finds the nearest sphere collider on the mask's layers that the ray enters within the
        // distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (GameObject gameObject in GameObject.live) {
                SphereCollider sphere = gameObject.GetComponent<SphereCollider>();
                if (sphere == null || (layerMask & (1 << gameObject.layer)) == 0 || !gameObject.activeInHierarchy) continue;
                Vector3 toCentre = gameObject.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float missSquared = toCentre.sqrMagnitude - along * along;
                float radiusSquared = sphere.radius * sphere.radius;
                if (missSquared > radiusSquared) continue;
                float distance = along - Mathf.Sqrt(radiusSquared - missSquared);
                if (distance < 0f || distance > maxDistance) continue;
                maxDistance = distance;
                hitInfo.point = ray.origin + ray.direction * distance;
                hit = true;
            }
            return hit;
        }
    }

    public static class RectTransformUtility {
        // Only the overlay canvas is modelled: it covers the screen, so its local origin is the
        // screen centre.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = screenPoint - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            return true;
        }
    }
}

namespace UnityEngine.UI {
    /// <summary>
    /// This stub catches nothing. Unity's raycaster hit-tests the canvas's graphics for the event
    /// system, so an Image with raycastTarget set can take the pointer.
    /// </summary>
    public sealed class GraphicRaycaster : Component { }

    public sealed class Image : Component {
        public Color color { get; set; }
        public bool raycastTarget { get; set; }
    }
}
