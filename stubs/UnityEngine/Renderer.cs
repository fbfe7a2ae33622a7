// Part of the Unity engine stand-in: renderers, materials and shader property ids. Nothing is drawn:
// materials and property blocks only keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // One id per name, the same for the life of the process.
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        /// <summary>
        /// The shader argument is ignored, unlike Unity, where a material keeps and uses its
        /// shader.
        /// </summary>
        public Material(Shader shader) { }

        /// <summary>
        /// Only the name, floats, colors and texture offset are copied, unlike Unity, which copies
        /// every property of the source material.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => floats.TryGetValue(Shader.PropertyToID(name), out float v) ? v : 0f;
        public void SetColor(string name, Color value) => colors[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : default;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetColor(string name, Color value) => colors[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : default;
        public bool HasColor(string name) => colors.ContainsKey(Shader.PropertyToID(name));
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool m_Instanced;
        readonly Dictionary<int, Color> blockColors = new Dictionary<int, Color>();

        // This renderer's own copy of its shared material, made on first access.
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name, unlike Unity, which adds "
                // (Instance)" to the name of the renderer's own material.
                if (!m_Instanced) m_Material = m_Material ? new Material(m_Material) : new Material((Shader)null);
                m_Instanced = true;
                return m_Material;
            }
        }

        public Material sharedMaterial => m_Material;

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.colors.Clear();
            foreach (var pair in blockColors) properties.colors[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            blockColors.Clear();
            foreach (var pair in properties.colors) blockColors[pair.Key] = pair.Value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Gradient
    {
    }

    public sealed class Canvas : Behaviour
    {
    }
}
