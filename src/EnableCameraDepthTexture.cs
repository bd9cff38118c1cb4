/*
 * In Awake, sets the depth texture mode of the Camera on the same object to the serialized mode,
 * which is Depth by default.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Enable Camera Depth Texture")]
    internal sealed class EnableCameraDepthTexture : MonoBehaviour
    {
        [SerializeField]
        private DepthTextureMode m_Mode = DepthTextureMode.Depth;
        
        private void Awake()
        {
            var camera = GetComponent<Camera>();

            // With no Camera on this object, the component does nothing.
            if (camera != null)
            {
                // Assigns rather than combines, replacing any modes already set.
                camera.depthTextureMode = m_Mode;
            }
        }
    }
}
