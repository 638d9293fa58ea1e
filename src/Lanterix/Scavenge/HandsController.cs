/*
 * Tracks how many of an actor's hand slots are filled by held items and drives the HandUI slots
 * that display them. Init takes the usable slot count from the actor's HandsCount, turns off the
 * slots beyond it and clears all of them. SetHands then fills slots from lastPos onward, one slot
 * for each unit of item weight, and ClearHands resets the fill position.
 */
namespace RG.Lanterix.Scavenge
{
  using UnityEngine;
  using UnityEngine.UI;
  public class HandsController : MonoBehaviour
  {
    /// <summary>
    /// Usable slots minus filled ones; for example, 4 hands with 3 filled gives 1.
    /// </summary>
    public int AvailableHands { get { return _str - lastPos; } }
    public bool AreHandsFull { get { return AvailableHands == 0; } }
    public HandUI HandPrefab;

    [SerializeField]
    private HandUI[] _hands;
    [SerializeField]
    private Sprite _hand;
    [SerializeField]
    private Color32 _secondIconColor = new Color32(255, 255, 255, 120);
    int _str;
    int lastPos = 0;

    private void Awake()
    {
      // All slots start hidden, and Show brings back only the first _str of them.
      Hide();
    }

    public void Show()
    {
      gameObject.SetActive(true);
      for (int i = 0; i < _str; i++)
      {
        _hands[i].Show(i);
      }
    }

    public void Hide()
    {
      for (int i = 0; i < _hands.Length; i++)
      {
        _hands[i].Hide();
      }
    }

    public bool IsHoldingSomething()
    {
      return lastPos > 0;
    }

    public void SetHands(ScavangeItemData itemData)
    {
      int weight = itemData.Weight;

      // An item is placed only if all of its weight fits within the slot array; otherwise nothing
      // changes and no slot is touched.
      if (lastPos + weight <= _hands.Length)
      {
        for (int i = 0; i < weight; i++)
        {
          var color = Color.white;

          // The first slot of an item is drawn in white and its extra slots in _secondIconColor; a
          // weight-3 item shows one white slot and two faded ones.
          if (i > 0)
          {
            color = _secondIconColor;
          }

          _hands[lastPos].SetHands(itemData, i, color);
          lastPos++;
        }
      }
    }

    public void NotEnoughHands()
    {
      for (int i = 0; i < _str; i++)
      {
        _hands[i].NotEnoughHands();
      }
    }

    public void NoItemAvailable()
    {
      for (int i = 0; i < _str; i++)
      {
        _hands[i].NoItemAvailable();
      }
    }

    public void ClearHands()
    {
      // Resetting lastPos makes the next item fill from slot 0, and every slot, including the
      // deactivated ones, gets the hand sprite.
      lastPos = 0;
      foreach (var item in _hands)
      {
        item.ClearHands(_hand);
      }
    }

    public void AbouToClearHands()
    {
      foreach (var item in _hands)
      {
        item.AboutToClearHands(_hand);
      }
    }

    internal void Init(ScavengeManager scavenge, ActorBrain character)
    {
      _str = character.HandsCount;
      // The actor's hand sprite replaces the one set in the inspector.
      _hand = character.handSprite;
      for (int i = 0; i < _str; i++)
      {
        _hands[i].Init(scavenge.GetPerWeightDelay(), scavenge.GetPickUpDelay());
      }

      for (int i = _str; i < _hands.Length; i++)
      {
        _hands[i].gameObject.SetActive(false);
      }

      // Clearing at the end sets lastPos to 0 and shows the actor's hand sprite in all slots.
      ClearHands();
    }

  }
}
