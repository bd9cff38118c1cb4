/*
 * A Graphic that draws nothing, because its mesh is emptied and dirty calls are ignored, yet it
 * still takes part in UI raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class UIRaycastTarget : Graphic // Helper component for 2D raycasting
    {
        public override void SetMaterialDirty() { }
        public override void SetVerticesDirty() { }
        protected override void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }
}
