using System.Collections;
using UnityEngine;
using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;

/// <summary>
/// The effect shown where a builder unit boards the ship; it goes back to its pool once it has
/// played for its duration.
/// </summary>
public class BuilderFX : MonoBehaviour
{
    [SerializeField]
    private float _duration = 1f;

    private FXBuilderSpawnManager _fxBuilderSpawnManager;

    public void Init(FXBuilderSpawnManager fxBuilderSpawnManager)
    {
        _fxBuilderSpawnManager = fxBuilderSpawnManager;
        StopAllCoroutines();
        StartCoroutine(ReleaseAfterDuration());
    }

    private IEnumerator ReleaseAfterDuration()
    {
        yield return new WaitForSeconds(_duration);
        _fxBuilderSpawnManager.ReleaseFX(PoolObjType.BuilderFXBoard, transform);
    }
}
