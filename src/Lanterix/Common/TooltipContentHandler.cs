/*
 * Base for components that render tooltip content. Once a manager is set, enabling a handler asks
 * that manager to deactivate the other handlers it knows.
 */
using UnityEngine;
using RG.Lanterix.Survival;
using I2.Loc;

namespace RG.Lanterix.Common
{
	public abstract class TooltipContentHandler : MonoBehaviour
	{
		private TooltipsUIManager _manager;

		public abstract void HandleContent(TooltipContent content);

		public void SetManager(TooltipsUIManager manager)
		{
			_manager = manager;
		}

		private void OnEnable()
		{
			if(_manager != null)
			{
				_manager.Activate(this);
			}
		}
	}
}
