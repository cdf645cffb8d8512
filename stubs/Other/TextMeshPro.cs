// Stand-in for TextMeshPro: a UI text with its string, font and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TextMeshProUGUI : Graphic
    {
        [field: SerializeField] public string text { get; set; } = string.Empty;
        [field: SerializeField] public TMP_FontAsset font { get; set; }
    }
}
