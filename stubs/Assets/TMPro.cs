// Stands in for TextMesh Pro's text components (TMPro.TMP_Text, TextMeshProUGUI).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
