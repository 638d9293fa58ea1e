// Stand-in for the PostProcessing stack (UnityEngine.PostProcessing): profiles hold their settings; nothing is rendered.
namespace UnityEngine.PostProcessing
{
    public class ColorGradingModel
    {
        public struct BasicSettings
        {
            public float postExposure;
        }

        public struct Settings
        {
            public BasicSettings basic;
        }

        public Settings settings { get; set; }
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
