// A plain stand-in for TextMeshPro (TMPro), which can't be had here: a label's text, drawn nowhere.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour { public string text = ""; }
}
