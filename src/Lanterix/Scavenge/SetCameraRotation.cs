/*
 * Edits the camera rotation as Euler angles through three text fields, filled at Awake from the
 * CameraSettingsControl transform and reapplied every frame once all three parse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class SetCameraRotation : MonoBehaviour
    {
        [SerializeField]
        private CameraSettingsControl _cameraSettingsControl;

        [SerializeField]
        private InputField _x;

        [SerializeField]
        private InputField _y;

        [SerializeField]
        private InputField _z;

        private Vector3 _currentVector;

        void Awake()
        {
            // eulerAngles reports the world rotation in the range 0 to 360, so a tilt of -10
            // degrees shows up as 350.
            _currentVector = _cameraSettingsControl.transform.rotation.eulerAngles;
            _x.text = _currentVector.x.ToString();
            _y.text = _currentVector.y.ToString();
            _z.text = _currentVector.z.ToString();
        }

        void Update()
        {
            // If any field fails to parse, the rotation from the last successful frame stays in
            // place.
            if (float.TryParse(_x.text, out float tempX) &&
                float.TryParse(_y.text, out float tempY) &&
                float.TryParse(_z.text, out float tempZ))
            {
                _currentVector = new Vector3(tempX, tempY, tempZ);
                _cameraSettingsControl.SetCameraRotation(_currentVector);
            }
        }
    }
}
