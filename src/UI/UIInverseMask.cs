using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Flips the stencil test to NotEqual so children draw only outside this image's shape.
    /// </summary>
    public class UIInverseMask : Image // Helper component for inverted 2D masks
    {
        public override Material materialForRendering
        {
            get
            {
                // A new material is created on every call to leave the shared base material
                // unchanged.
                Material newMat = new Material(base.materialForRendering);
                newMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
                return newMat;
            }
        }
    }
}
