// Stand-in for TextMesh Pro's UI text component: it keeps the text it is given.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        [SerializeField]
        private string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
