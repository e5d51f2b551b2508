// Stand-in for the game engine (not the real engine): the Host API through which the start and the tests play the engine player's part.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Clears the engine: every object (scene, kept, asset) is destroyed without messages and then equals null;
        /// coroutines, pending destroys and loads are dropped; Time, Input, Physics.gravity, GUI fields, Random's
        /// seed and the active scene (-1) are reset. Registered scene builders stay.
        /// </summary>
        public static void Reset() => Engine.Reset();

        /// <summary>The builder runs when SceneManager.LoadScene(index) takes effect at a frame's end.</summary>
        public static void RegisterScene(int index, Action build) => Engine.scenes[index] = build;

        /// <summary>One frame: time, Starts, FixedUpdate (+ rigidbodies), Update, coroutines, LateUpdate, OnGUI, destroys, scene load.</summary>
        public static void Frame() => Engine.Frame();

        /// <summary>Runs ceil(seconds / 0.02) frames (they run while timeScale is 0 too).</summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Engine.StepSeconds - 1e-6);
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>
        /// A new root that is an asset: it and everything parented under it get no messages, are not found by
        /// Find, and survive scene loads; Instantiate of it gives a live, active copy.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { _assetRoot = true };

        /// <summary>A scene (non-asset) object by name, active or not; the first created wins.</summary>
        public static GameObject FindAny(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.IsDead && go.name == name && !go.IsAsset) return go;
            return null;
        }

        /// <summary>Mouse button 0 held at (x, y); touchCount 1 at that position.</summary>
        public static void Touch(float x, float y) => Input.Set(true, x, y);

        public static void Release() => Input.Set(false, 0f, 0f);

        /// <summary>A trigger contact: OnTriggerEnter(other) on obj's behaviours (obj must be active).</summary>
        public static void Hit(GameObject obj, Collider other) => Engine.Trigger(obj, other);

        /// <summary>
        /// "OBJECTNAME: text" for each enabled Text in an active hierarchy, in creation order, then "GUI: text" for
        /// each GUI.TextField drawn in the last frame.
        /// </summary>
        public static List<string> ScreenLines()
        {
            var lines = new List<string>();
            foreach (Component c in Engine.components.ToArray())
                if (c is Text t && !t.IsDead && t.enabled && !t.gameObject.IsAsset && t.gameObject.activeInHierarchy)
                    lines.Add(t.gameObject.name + ": " + t.text);
            lines.AddRange(GUI._fields.Select(f => "GUI: " + f));
            return lines;
        }
    }
}
