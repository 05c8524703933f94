/*
 * Spawns builder-mode crow rewards from the BuilderCrow pool at positions the caller gives, and
 * returns them all once the builder manager reports that the crow has ended. The automatic release
 * only happens after AddListeners is called; ReleaseAll can also be called directly.
 */
using TaldeNor.DesignPatterns;
using UnityEngine;
using TaldeNor.UI;
using ClashOfClickers.Documents;
using ClashOfClickers.UI;
using ClashOfClickers.Event;
using UnityEngine.EventSystems;
using ClashOfClickers.Pooling;
using UnityEngine.SceneManagement;
using ClashOfClickers.Managers;

public class BuilderCrowRewardSpawnManager : SpawnManager
{
    public BuilderCrowRewardSpawnManager()
    {
    }

    public override void Init()
    {
        base.Init();

        _spawnDefaultRot = Quaternion.identity;

    }

    public void Spawn(Vector3 spawnPosition)
    {
        Spawn(PoolObjType.BuilderCrow, spawnPosition, _spawnDefaultRot);
    }

    public override void AddListeners()
    {
        GameBuilderManager.Instance.OnCrowEnd += OnCrowEndHandler;
    }

    public override void RemoveListeners()
    {
        GameBuilderManager.Instance.OnCrowEnd -= OnCrowEndHandler;
    }

    public override void ReleaseAll()
    {
        // Release All.
        for (int i = _currentSpawns.Count - 1; i >= 0; i--)
        {
            // Every current spawn goes back to the crow pool, because this manager only ever
            // spawns that one type.
            Release(PoolObjType.BuilderCrow, _currentSpawns[i]);
        }
        _currentSpawns.Clear();
    }


    private void OnCrowEndHandler(Crow sender, System.EventArgs e)
    {
        ReleaseAll();
    }
}
