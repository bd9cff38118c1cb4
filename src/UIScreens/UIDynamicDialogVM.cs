/*
 * Builds a dialog's buttons at runtime by cloning hidden templates. Init clears the previous
 * clones, sets the title, then makes one button per (icon, text, isCancel) tuple. Each click is
 * reported through ButtonClicked with that button's position in creation order.
 */
using System;
using System.Collections.Generic;
using Scaffold.Bindings;
using Scaffold.Localisation;
using Scaffold.UI;
using UnityEngine;

namespace Scaffold.UIScreens
{
    public class UIDynamicDialogVM : LifecycleBehaviour
    {
        [SerializeField] private LocalisedText m_TitleLabel;
        [SerializeField] private UIComponent m_ButtonTemplate;
        [SerializeField] private UIComponent m_CancelButtonTemplate;

        private readonly List<UIComponent> m_Buttons = new();
        private ServiceRef<IScreenManager> m_ScreenManager;

        public event Action<int> ButtonClicked;

        protected override void OnAwake()
        {
            base.OnAwake();

            // The templates stay hidden and serve only as sources for clones.
            m_ButtonTemplate.Ref()?.gameObject.SetActive(false);
            m_CancelButtonTemplate.Ref()?.gameObject.SetActive(false);
        }

        public void Init(string title, params (Sprite, string, bool)[] buttons)
        {
            // Calling Init again replaces the buttons instead of adding to them; Unity's Destroy
            // takes effect at the end of the frame.
            DestroyButtons();

            m_TitleLabel.Ref()?.SetText(title);

            foreach (var btn in buttons)
            {
                CreateButton(btn.Item1, btn.Item2, btn.Item3);
            }
        }

        private void DestroyButtons()
        {
            foreach (var btn in m_Buttons)
            {
                Destroy(btn.Ref()?.gameObject);
            }

            m_Buttons.Clear();
        }

        private void CreateButton(Sprite icon, string text, bool isCancel)
        {
            var source = isCancel ? m_CancelButtonTemplate : m_ButtonTemplate;
            // A missing template skips the button without using an index, so each later button
            // reports the index the skipped one would have had.
            if (source == null) return;

            // Passing false keeps the template's local layout under the same parent.
            var btn = Instantiate(source, source.transform.parent, false);

            btn.name = "Button: " + text;
            btn.Text.Ref()?.SetText(text);
            btn.Icon.Ref()?.SetSprite(icon);

            // Read before Add, so the first button gets 0; for ("OK", false) then ("Cancel", true)
            // the indices are 0 and 1.
            var index = m_Buttons.Count;
            btn.Clicked?.AddListener(clickable => Button_Clicked(index));

            btn.gameObject.SetActive(true);
            m_Buttons.Add(btn);
        }

        private void Button_Clicked(int index) => ButtonClicked?.Invoke(index);
    }
}
