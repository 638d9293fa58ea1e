/*
 * Persistent singleton at the top of the session chain. On start it registers the "GameTimer"
 * timer with TimeManager and calls StartSession, and on application quit it calls EndSession. It
 * spawns the current PlaySession from a template as its child, stores it in GameSessionData, and
 * starts or ends it on request; EndGame closes any open play session before ending its own.
 * StartSession and EndSession are empty virtual hooks for subclasses.
 */
using UnityEngine;
using RG.Core.Base;
using RG.Core.Data;
using RG.Core.Data.Abstractions;
using RG.Core.Data.DataTypes;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public class GameSession : RGMonoBehaviourSingleton<GameSession>, ISession, IDataOwner<GameSessionData>
    {
        # region MonoBehaviourCallbacks
        protected override void CustomAwake()
        {
            base.CustomAwake();

            //this object will persist across scenes
            Persist = true;
        }

        protected override void CustomStart()
        {
            base.CustomStart();

            // Added before StartSession, so a subclass's StartSession can already read this timer;
            // adding it a second time fails and logs an error in TimeManager.
            TimeManager.TheInstance.AddTimer("GameTimer");

            StartSession();
        }

        private void OnApplicationQuit()
        {
            EndSession();
        }
        # endregion

        public virtual void StartSession()
        {

        }

        public virtual void EndSession()
        {

        }

        public virtual void EndGame()
        {
            if (Data.CurrentPlaySession != null)
            {
                //play session is not ended externally
                EndPlaySession();
            }

            EndSession();
        }

        public bool SpawnPlaySession(GameObject sessionTemplate)
        {
            // The copy becomes a child of this object and is destroyed with it. If the template
            // has no PlaySession component, CurrentPlaySession is set to null.
            GameObject obj = Instantiate(sessionTemplate, transform);
            
            bool result = obj != null;
            
            if(result)
            {
                Data.CurrentPlaySession = obj.GetComponent<PlaySession>();
            }

            return result;
        }

        /// <summary>
        /// Starts play session.
        /// </summary>
        public bool StartPlaySession()
        {
            // Both this method and EndPlaySession log an error and return false when no play
            // session has been spawned.
            if (Data.CurrentPlaySession == null)
            {
                DebugManager.LogError("Play session to start not found.", this);
                return false;
            }

            Data.CurrentPlaySession.StartSession();
            return true;
        }

        /// <summary>
        /// Ends play session.
        /// </summary>
        public bool EndPlaySession()
        {
            if (Data.CurrentPlaySession == null)
            {
                DebugManager.LogError("Play session to end not found.", this);
                return false;
            }

            Data.CurrentPlaySession.EndSession();
            return true;
        }

        public void ResetData()
        {
            Data.ResetData();
        }

        #region Properties
        /// <summary>
        /// Auto-property with no default value, so it must be set before any method that reads Data
        /// is called.
        /// </summary>
        public virtual GameSessionData Data
        {
            protected get;
            set;
        }

        public DualDictionary Values
        {
            get { return Data.Values; }
        }
        #endregion
    }
}
