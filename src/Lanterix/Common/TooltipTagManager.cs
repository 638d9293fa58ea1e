/*
 * Scene-wide single point of access to the tooltip tag data asset. CustomAwake keeps the first
 * instance, removes duplicate components and resets the tags; Instance falls back to a scene
 * search when it is read before any instance has awoken, logging an error if none exists. Enabling
 * and disabling the component call a pair of dev-tool registration methods.
 */
using RG.Core;
using RG.Core.Base;
using RG.Core.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    [System.Serializable]
    public class TooltipTagManager : RGMonoBehaviour
    {
        #region Fields

        [SerializeField]
        private TooltipTagData _tagData;
        private static TooltipTagManager _instance;

        #endregion

        #region Properties

        public List<SaveEvent> SaveEventList = new List<SaveEvent>();

        public static TooltipTagManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Lazy lookup covers callers whose code runs before this component's awake.
                    FindInstanceInScene();
                }

                return _instance;
            }
        }

        #endregion

        #region Lifecycle Methods

        private static void FindInstanceInScene()
        {
            _instance = FindObjectOfType<TooltipTagManager>();
            if (_instance == null)
            {
                Debug.LogError("No TooltipTagManager in scene!");
            }
        }

        protected override void CustomAwake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                Debug.LogFormat("Duplicate instance of TooltipTagManager detected! Removing {0}", name);
                // Destroy(this) removes only this component, not its GameObject, and takes effect
                // later in the frame, so execution continues to the reset below.
                Destroy(this);
            }

            // The tags are reset whenever any instance awakes; _tagData must be assigned, or this
            // throws.
            _tagData.ResetTags();
        }

        public void OnEnable()
        {
            RegisterDevToolsCommands();
        }

        public void OnDisable()
        {
            UnregisterDevToolsCommands();
        }

        #endregion

        #region Public Methods

        public TooltipTagData TagData
        {
            get { return _tagData; }
        }

        #endregion

        #region Private Methods
        private void RegisterDevToolsCommands()
        {
            
        }
        private void UnregisterDevToolsCommands()
        {
            
        }
        #endregion
    }
}
