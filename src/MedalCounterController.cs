/*
 * Shows one medal's menu icon together with how many are earned and how many exist, filled once at
 * Start; 3 of 10 shows "3" and "/10".
 */
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MedalCounterController : MonoBehaviour
{
    #region Editable Fields
    [SerializeField]
    private Medal _medal;
    #endregion

    #region Hidden Fields
    [SerializeField]
    private TextMeshProUGUI _currentAmount;
    [SerializeField]
    private TextMeshProUGUI _maxAmount;
    [SerializeField]
    private Image _medalImage;
    #endregion

    #region Methods Unity
    /// <summary>
    /// Sets the medal images and count.
    /// </summary>
    private void Start()
    {
        _medalImage.sprite = _medal.MenuIconNormal;
        _currentAmount.text = MissionManager.Instance.GetNumberOfMedal(_medal).ToString();
        // Counts are read only once, so medals earned while this panel exists are not reflected.
        _maxAmount.text = "/" + MissionManager.Instance.GetTotalMedalCount(_medal);
    }
    #endregion
}
