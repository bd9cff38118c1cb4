// Stand-in for TextMeshPro, not the package: TMPro.TMP_Text and TextMeshProUGUI.
using UnityEngine.EventSystems;

namespace TMPro
{
    public abstract class TMP_Text : UIBehaviour
    {
        [UnityEngine.SerializeField] private string m_Text = string.Empty;

        public TMP_FontAsset font { get; set; }

        public UnityEngine.Material fontSharedMaterial { get; set; }

        public int maxVisibleCharacters { get; set; } = 99999;

        /// <summary>
        /// The text shown; null reads back as empty.
        /// </summary>
        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
