// Stand-in for TextMesh Pro (TMPro): a text component that keeps what is set (its text, and its
// colour through Graphic.color). Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    public class TextMeshPro : TMP_Text { }
}
