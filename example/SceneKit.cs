/*
 * Builds Unity objects in code the way a loaded scene file would hold them, so the scene builders
 * can assemble each scene step by step. Make and Ui create plain or RectTransform objects under an
 * optional parent. Add attaches a script and then walks its serialized fields, giving null
 * strings, arrays and UnityEvents the empty values the deserializer would. The button, text and
 * camera helpers stack these calls. The art helpers return named placeholder textures, sprites,
 * materials and clips, so objects built here can be told apart by name.
 */
using System;
using System.Reflection;
using Telrolin.ArcadeMachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the scene files would hold, in code: objects, components and blank art. The scene
    /// builders use it; nothing here runs a script.
    /// </summary>
    public static class SceneKit
    {
        /// <summary>
        /// A null parent leaves the object at the scene root. SetActive runs after parenting, so an
        /// object made active under an inactive parent stays hidden in the hierarchy.
        /// </summary>
        public static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            // With worldPositionStays false, the new object keeps its default local position,
            // rotation and scale relative to the parent instead of being shifted to hold a world
            // pose.
            if (parent != null) g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// The position is set after parenting, so it is local to the parent, or a world position
        /// when parent is null; MakeCamera passes (0, 1, -10) with no parent.
        /// </summary>
        public static GameObject Make(string name, Vector3 position, Transform parent = null, bool active = true)
        {
            GameObject g = Make(name, parent, active);
            g.transform.localPosition = position;
            return g;
        }

        /// <summary>A UI object (RectTransform).</summary>
        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            // Passing RectTransform to the constructor gives the object a RectTransform from the
            // start in place of a plain Transform, which the Image, Text and Button objects under
            // a canvas need.
            var g = new GameObject(name, typeof(RectTransform));
            if (parent != null) g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// Adds a script as the scene file would hold it: every serialized UnityEvent exists, and
        /// serialized arrays and strings left unset are empty, not null (the engine's deserializer).
        /// </summary>
        public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
        {
            // The cast holds because the other overload returns what AddComponent made for
            // typeof(T); set runs after the empty defaults are filled, so its values win.
            var c = (T)Add(g, typeof(T));
            set?.Invoke(c);
            return c;
        }

        public static Component Add(GameObject g, Type type)
        {
            Component c = g.AddComponent(type);
            // Walks from the concrete type up through its base classes and stops before
            // MonoBehaviour or Component, so engine base fields are left alone; DeclaredOnly
            // visits each level's own fields once, which also reaches private fields of base
            // classes that a lookup on the derived type would miss.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skips fields the deserializer would not write: non-public ones without
                    // SerializeField, NonSerialized or readonly ones, and any that already hold a
                    // value, so a field initializer such as = "x" survives.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.GetValue(c) != null) continue;
                    // A string becomes "", an array becomes a zero-length array of its element
                    // type (int[] gives int[0]), and a concrete UnityEventBase subclass gets a new
                    // instance; any other null field type stays null.
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            return c;
        }

        /// <summary>Sets a private serialized field, as the inspector would.</summary>
        public static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>"Main Camera", tagged MainCamera, with its Camera.</summary>
        public static GameObject MakeCamera(Vector3 position)
        {
            // No parent, so the camera sits at the given world position; the MainCamera tag is
            // what Camera.main looks up.
            GameObject camera = Make("Main Camera", position);
            camera.tag = "MainCamera";
            Add<Camera>(camera);
            return camera;
        }

        /// <summary>The sound controller the scripts reach as a singleton, with its source and clips.</summary>
        public static AudioController MakeAudioController() =>
            Add<AudioController>(Add<AudioSource>(Make("AudioController")).gameObject, a =>
            {
                // The AudioSource is added first on the same object; these named empty clips are
                // assigned after Add has filled the controller's defaults.
                a.SoundButtonClick = Clip("button_click");
                a.SoundMachineBounce = Clip("machine_bounce");
                a.SoundBallBounce = Clip("ball_bounce");
                a.SoundDrop = Clip("drop");
            });

        /// <summary>
        /// Image and Button are added with AddComponent, not Add, so the reflection fill does not
        /// run on them; the Image carries a blank sprite named after the button and serves as its
        /// target graphic. A listener is added only when onClick is given.
        /// </summary>
        public static Button MakeButton(string name, Transform parent, UnityAction onClick = null, bool active = true)
        {
            GameObject g = Ui(name, parent, active);
            Image image = g.AddComponent<Image>();
            image.sprite = Blank(name);
            Button button = g.AddComponent<Button>();
            button.image = image;
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        public static Text MakeText(string name, Transform parent, string text = "", bool active = true)
        {
            Text t = Ui(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static TextMesh MakeTextMesh(string name, Transform parent = null, string text = "")
        {
            // TextMesh goes on a plain object from Make, not a UI object, because it renders in
            // the world rather than on a canvas.
            TextMesh t = Make(name, parent).AddComponent<TextMesh>();
            t.text = text;
            return t;
        }

        /// <summary>Blank art: an empty texture with a name.</summary>
        public static Texture2D Texture(string name) => new Texture2D(4, 4) { name = name };

        public static Sprite Blank(string name)
        {
            // The sprite covers the whole 4x4 texture with its pivot at the centre; both texture
            // and sprite carry the name.
            Sprite s = Sprite.Create(Texture(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Material MaterialNamed(string name) => new Material { name = name };

        /// <summary>Materials named prefix0, prefix1, ...</summary>
        public static Material[] Materials(string prefix, int count)
        {
            var materials = new Material[count];
            // Materials("ball", 3) gives ball0, ball1, ball2; a count of 0 returns an empty array,
            // and a negative count throws when the array is allocated.
            for (int i = 0; i < count; i++) materials[i] = MaterialNamed(prefix + i);
            return materials;
        }

        public static AudioClip Clip(string name) => new AudioClip { name = name };
    }
}
