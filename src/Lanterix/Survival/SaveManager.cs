/*
 * Writes save data through StorageDataManager at points set by the end-of-day listener list.
 * OnEnable caches the storage singleton and registers two end-of-day callbacks, which OnDestroy
 * removes by the same names. ChangeSaveGameState saves the game data and then the global data, and
 * SetGameContinueVariable saves only the global data when the game is ending. Each save method
 * returns only after one of its callbacks has set a local flag.
 */
using RG.Core;
using RG.Core.SaveSystem;

using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;

using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Survival
{
    public class SaveManager : MonoBehaviour
    {
        [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        private SaveEvent _globalData;

        [SerializeField]
        private EndOfDayListenerList ListenerList = null;

        [SerializeField]
        private EndGameData _endGameData = null;

        [SerializeField]
        private GlobalBoolVariable _isGameContinue = null;

        private StorageDataManager _instance;

        void Start()
        {

            _saveEvent.FinishLoad();
        }

        private void OnEnable()
        {
            // _instance must be set here before any save method runs, since all of them call
            // through it.
            _instance = StorageDataManager.TheInstance;
            ListenerList.RegisterOnEndOfDay(ChangeSaveGameState, "PrepareSystem", 1000, this);
            ListenerList.RegisterOnEndOfDay(SetGameContinueVariable, "Goals", 6, this);
        }

        void OnDestroy()
        {
            ListenerList.UnregisterOnEndOfDay(ChangeSaveGameState, "PrepareSystem");
            ListenerList.UnregisterOnEndOfDay(SetGameContinueVariable, "Goals");
        }

        private void SetGameContinueVariable()
        {
            // The continue flag is the inverse of ShouldEndGame; when the game is ending, only the
            // global data is saved, not the game save.
            _isGameContinue.Value = !_endGameData.RuntimeData.ShouldEndGame;
            if (!_isGameContinue.Value)
            {
                bool isOperationFinished = false;
                _instance.Save(_globalData.DataTag, delegate
                {
                    isOperationFinished = true;
                }, delegate
                {
                    isOperationFinished = true;
                    Debug.LogError("Global data failed!!!");
                }, true);
                // Blocks the method until the save operation is finished
                while(!isOperationFinished)
                {

                }
            }
        }

        public void SaveGlobalGameData()
        {
            bool isOperationFinished = false;
            _instance.Save(_globalData.DataTag, delegate
            {
                isOperationFinished = true;
            }, delegate
            {
                isOperationFinished = true;
                Debug.LogError("Global game data save failed!!!");
            }, true);
            // Blocks the method until the save operation is finished
            while (!isOperationFinished)
            {

            }
        }

        public void ChangeSaveGameState()
        {
            bool isOperationFinished = false;
            // The global save starts from the game save's success callback, so it runs only after
            // that save succeeds; if the game save fails, the global save is never attempted. The
            // flag is set when the global save ends either way, or when the game save fails.
            _instance.Save(_saveEvent.DataTag, delegate
            {
                _instance.Save(_globalData.DataTag, delegate
                {
                    isOperationFinished = true;
                }, delegate
                {
                    isOperationFinished = true;
                    Debug.LogError("Global data failed!!!");
                }, true);
            }, delegate
            {
                isOperationFinished = true;
                Debug.LogError("Save game failed!!!");
            }, true);
            // Blocks the method until the save operation is finished
            while (!isOperationFinished)
            {

            }
        }
    }

}
