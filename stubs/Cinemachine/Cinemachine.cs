// Stand-in for Cinemachine: virtual cameras keep their targets and the PostFX extension its profile; no camera is moved.
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
    }
}

namespace Cinemachine.PostFX
{
    public class CinemachinePostFX : MonoBehaviour
    {
        public PostProcessingProfile m_Profile;
    }
}
