// Part of the Unity engine stand-in: TextMeshPro's text components. Nothing is laid out or drawn;
// they keep their text, colour and font material.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] Material m_sharedMaterial;
        bool m_Instanced;

        public virtual string text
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
        public virtual Material fontMaterial
        {
            get
            {
                if (!m_Instanced) m_sharedMaterial = m_sharedMaterial ? new Material(m_sharedMaterial) : new Material((Shader)null);
                m_Instanced = true;
                return m_sharedMaterial;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
