/*
 * Puts a VisualsTooltipContent term into the label and re-runs localization on it; other content
 * types and a missing label are ignored.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
	public class VisualsTooltipContentHandler : TooltipContentHandler
	{
		[SerializeField]
		private TextMeshProUGUI _text;

		public override void HandleContent(TooltipContent content)
		{
			if (content is VisualsTooltipContent)
			{
				HandleVisitorTooltipContent((VisualsTooltipContent)content);
			}
		}

		private void HandleVisitorTooltipContent(VisualsTooltipContent content)
		{
			if (_text != null)
			{
				if (content.TooltipTerm == null)
				{
					_text.text = string.Empty;
				}
				else
				{
					_text.text = content.TooltipTerm.Term;
					// Requires a Localize component on the label's object.
					_text.gameObject.GetComponent<Localize>().OnLocalize();
				}
			}
		}
	}
}
