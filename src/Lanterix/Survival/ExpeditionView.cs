/*
 * Drives the expedition window: OnShow picks the damaged or repaired panel from the runtime flags,
 * and the accept button steps the repaired panel through its pages. On the last page, accept marks
 * the expedition planned, prints the final summary, turns on the green lamp and the paper, and
 * hides the window 0.8 s later. Closing by button or by clicking away discards an incomplete plan
 * and resets the lamp to red, unless an expedition is ongoing. Every lamp change here switches all
 * three lamp objects so that one shows at a time.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Survival
{
    public class ExpeditionView : WindowView
    {
        
        [SerializeField]
        [Header("Data")]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        private ExpeditionData _expeditionData;
        [SerializeField]
        [Header("References")]
        [Tooltip("Reference to damaged expedition panel.")]
        private DamagedExpeditionPanelController _damagedPanel;
        [SerializeField]
        [Tooltip("Reference to repaired expedition panel.")]
        private RepairedExpeditionPanelController _repairedPanel;
        [SerializeField] private GameObject _redLightExpedition;
        [SerializeField] private GameObject _greenLightExpedition;
        [SerializeField] private GameObject _yellowLightExpedition;
        [SerializeField] private GameObject _expeditionPaper;

        public override void OnShow()
        {
            // The damaged panel appears only when the expedition is neither active nor repaired.
            // Every other combination, such as repaired but inactive, goes to the repaired panel,
            // which then chooses its own page.
            if (!_expeditionData.RuntimeData.IsActive && !_expeditionData.RuntimeData.IsRepaired)
            {
                _damagedPanel.Initialize();
                _damagedPanel.gameObject.SetActive(true);
                _repairedPanel.gameObject.SetActive(false);
            }
            else
            {
                _repairedPanel.Initialize();
                _damagedPanel.gameObject.SetActive(false);
                _repairedPanel.gameObject.SetActive(true);
            }
        }

        public void ResetView()
        {
            // An active expedition has its chosen destination, characters, equipment and summary
            // cleared; otherwise a pending reactivation is handed to the damaged panel.
            if (_expeditionData.RuntimeData.IsActive)
            {
                _repairedPanel.ResetPanel();
            }
            else if (_expeditionData.RuntimeData.ShouldReactivate)
            {
                _damagedPanel.RepairExpedition();
            }
            
            if (_expeditionData.RuntimeData.IsOngoing)
            {
                _yellowLightExpedition.SetActive(true);
                _greenLightExpedition.SetActive(false);
                _redLightExpedition.SetActive(false);
            }
            else
            {
                // Any state other than ongoing falls back to red and hides the paper, which also
                // undoes the green lamp set when planning finished.
                _redLightExpedition.SetActive(true);
                _greenLightExpedition.SetActive(false);
                _yellowLightExpedition.SetActive(false);
                
                _expeditionPaper.SetActive(false);
            }
        }

        public void OnAcceptButtonPressed()
        {
            if (!_expeditionData.RuntimeData.IsActive)
            {
                Hide(true);
                return;
            }

            // CanShowNextPanel is false only on the equipment page, so accept advances from
            // destination and character and completes the plan from equipment.
            if (_repairedPanel.CanShowNextPanel)
            {
                _repairedPanel.ShowNextPanel();
            }
            else
            {
                _expeditionData.RuntimeData.IsPlanned = true;
                _repairedPanel.PrintLastSummary();
                Invoke(nameof(CloseWindow), 0.8f);

                _greenLightExpedition.SetActive(true);
                _redLightExpedition.SetActive(false);
                _yellowLightExpedition.SetActive(false);
                
                _expeditionPaper.SetActive(true);
            }
        }

        public void CloseWindow()
        {
            Hide(true);
        }

        public void OnCloseWindowButtonPressed()
        {
            PrepareWindowClose();
            Hide(true);
        }

        private void PrepareWindowClose()
        {
            // A plan counts as incomplete when the character or destination is missing or it was
            // never marked planned. For example, a destination without a character is cleared here
            // and the lamp goes red, but nothing is touched while an expedition is ongoing.
            if (_expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter == null 
                || _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination == null 
                || !_expeditionData.RuntimeData.IsPlanned)
            {
                if (!_expeditionData.RuntimeData.IsOngoing)
                {
                    _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter = null;
                    _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination = null;
                
                    _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Clear();
                
                    _expeditionData.RuntimeData.IsPlanned = false;

                    _repairedPanel.ResetPanel();
                
                    _redLightExpedition.SetActive(true);
                    _greenLightExpedition.SetActive(false);
                    _yellowLightExpedition.SetActive(false);
                    
                    _expeditionPaper.SetActive(false);
                }
            }
        }

        protected override void OnClickAway()
        {
            PrepareWindowClose();
            Hide(true);
        }

        public void HideExpeditionPaper()
        {
            _expeditionPaper.SetActive(false);
        }
    }
}
