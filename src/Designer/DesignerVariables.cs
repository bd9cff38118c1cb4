using System.Linq;
using UnityEngine;

namespace Scaffold.Designer
{
    /// <summary>
    /// Base of the designer-tuned assets (the styles): listed by Category and Title, and telling
    /// every IDesignerVariablesListener when its values change.
    /// </summary>
    public abstract class DesignerVariables : ScriptableObject
    {
        /// <summary>
        /// Groups the asset in designer lists.
        /// </summary>
        public virtual string Category => string.Empty;

        /// <summary>
        /// Labels the asset in designer lists; the asset's name unless overridden.
        /// </summary>
        public virtual string Title => name;

        /// <summary>
        /// Tells every listener among the loaded objects that these values changed; each listener
        /// checks whether they are the ones it uses.
        /// </summary>
        public void NotifyChanged()
        {
            foreach (var listener in Resources.FindObjectsOfTypeAll<Object>().OfType<IDesignerVariablesListener>())
            {
                listener.DesignerVariablesChanged(this);
            }
        }

        /// <summary>
        /// The editor calls this when a value is edited.
        /// </summary>
        protected virtual void OnValidate() => NotifyChanged();
    }
}
