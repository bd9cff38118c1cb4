using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    /// <summary>
    /// Definition of enabled/disabled action maps for different scenarios
    /// (each is unique per game but can be shared between scenes)
    /// </summary>
    [CreateAssetMenu(menuName = "Scaffold/Input/Action Map Layer")]
    public class InputActionLayer : ScriptableObject
    {
        /// <summary>
        /// A layer marked global is exposed through IsGlobal.
        /// </summary>
        [SerializeField] private bool m_IsGlobal;
        public bool IsGlobal => m_IsGlobal;

        /// <summary>
        /// Resolves each stored reference to its map on every enumeration, skipping entries whose
        /// reference cannot be resolved.
        /// </summary>
        public IEnumerable<InputActionMap> ActionMaps => m_ActionMaps.Select(a => a.ActionMap).Where(m => m != null);

        [SerializeField] private List<InputActionMapRef> m_ActionMaps = new List<InputActionMapRef>();
    }
}
