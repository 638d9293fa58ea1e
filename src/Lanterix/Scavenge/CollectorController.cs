/*
 * Each frame, moves a trigger object to one of four anchor transforms (top, bottom, left, right)
 * chosen from the vertical and horizontal input axes. Vertical input takes priority over
 * horizontal, and when both axes are zero the trigger keeps its last placement. Collect returns
 * null.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class CollectorController : MonoBehaviour
    {
        [SerializeField]
        private CharacterController _characterController;
        [SerializeField]
        private Transform _leftCollector;
        [SerializeField]
        private Transform _rightCollector;
        [SerializeField]
        private Transform _topCollector;
        [SerializeField]
        private Transform _bottomCollector;
        [SerializeField]
        private Transform _triggerObject;

        private void Update()
        {
            var verticalInput = Input.GetAxis("Vertical");
            var horizontalInput = Input.GetAxis("Horizontal");

            // The checks run up, down, left, right, so a diagonal such as up-left places the
            // trigger at the top anchor.
            if (verticalInput > 0)
            {
                _triggerObject.SetPositionAndRotation(_topCollector.position, _topCollector.rotation);
            }
            else if (verticalInput < 0)
            {
                _triggerObject.SetPositionAndRotation(_bottomCollector.position, _bottomCollector.rotation);
            }
            else if (horizontalInput < 0)
            {
                _triggerObject.SetPositionAndRotation(_leftCollector.position, _leftCollector.rotation);
            }
            else if (horizontalInput > 0)
            {
                _triggerObject.SetPositionAndRotation(_rightCollector.position, _rightCollector.rotation);
            }
        }

        public ScavangeItemController Collect()
        {
            return null;
        }
    }
}
