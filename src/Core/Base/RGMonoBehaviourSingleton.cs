namespace RG.Core.Base
{
    /// <summary>
    /// Behaviour with one reachable instance: TheInstance is set in Awake, so the latest awoken
    /// instance is the one returned.
    /// </summary>
    public class RGMonoBehaviourSingleton<T> : RGMonoBehaviour where T : RGMonoBehaviourSingleton<T>
    {
        #region MonoBehaviourCallbacks
        protected override void CustomAwake()
        {
            base.CustomAwake();

            TheInstance = (T)this;
        }
        #endregion

        #region Properties
        public static T TheInstance
        {
            get;
            private set;
        }
        #endregion
    }
}
