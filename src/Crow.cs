using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers;
using ClashOfClickers.Managers;
using static ClashOfClickers.UI.BuilderScreenController;

/// <summary>
/// A crow that flies along one randomly chosen path, only while the builder screen is idle.
/// </summary>
public class Crow : BuilderUnits
{
    /// <summary>
    /// Crow's state.
    /// </summary>
    public enum CrowState
    {
        Active,
        Inactive
    }

    private CrowState _state;

    private Animator _selfAnimator;

    /// <summary>
    /// Initialized the specific parameters of the unit when is enabled.
    /// </summary>
    protected override void OnEnableInit()
    {
        base.OnEnableInit();
        // The state is decided once when the crow is enabled. A crow enabled outside Idle stays
        // inactive until it is enabled again.
        if (Singleton<GameBuilderManager>.Instance.State == GameBuilderManager.GameBuilderState.Playing)
        {
            _state = CrowState.Active;

            // Random.Range with ints excludes the upper bound, so any path can be chosen. The path
            // array must not be empty.
            _path = ScreenController.PathsCrow[UnityEngine.Random.Range(0, ScreenController.PathsCrow.Length)];
            _pathProgress = 0;
            _unitSpeed = EconomyManager.GlobalParameters.CrowSpeed;

            Singleton<AudioManager>.Instance.PlayAudio(Sounds.CrowAppear, false, 1f, 0f);
            CheckOrientation();
        }
        else
        {
            _state = CrowState.Inactive;
        }
    }

    /// <summary>
    /// Called each frame to update the IA.
    /// </summary>
    protected override void UpdateIA()
    {
        if (Singleton<GameBuilderManager>.Instance.State == GameBuilderManager.GameBuilderState.Playing)
        {

            // If the crow is not active, it is kept inactive and does not move.
            if (_state == CrowState.Active)
            {
                // Once the path is finished, Stop is called. It makes the crow inactive, so the
                // end notification is sent only once.
                if (!HasEndedPath())
                {
                    MovePath();
                }
                else
                {
                    Stop();
                }
            }
            else
            {
                _state = CrowState.Inactive;
            }
        }
    }

    /// <summary>
    /// Deactivates the crow and notifies the end of its flight
    /// </summary>
    private void Stop()
    {
        _state = CrowState.Inactive;
        Singleton<GameBuilderManager>.Instance.NotifyOnCrowEnd(this);
    }

    /// <summary>
    /// Check the flip rot of the crow
    /// </summary>
    private void CheckOrientation()
    {
        // The crow's facing depends on which side of x = 0 its path starts. A path starting on the
        // left side flips the crow 180° around Y.
        if (_path.GetPoint(0).x > 0)
        {
            this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            this.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }
}
