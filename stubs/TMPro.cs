// Stand-in for TextMesh Pro (the com.unity.textmeshpro package): a text graphic. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; }
    }
}
