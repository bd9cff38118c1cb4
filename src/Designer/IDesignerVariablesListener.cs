/*
 * Implemented by objects that are told when DesignerVariables settings change.
 */
namespace Scaffold.Designer {
    public interface IDesignerVariablesListener {
        void DesignerVariablesChanged(DesignerVariables settings);
    }
}
