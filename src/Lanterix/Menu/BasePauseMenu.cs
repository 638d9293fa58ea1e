/*
 * Abstract base for the one pause menu that survives scene loads. The first instance to wake
 * becomes Instance and is kept by DontDestroyOnLoad. Any later instance logs an error and destroys
 * itself.
 */
using UnityEngine;

namespace RG.Lanterix.Menu
{
    public abstract class BasePauseMenu : MonoBehaviour
    {
        private static BasePauseMenu _instance;

        public EGameState currentGameState;

        public static BasePauseMenu Instance
        {
            get
            {
                return _instance;
            }
        }

        public abstract void TogglePauseGame();

        public abstract void SetPause(bool paused);

        protected void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Debug.LogError("Other pause menu on scene");
                // Destroy(this) removes only this component; its GameObject stays in the scene.
                Destroy(this);
            }
        }

        public enum EGameState
        {
            Menu = 0,
            GamePlay = 1
        }
    }
}
