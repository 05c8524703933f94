/*
 * Spawns pooled villagers in builder mode at a list of positions and keeps a second list of their
 * BuilderVillager components beside the base spawn list. The Spawn and Release overrides keep that
 * list in step: each spawn adds the new object's component and each release removes it. ReleaseAll
 * goes through the Release override, so the component list is emptied as well. No events are wired
 * here, so villagers are only released when a caller asks.
 */
using System.Collections.Generic;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using UnityEngine;

public class BuilderVillagersSpawnManager : SpawnManager
{
	protected List<BuilderVillager> _currentBuilderVillagersSpawns = new List<BuilderVillager>();



	public BuilderVillagersSpawnManager()
	{
	}

	public override void Init()
	{
		base.Init();

		_spawnDefaultRot = Quaternion.identity;

	}

	public void SpawnAll(List<Vector3> spawnPositions)
	{
		// One villager is spawned per position, in list order; an empty list spawns nothing.
		foreach (Vector3 pos in spawnPositions)
			Spawn(PoolObjType.Villager, pos, _spawnDefaultRot);
	}

	public override void AddListeners()
	{
	}

	public override void RemoveListeners()
	{
	}

	/// <summary>
	/// Release All.
	/// </summary>
	public override void ReleaseAll()
	{
		for (int i = _currentSpawns.Count - 1; i >= 0; i--)
		{
			Release(PoolObjType.Villager, _currentSpawns[i].transform);
		}

		_currentSpawns.Clear();
	}

    public List<BuilderVillager> GetCurrentBuilderVillagersSpawns()
    {
        // Returns the list object itself, not a copy, so callers see later spawns and releases,
        // and any change they make also affects this manager.
        return _currentBuilderVillagersSpawns;
    }

    protected override PoolObj Spawn(PoolObjType type, Vector3 spawnPos, Quaternion spawnRot)
    {
        PoolObj obj = base.Spawn(type, spawnPos, spawnRot);

        //Guardamos la instancia de builderVillager para poder desactivarla cuando la movamos
        _currentBuilderVillagersSpawns.Add(obj.Obj.GetComponent<BuilderVillager>());

        return obj;
    }

    protected override void Release(PoolObjType type, Transform p)
    {
        base.Release(type, p);

        //Eliminamos la instancia de builderVillager para que no nos interfiera con los builderVillagersMokeup
        BuilderVillager builderVillager = p.GetComponent<BuilderVillager>();
        // If the object has no BuilderVillager, Remove finds nothing to take out and the list is
        // unchanged.
        _currentBuilderVillagersSpawns.Remove(builderVillager);
    }
}
