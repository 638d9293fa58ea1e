/*
 * Mirrors the camera follow speed into a text field at Awake and, every frame, applies the field's
 * value whenever it parses as a float.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class SetCameraSpeed : MonoBehaviour
    {
        [SerializeField]
        private CameraSettingsControl _cameraSettingsControl;

        [SerializeField]
        private InputField _input;
        private float _x;

        private void Awake()
        {
            _x = _cameraSettingsControl.Follow.Speed;
            _input.text = _x.ToString();
        }

        void Update()
        {
            // Text that doesn't parse changes nothing on the camera.
            if (float.TryParse(_input.text, out _x))
            {
                _cameraSettingsControl.SetCameraSpeed(_x);
            }
        }
    }
}
