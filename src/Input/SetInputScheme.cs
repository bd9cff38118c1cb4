/*
 * Switches the input manager to the configured scheme each time this component is activated;
 * deactivation leaves the scheme as it is.
 */
using UnityEngine;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Input/Set Input Scheme")]
    public class SetInputScheme : LifecycleBehaviour
    {
        [SerializeField]
        private Schemes m_Scheme;

        protected override void OnActivated()
        {
            base.OnActivated();
            Services.Get<IInputManager>(true)?.SetScheme(m_Scheme);
        }
    }
}
