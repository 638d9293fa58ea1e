/*
 * Edits the camera follow offset through three text fields: Awake copies the current offset into
 * them, and Update reapplies the parsed vector every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class SetCameraOffset : MonoBehaviour
    {
        [SerializeField] CameraSettingsControl _cameraSettingsControl;
        [SerializeField] InputField _x;
        [SerializeField] InputField _y;
        [SerializeField] InputField _z;
        Vector3 _currentVector;

        void Awake()
        {
            _currentVector = _cameraSettingsControl.Follow.Offset;
            _x.text = _currentVector.x.ToString();
            _y.text = _currentVector.y.ToString();
            _z.text = _currentVector.z.ToString();
        }

        void Update()
        {
            // All three fields must parse; if any fails, such as a lone minus sign mid-typing,
            // nothing is applied that frame.
            if (float.TryParse(_x.text,out float tempX) && 
                float.TryParse(_y.text, out float tempY) &&
                float.TryParse(_z.text, out float tempZ))
            {
                _currentVector = new Vector3(tempX, tempY, tempZ);
                _cameraSettingsControl.SetCameraOffset(_currentVector);
            }
        }
    }
}
