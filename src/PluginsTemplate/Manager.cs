/*
 * Provides a manager base, derived from Singleton<T> for MonoBehaviour types, whose Awake runs
 * Init unless _delayInit is set in the Inspector; in that case another caller must run Init.
 * Overrides of Init call base.Init, which sets the state that IsInitialized and CurrentState
 * report.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;


namespace PluginsTemplate
{
  public class AlleTroDebugController
  {
    static bool _isInit = false;

    public AlleTroDebugController()
    {
    }

    public static void Init()
    {
    }
  }

  public abstract class Manager<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
  {

    [SerializeField]
    bool _delayInit;
    State _currentStateManager = State.NOT_INITIALIZED;

    public enum State
    {
      NOT_INITIALIZED,
      INITIALIZED
    }

    protected Manager()
    {}

    public State CurrentState {
      get { return _currentStateManager; }
    }

    public bool IsInitialized()
    {
      return (_currentStateManager == State.INITIALIZED);
    }

    protected virtual void Awake()
    {
      base.Awake();

      // With _delayInit true, IsInitialized stays false until Init is called explicitly.
      if (!_delayInit)
        Init();
    }

    protected virtual void Start()
    {}

    public virtual void Init()
    {
      AlleTroDebugController.Init();

      _currentStateManager = State.INITIALIZED;
    }
  }
}
