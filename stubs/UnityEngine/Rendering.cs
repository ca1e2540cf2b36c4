// Stand-in for the Unity engine's rendering components and assets: Renderer, MeshRenderer,
// SpriteRenderer, Material, Sprite, TextMesh, Font and GUIStyle. Nothing is drawn: they hold state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        Material _material;

        /// <summary>The material as assigned, shared with whatever else uses it.</summary>
        public Material sharedMaterial { get => _material; set => _material = value; }

        /// <summary>
        /// This renderer's own material: reading it makes a copy of the assigned one the first
        /// time, so changing it leaves other renderers alone.
        /// </summary>
        public Material material
        {
            get
            {
                if (_material != null && _material._owner != this)
                {
                    _material = new Material(_material) { name = _material.name + " (Instance)", _owner = this };
                }
                return _material;
            }
            set => _material = value;
        }

        /// <summary>A unit box scaled with the object, around its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        /// <summary>The sprite's size in world units, scaled with the object, around its position.</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit, 0);
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        internal Renderer _owner;
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    /// <summary>3D text; the object's MeshRenderer (a separate component) shows or hides it.</summary>
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Font : Object
    {
    }

    /// <summary>How IMGUI text would look; nothing is drawn, so it holds nothing.</summary>
    public class GUIStyle
    {
    }
}
