/*
 * Shows a chosen number of builder villagers from a fixed list of spawns and hides the rest. It
 * keeps a queue of indices not yet shown, so later calls to ActivateNewVillager can show more, one
 * per call. Init must run first, because it stores the list and builds that queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuilderVillagersManager : MonoBehaviour
{
    private List<BuilderVillager> _currentBuilderVillagerSpawns;
    private List<int> _notActivatedYetList;

    public void Init(List<BuilderVillager> currentBuilderVillagerSpawns, int activeVillagers  )
    {
        // Keeps the request within the list: 8 requested with 5 spawns gives 5, and -2 gives 0.
        activeVillagers = Mathf.Clamp(activeVillagers, 0, currentBuilderVillagerSpawns.Count);
        _currentBuilderVillagerSpawns = currentBuilderVillagerSpawns;

        InitActivateVillagers(activeVillagers);
    }

    public void InitActivateVillagers(int activeVillagers)
    {
        _notActivatedYetList = new List<int>();

        for (int i = 0; i < _currentBuilderVillagerSpawns.Count; i++)
        {
            _notActivatedYetList.Add(i);
        }
        for (int i = 0; i < activeVillagers; i++)
        {
             ActivateNewVillager();
        }
        for (int i = 0; i < _notActivatedYetList.Count; i++)
        {
            _currentBuilderVillagerSpawns[_notActivatedYetList[i]].gameObject.SetActive(false);
        }
    }

    public void ActivateNewVillager()
    {
        if (_notActivatedYetList.Count > 0)
        {
            int randomIndex = 0;
            // The first pending index is always taken, so villagers appear in spawn-list order.
            int activateIndex = _notActivatedYetList[randomIndex];
            _notActivatedYetList.RemoveAt(randomIndex);
            _currentBuilderVillagerSpawns[activateIndex].gameObject.SetActive(true);
        }

    }
}
