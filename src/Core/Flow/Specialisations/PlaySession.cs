/*
 * Abstract persistent session for one play-through, of the kind GameSession spawns. On start it
 * registers the "PlayTimer" timer, subclasses decide what StartSession does, and ending it also
 * ends the current scene session held in its data.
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

    public abstract class PlaySession : RGMonoBehaviour, ISession, IDataOwner<PlaySessionData>
    {
        protected override void CustomAwake()
        {
            base.CustomAwake();

            //this object will persist across scenes
            Persist = true;
        }        

        protected override void CustomStart()
        {
            base.CustomStart();

            // Registered when the object starts, not in StartSession; a second PlaySession start
            // would fail to add the timer and would log an error.
            TimeManager.TheInstance.AddTimer("PlayTimer");
        }

        public abstract void StartSession();
        
        public virtual void EndSession()
        {
            if (Data.CurrentSceneSession != null)
            {
                Data.CurrentSceneSession.EndSession();
            }
        }

        public void ResetData()
        {
            Data.ResetData();
        }

        public abstract PlaySessionData Data
        {
            protected get;
            set;
        }

        #region Properties
        public DualDictionary Values
        {
            get { return Data.Values; }
        }
        #endregion
    }
}
