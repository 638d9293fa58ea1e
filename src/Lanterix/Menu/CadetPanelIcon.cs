/*
 * Fills a cadet detail panel from a CadetPanelCharacter asset and makes the shown cadet captain.
 * With cycling on, enabling the panel jumps to the listed cadet who is already captain. Cycle then
 * steps through the list with wraparound. Every Cycle goes through Clicked, which refreshes
 * posture, description and stat icons and then calls SetCaptain.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using RG.Lanterix.Survival;
using RG.Lanterix.Common;

namespace RG.Lanterix.Menu {
	public class CadetPanelIcon : MonoBehaviour {
		[TextArea]
		public string descriptionTemplate;
		public LocalizedString personalGoalText;
		public Image posture;
		public Image faceBlack;
		public Image faceColor;
		public TextMeshProUGUI description;
		public CadetPanelCharacter cadet;
		public bool useToCycle;
		public CadetPanelCharacter[] cadetList;
		public Image[] stats;
		public TextMeshProUGUI[] statsLabels;
		/// <summary>
		/// Starts at -1, so when no listed cadet is captain, Cycle(0) wraps it to the last entry.
		/// </summary>
		private int currentCadet = -1;
		
		private void OnEnable() {
			if(useToCycle) {
				for(int i = 0; i < cadetList.Length; i++) {
					if(cadetList[i].character.RuntimeData.IsCaptain) {
						currentCadet = i;
						break;
					}
				}
				Cycle(0);
			}
			// Faces are set after cycling so they match the cadet that Cycle picked.
			if(faceBlack != null)
				faceBlack.sprite = cadet.faceBlack;
			if(faceColor != null)
				faceColor.sprite = cadet.faceColor;
		}

		public void Cycle(int dir) {
			currentCadet += dir;
			if(currentCadet >= cadetList.Length)
				currentCadet = 0;
			if(currentCadet < 0)
				currentCadet = cadetList.Length - 1;
			cadet = cadetList[currentCadet];
			Clicked();
		}

		public void Clicked() {
			if(posture != null)
				posture.sprite = cadet.posture;
			if(description != null)
				description.text = string.Format(descriptionTemplate, cadet.character.StaticData.FullName, cadet.bio, personalGoalText, cadet.personalGoal);
			if(stats.Length > 0) {
				var attributes = cadet.character.StaticData.GetMutableAttributes();
				int i = 0;
				foreach(var attribute in attributes) {
					// Attributes beyond the number of stat images are skipped. statsLabels is
					// indexed in step with stats, so it needs at least as many entries.
					if(stats.Length > i) {
						stats[i].sprite = attribute.Attribute.GetAttributeLevel(attribute.Value).Icon;
                        statsLabels[i].text = attribute.Attribute.Name;
						i++;
					}
				}
			}
			SetCaptain();
		}

		public void SetCaptain() {
			foreach (var ch in cadet.allCharacters.AllCharacters) {
				ch.RuntimeData.IsCaptain = false;
			}
			var character = cadet.character;
			character.RuntimeData.IsCaptain = true;
			cadet.previousCaptain.Value = cadet.allCharacters.GetCharacterSet.GetCharacterId(character);
			
			if(Singleton<HandCursor>.Instance != null) {
				Singleton<HandCursor>.Instance.RefreshCaptainCursor();
			}
		}
	}
}
