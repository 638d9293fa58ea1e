/*
 * Abstract session for a single scene. Subclasses define how it starts and ends and where its
 * SceneSessionData comes from, while reset and Values are read from that data. PlaySession ends
 * the current scene session when it ends itself.
 */
using RG.Core.Base;
using RG.Core.Data;
using RG.Core.Data.Abstractions;
using RG.Core.Data.DataTypes;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{
    public abstract class SceneSession : RGMonoBehaviour, ISession, IDataOwner<SceneSessionData>
    {
        public abstract void StartSession();

        public abstract void EndSession();

        public void ResetData()
        {
            Data.ResetData();
        }

        #region Properties
        public abstract SceneSessionData Data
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
