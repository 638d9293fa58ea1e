/*
 * End-of-scavenge screen. Start fills in the result: the soup count, icons for items marked
 * available, resource amounts, the captain icon and the other crew icons. It also picks which
 * button gets focus, based on whether the run was won. The button handlers take the scene set from
 * ShipGenerator and pass it to GameManager, which starts survival, restarts scavenge or loads the
 * menu.
 */
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Scavenge
{
    public class ScavengeSummaryScreen : MonoBehaviour
    {
        public Image[] itemIcons;
        public ScavangeItemData[] ScavangeItemDatas;
        public ScavangeItemData soupEntry;
        public PlayerResources playerResources;
        public TMPro.TextMeshProUGUI soupNumber;
        public List<SummaryScreenResourceIcon> resourceIcons;

        public CharacterSet availableCharacters;
        public CharacterList crew;

        public Image captainIcon;
        public Image[] crewIcons;

        public Selectable SurviveButton;
        public Selectable ReplayButton;
        public ScavengeManager scavengeManager;

        void Start()
        {
            //If we won we are in SpaceStation ->Back arrow. So survive button should be seleceted, else in ScavengeScreen ->replay button is selected
            if (scavengeManager.GameWon)
            {
                SurviveButton.gameObject.SetActive(true);
                SurviveButton.Select();
            }
            else
            {
                SurviveButton.gameObject.SetActive(false);
                ReplayButton.Select();
            }

            // A mismatch is only logged. If there are fewer icons than items, the loop below
            // throws when it indexes itemIcons.
            if (itemIcons.Length != ScavangeItemDatas.Length)
            {
                Debug.LogError("SummaryScreen items number missmatch icons number");
            }

            float soupCount = (soupEntry.survivalItemRef.BaseRuntimeData as ConsumableRuntimeData).Amount;
            soupNumber.text = soupCount.ToString();

            for (int i = 0; i < ScavangeItemDatas.Length; i++)
            {
                // Items not marked available keep whatever sprite their icon already has.
                if (ScavangeItemDatas[i].survivalItemRef.BaseRuntimeData.IsAvailable)
                {
                    itemIcons[i].sprite = ScavangeItemDatas[i].handSprite;
                }
            }

            // Icons pair by index with playerResources.RuntimeResources, which must have at least
            // as many entries as resourceIcons.
            for (int i = 0; i < resourceIcons.Count; i++)
            {
                var resource = playerResources.RuntimeResources[i];
                resourceIcons[i].icon.sprite = resource.Resource.Icon;
                resourceIcons[i].amount.text = resource.Amount.ToString();
            }

            // Only the first captain found is shown.
            foreach (var character in availableCharacters.AllCharacters)
            {
                if(character.RuntimeData.IsCaptain)
                {
                    captainIcon.sprite = character.StaticData.Icons.ButtonIcon;
                    break;
                }
            }

            // Non-captain crew fill the crew icons in list order. Extra crew are ignored, and
            // unfilled icons keep their current sprite.
            var crewIconCount = 0;
            foreach (var character in crew.CharactersInGame)
            {
                if(character.RuntimeData.IsCaptain)
                {
                    continue;
                }

                if(crewIconCount < crewIcons.Length)
                {
                    crewIcons[crewIconCount].sprite = character.StaticData.Icons.ButtonIcon;
                    crewIconCount++;
                }
            }
        }
        
        public void OnSurvive()
        {
            var spaceship = ShipGenerator.I.GetScavangeScenes();
            Singleton<GameManager>.Instance.StartSurvival(spaceship);
        }

        public void OnRestart()
        {
			var spaceship = ShipGenerator.I.GetScavangeScenes();
			Singleton<GameManager>.Instance.StartScavenge(spaceship);
		}

		public void OnMenu()
		{
            var spaceship = ShipGenerator.I.GetScavangeScenes();
            Singleton<GameManager>.Instance.LoadMenu(spaceship);
        }
    }

    [System.Serializable]
    public class SummaryScreenResourceIcon 
    {
        public Image icon;
        public TMPro.TextMeshProUGUI amount;
    }

}
