/*
 * On Awake, fills in the part data with this object, then searches this object and its ancestors
 * for the nearest CharacterBody and registers the part there. It then deactivates the object and
 * removes this component, leaving the part hidden until the body shows it.
 */
using UnityEngine;

namespace RG.Lanterix.Survival {
    public class CharacterBodyPartInitializer : MonoBehaviour {
        [SerializeField] private CharacterBodyPart _data;

        private void Awake() {
            _data.Handle = gameObject;
            _data.BodyPartName = gameObject.name;

            CharacterBody body = null;
            Transform parent = transform;
            while (body == null && parent != null) {
                body = parent.GetComponent<CharacterBody>();
                if (body == null) {
                    parent = parent.parent;
                }
            }

            if (body != null) {
                body.AddBodyPart(_data);
            }

            _data.Handle.SetActive(false);
            Destroy(this);
        }
    }
}
