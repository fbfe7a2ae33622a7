// Part of the Unity engine stand-in: TextMeshPro's UI text component. Nothing is laid out or drawn;
// it keeps its text, colour and font material.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] Material m_sharedMaterial;
        bool m_Instanced;

        public string text
        {
            get => m_text;
            set => m_text = value;
        }

        // The alpha of the vertex colour.
        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        // This text's own copy of its font's material, made on first access.
        public Material fontMaterial
        {
            get
            {
                if (!m_Instanced) m_sharedMaterial = m_sharedMaterial ? new Material(m_sharedMaterial) : new Material((Shader)null);
                m_Instanced = true;
                return m_sharedMaterial;
            }
        }
    }
}
