// Stand-in for Unity's rendering and media components (UnityEngine): Material, Texture2D, Renderer,
// MeshRenderer, Camera, AudioSource and Animator. Nothing is drawn or played; their state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>The named colour and number properties, as a shader would hold them.</summary>
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var f) ? f : 0f;
    }

    public class Texture2D : Object { }

    public class Renderer : Component
    {
        [SerializeField] Material[] slots = new Material[1];
        [SerializeField] bool instanced;

        public Material sharedMaterial { get => slots.Length > 0 ? slots[0] : null; set => slots = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])slots.Clone(); set => slots = (Material[])value.Clone(); }

        /// <summary>The first read makes the renderer its own copies, as Unity does.</summary>
        public Material material
        {
            // The copies keep the source material's name. Unity appends " (Instance)" to the name
            // of an instanced material.
            get { Instance(); return sharedMaterial; }
            set { slots = new[] { value }; instanced = true; }
        }

        public Material[] materials
        {
            set { slots = (Material[])value.Clone(); instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null) slots[i] = new Material(slots[i]);
            }
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                // Tags are not checked here. Unity's Camera.main only returns a camera tagged
                // MainCamera.
                foreach (var o in Engine.objects)
                {
                    var c = o.GetComponent<Camera>();
                    if (c != null && c.enabled && o.activeInHierarchy) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>Orthographic: the pixel's place on the view plane, z units along the view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            return transform.position + r * Vector3.right * ((p.x - Screen.width / 2f) * UnitsPerPixel)
                + r * Vector3.up * ((p.y - Screen.height / 2f) * UnitsPerPixel) + r * Vector3.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>What Play was last given.</summary>
        public string state;
        public float normalizedTime;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }
    }
}
