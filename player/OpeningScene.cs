using RG.Lanterix.Opening;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using static LanterixPlayer.Serialized;

namespace LanterixPlayer
{
    /// <summary>
    /// The Opening scene (the loading scene on the way to the menu): the SplashManager with its splash and loading
    /// screens; the splash stays until its timeout. The splash logo's sprite is packed in the late-bound "Common" atlas,
    /// so the engine asks for that atlas when the scene loads.
    /// </summary>
    public static class OpeningScene
    {
        public const string Name = "Opening";
        public const float SplashSeconds = 4f;

        public static void Build()
        {
            GameObject root = Child("SplashManager");
            GameObject splash = Child("SplashScreen", root.transform);
            Image logo = Add<Image>(Child("Logo", splash.transform));
            Add<SplashManager>(root, s => s.Set("_splashScreen", splash).Set("_loadingScreen", Child("LoadingScreen", root.transform, false))
                .Set("_useSplashScreenTimeOut", true).Set("_splashScreenTimeout", SplashSeconds));
            SpriteAtlasManager.RequestAtlas("Common", atlas => logo.sprite = atlas.GetSprite("Logo"));
        }
    }
}
