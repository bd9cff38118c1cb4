// Stand-in for UGUI, not the package: UnityEngine.UI.Text, the legacy text component (nothing is rendered).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>
        /// The text shown; null reads back as empty.
        /// </summary>
        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }
}
