/*
 * Declares indexed colour access for UI elements, with NumColours giving the count of colours.
 */
using UnityEngine;

namespace Scaffold.UI {
    public interface IUIColourable {
        int NumColours { get; }
        Color GetColour(int index);
        void SetColour(int index, Color colour);
    }
}
