/*
 * Places builder-mode ally units of types A, B and C at three default points read from the builder
 * screen controller, and returns them to their pools. Init must run before Spawn so the positions
 * and rotation are set. AddListeners then ties releases to the builder manager: boarding an ally
 * returns just that unit, and cancelling returns every current spawn. Every release goes through
 * ReleaseBuilderUnit, which maps a unit's own type to the pool type it came from.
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

public class BuilderAlliesSpawnManager : SpawnManager
{
    /// <summary>
    /// Default spawn points for types A, B and C, copied in Init; before that they hold
    /// Vector3.zero.
    /// </summary>
    private Vector3 _spawnADefaultPos;
    private Vector3 _spawnBDefaultPos;
    private Vector3 _spawnCDefaultPos;

    public BuilderAlliesSpawnManager()
    {
    }

    public override void Init()
    {
        _spawnADefaultPos = BuilderScreenController.ScreenController.InitialASpawnPosition;
        _spawnBDefaultPos = BuilderScreenController.ScreenController.InitialBSpawnPosition;
        _spawnCDefaultPos = BuilderScreenController.ScreenController.InitialCSpawnPosition;
        _spawnDefaultRot = Quaternion.identity;

    }

    public override void AddListeners()
    {
        GameBuilderManager.Instance.OnBoardBuilderAlly += OnBoardBuilderAllyHandler;
        GameBuilderManager.Instance.OnCancelBuilderAlly += OnCancelBuilderAllyHandler;
    }

    public override void RemoveListeners()
    {
        GameBuilderManager.Instance.OnBoardBuilderAlly -= OnBoardBuilderAllyHandler;
        GameBuilderManager.Instance.OnCancelBuilderAlly -= OnCancelBuilderAllyHandler;
    }

    /// <summary>
    /// Spawn.
    /// </summary>
    /// <param name="arquetype">Arquetype.</param>
    public void Spawn(PoolObjType arquetype)
    {
        // Each ally type uses its own default point; any other pool type falls through all three
        // branches and spawns nothing.
        if (arquetype == PoolObjType.BuilderAllyA)
            Spawn(arquetype, _spawnADefaultPos, _spawnDefaultRot);
        else if (arquetype == PoolObjType.BuilderAllyB)
            Spawn(arquetype, _spawnBDefaultPos, _spawnDefaultRot);
        else if (arquetype == PoolObjType.BuilderAllyC)
            Spawn(arquetype, _spawnCDefaultPos, _spawnDefaultRot);

    }

    public override void ReleaseAll()
    {
        // Release All.
        for (int i = _currentSpawns.Count - 1; i >= 0; i--)
        {
            // Each entry is fetched as a BuilderAlly so that its Type chooses the pool; the loop
            // runs from the last index down to zero.
            ReleaseBuilderUnit(_currentSpawns[i].GetComponent<BuilderAlly>());
        }

        // The list is emptied after the loop, so it always ends empty whatever the releases did to
        // it.
        _currentSpawns.Clear();
    }

    /// <summary>
    /// Raises the board builder ally handler event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnBoardBuilderAllyHandler(BuilderUnits sender, System.EventArgs e)
    {
        // Only the unit that raised the event is returned; every other spawn stays in place.
        ReleaseBuilderUnit(sender);
    }

    private void OnCancelBuilderAllyHandler()
    {
        ReleaseAll();
    }


    /// <summary>
    /// Releases the builder unit.
    /// </summary>
    /// <param name="u">Builder Unit Type.</param>
    private void ReleaseBuilderUnit(BuilderUnits u)
    {
        // A unit type other than the three ally types matches no case, so that unit is left in
        // place and not released.
        switch (u.Type)
        {
            case BuilderUnits.UnitType.BuilderAllyA:
                Release(PoolObjType.BuilderAllyA, u.transform);
                break;
            case BuilderUnits.UnitType.BuilderAllyB:
                Release(PoolObjType.BuilderAllyB, u.transform);
                break;
            case BuilderUnits.UnitType.BuilderAllyC:
                Release(PoolObjType.BuilderAllyC, u.transform);
                break;
        }
    }
}
