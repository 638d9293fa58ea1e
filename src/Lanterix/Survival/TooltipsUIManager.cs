/*
 * Gathers the TooltipContentHandler components on its direct children in Awake and links each one
 * back to itself. After that it works as a switch, where enabling one handler makes Activate
 * deactivate every other registered handler's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    public class TooltipsUIManager : MonoBehaviour
    {
        protected List<TooltipContentHandler> _handlers = new List<TooltipContentHandler>();
        
        //----------------------------------------------

        private void Awake()
        {
            // Only direct children are scanned, and handlers elsewhere can be added through
            // Register, which does not call SetManager.
            for(int i = 0; i < transform.childCount; i++)
            {
                TooltipContentHandler tch = transform.GetChild(i).gameObject.GetComponent<TooltipContentHandler>();
                if(tch != null)
                {
                    _handlers.Add(tch);
                    tch.SetManager(this);
                }
            }
        }

        public void Register(TooltipContentHandler handler)
        {
            _handlers.Add(handler);
        }

        public void Activate(TooltipContentHandler handler)
        {
            for(int i = 0; i < _handlers.Count; i++)
            {
                // The enabled handler itself stays active, and each other handler's GameObject is
                // switched off.
                if(!_handlers[i].Equals(handler))
                {
                    _handlers[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
