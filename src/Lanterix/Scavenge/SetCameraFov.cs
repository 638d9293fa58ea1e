/*
 * Mirrors the camera's field of view into a text field at Awake, then every frame applies whatever
 * the field holds when it parses as a float.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class SetCameraFov : MonoBehaviour
    {
        [SerializeField]
        private CameraSettingsControl _cameraSettingsControl;

        [SerializeField]
        private InputField _input;
        private float _x;

        void Awake()
        {
            _x = _cameraSettingsControl.Camera.fieldOfView;
            _input.text = _x.ToString();
        }

        void Update()
        {
            // A failed parse leaves the last applied value on the camera.
            if (float.TryParse(_input.text, out _x))
            {
                _cameraSettingsControl.SetCameraFov(_x);
            }
        }
    }
}
