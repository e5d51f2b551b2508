// Stand-in for the game engine (not the real engine): time, input, screen, physics as plain data, rendering data, logging, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        static float _timeScale = 1f;

        internal static void Reset() { _time = 0; _timeScale = 1f; }

        /// <summary>Game time: the sum of deltaTime over the frames run.</summary>
        public static float time => (float)_time;
        /// <summary>0.02 × timeScale.</summary>
        public static float deltaTime => Engine.FixedStep * _timeScale;
        public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    /// <summary>Mouse button 0 and one touch, both set by Host.Touch / Host.Release.</summary>
    public static class Input
    {
        static bool _down;
        static Vector3 _position;

        internal static void Reset() { _down = false; _position = Vector3.zero; }
        internal static void Set(bool down, float x, float y) { _down = down; _position = new Vector3(x, y, 0f); }

        public static bool GetMouseButton(int button) => button == 0 && _down;
        public static Vector3 mousePosition => _position;
        public static int touchCount => _down ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (!_down || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = new Vector2(_position.x, _position.y) };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop here, unlike Unity, which reports the device the game runs on.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (!go.IsDead && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }
    }

    // ------------------------------------------------------------------ physics as plain data

    public static class Physics
    {
        static readonly Vector3 Default = new Vector3(0f, -9.81f, 0f);
        /// <summary>
        /// Stored but never applied: no body falls here, while Unity accelerates every rigidbody
        /// that uses gravity.
        /// </summary>
        public static Vector3 gravity { get; set; } = Default;
        internal static void Reset() { gravity = Default; }
    }

    /// <summary>Each FixedUpdate step moves its transform by velocity × 0.02; forces do nothing.</summary>
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public void AddForce(Vector3 force) { }
        public void AddTorque(float x, float y, float z) { }
    }

    public class Collider : Component { }

    public struct WheelFrictionCurve
    {
        public float extremumValue { get; set; }
        public float asymptoteValue { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class WheelCollider : Collider
    {
        public float mass { get; set; } = 20f;
        public float wheelDampingRate { get; set; } = 0.25f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { extremumValue = 1f, asymptoteValue = 0.5f };
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        /// <summary>Set by the host; true for a wheel standing on the road.</summary>
        public bool isGrounded { get; set; } = true;

        /// <summary>The wheel's own transform's world position and rotation.</summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Unity gives the pose after suspension travel and wheel spin; this stub gives the
            // transform unchanged.
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    // ------------------------------------------------------------------ rendering as plain data

    public class Material : Object
    {
        public Material() { }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];
    }

    public class Animation : Behaviour
    {
        /// <summary>Prints "[anim] OBJECTNAME: NAME".</summary>
        public bool Play(string animation)
        {
            // Always true here, even for a name with no clip; Unity returns false when the
            // animation cannot be played.
            Console.WriteLine("[anim] " + name + ": " + animation);
            return true;
        }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        /// <summary>No movie player here: prints "[movie] PATH" and returns.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.WriteLine("[movie] " + path);
            return true;
        }
    }

    public static class GUI
    {
        internal static readonly List<string> _fields = new List<string>();

        /// <summary>Draws nothing; keeps the text for Host.ScreenLines.</summary>
        public static string TextField(Rect position, string text)
        {
            _fields.Add(text);
            return text;
        }
    }

    // ------------------------------------------------------------------ logging and paths

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + Text(message));
        public static void LogError(object message) => Console.WriteLine("[error] " + Text(message));
        static string Text(object message) => message == null ? "Null" : System.Convert.ToString(message, CultureInfo.InvariantCulture);
    }

    public static class Application
    {
        static string _persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");

        /// <summary>Default: save/ under the working directory; the getter creates the folder.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            // Unity's persistentDataPath is read-only; only this stub lets it be set.
            set { _persistentDataPath = value; }
        }
    }

    // ------------------------------------------------------------------ attributes (they do nothing)

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The types are ignored, so AddComponent adds no required component here, unlike Unity.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
