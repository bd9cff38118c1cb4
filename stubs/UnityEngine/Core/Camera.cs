// Stand-in for the Unity engine, not the engine: Camera as a component (nothing is rendered).
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4,
    }

    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode { get; set; }

        public float depth { get; set; }

        public float fieldOfView { get; set; } = 60f;

        /// <summary>
        /// The first enabled camera tagged MainCamera; here the first enabled camera named so.
        /// </summary>
        public static Camera main
        {
            get
            {
                var cameras = allCameras;
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        public static Camera[] allCameras => Player.AllObjects().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        public static int allCamerasCount => allCameras.Length;

        public string tag { get; set; } = "Untagged";
    }

    /// <summary>
    /// Physics is not simulated: the host sends these with GameObject.SendMessage.
    /// </summary>
    public class Collider : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject { get; set; }
    }
}
