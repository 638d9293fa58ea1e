/*
 * Applies the saved gamma setting as the post-exposure of a post-processing profile, on either
 * this object or the main camera. This can happen at Start if updateOnStart is set. The behaviour
 * is looked up once and then cached.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace RG.Lanterix.Menu {
    public class GammaValue : MonoBehaviour {
        PostProcessingBehaviour postProcessingBeh;
        [SerializeField]
        SettingsSO settingsSO;
        public bool useMainCamera;
        public bool updateOnStart = true;
        void Start() {
            if (updateOnStart) {
                UpdateGamma();
            }
        }

        PostProcessingBehaviour GetPostProcessingBeh() {
            GameObject camPos = null;
            if (useMainCamera) {
                camPos = Camera.main.gameObject;
            } else {
                camPos = gameObject;
            }
            return camPos.GetComponent<PostProcessingBehaviour>();
        }

        public void UpdateGamma() {
            try {
                if (postProcessingBeh == null) {
                    postProcessingBeh = GetPostProcessingBeh();
                }

                // The settings are read into a local, edited and assigned back, so the new
                // exposure is stored on the profile.
                var temp = postProcessingBeh.profile.colorGrading.settings;
                temp.basic.postExposure = settingsSO.runtimeData.gammaVal;
                postProcessingBeh.profile.colorGrading.settings = temp;
            } catch (System.Exception e) {
                Debug.LogError(e.Message);
            }
        }
    }
}
