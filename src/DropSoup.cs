/*
 * Drops soup items from a machine when a player bumps into it, up to a set number between resets.
 * Start finds the machine's own inner spawn point and registers the machine with ShipGenerator.
 * Each player collision may spawn one soup spawn point, and ResetDroppedSoups destroys what was
 * spawned and restores the count.
 */
using RG.Lanterix.Scavenge;
using System.Collections.Generic;
using UnityEngine;

public class DropSoup : MonoBehaviour
{
    [SerializeField] ItemSpawnPoint _itemSpawnPoint; 
    [SerializeField] ScavangeItemData _soup;
    [SerializeField] int _maxSoupsToDrop;
    [Tooltip("The offset for dropped soup regards to soup machine")]
    [SerializeField] Vector3 _offset = new Vector3(0.225f, 0.75f, 0);

    private int _soupDropped;
    private ItemSpawnPoint _insideSoup;

    private List<GameObject> _droppedSoups;

    private void Start()
    {
        _insideSoup = gameObject.GetComponentInChildren<ItemSpawnPoint>();
        _droppedSoups = new List<GameObject>();
        ShipGenerator.I.AddSoupMachine(this);
    }

    public void ResetDroppedSoups()
    {
        for (int i = 0; i < _droppedSoups.Count; i++)
        {
            Destroy(_droppedSoups[i].gameObject);
        }
        _droppedSoups.Clear();
        _soupDropped = 0;
    }

    void OnCollisionEnter(Collision other)
    {
        PlayerController PlayerController = other.gameObject.GetComponent<PlayerController>();
        if (PlayerController != null)
        {
            // No drop happens while the machine's inner spawn point still holds an item; with no
            // inner point, drops go ahead.
            if (_insideSoup != null)
            {
                if (_insideSoup.IsItemAvailable)
                {
                    return;
                }
            }
            if (_soupDropped < _maxSoupsToDrop)
            {
                ItemSpawnPoint spawnPoint = Instantiate(_itemSpawnPoint, transform.position + _offset, transform.rotation);
                spawnPoint.AssignItem(_soup, new Vector3(0, 0, 90));
                _soupDropped += 1;

                // The spawn point's parent is tracked, so ResetDroppedSoups destroys that parent
                // object rather than only the point.
                _droppedSoups.Add(spawnPoint.transform.parent.gameObject);
            }
        }
    }
}
