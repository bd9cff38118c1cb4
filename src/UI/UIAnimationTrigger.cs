/*
 * Plays named actions on a UIAnimations component at three lifecycle points: Start, OnEnable and
 * OnDisable, each with its own configurable action name. A blank or whitespace name turns that
 * point off. The UIAnimations comes from the field or, if unset, is looked up on this GameObject
 * and cached back into the field.
 */
using Scaffold.UI;
using UnityEngine;


namespace Scaffold.UI
{
    public class UIAnimationTrigger : MonoBehaviour
    {
        [SerializeField] private string m_StartAnimID = "Start";
        [SerializeField] private string m_OnEnableAnimaID = "OnEnable";
        [SerializeField] private string m_OnDisableAnimaID = "OnDisabled";

        [SerializeField] private UIAnimations m_Animations;

        protected void Start()
        {
            if(!string.IsNullOrWhiteSpace(m_StartAnimID))
                Animations.Ref()?.PlayAction(m_StartAnimID);
        }

        protected void OnEnable()
        {
            if (!string.IsNullOrWhiteSpace(m_OnEnableAnimaID))
                Animations.Ref()?.PlayAction(m_OnEnableAnimaID);
        }

        protected void OnDisable()
        {
            if (!string.IsNullOrWhiteSpace(m_OnDisableAnimaID))
                Animations.Ref()?.PlayAction(m_OnDisableAnimaID);
        }

        private UIAnimations Animations => m_Animations = m_Animations != null ? m_Animations : GetComponent<UIAnimations>();
    }
}
