/*
 * Relays animation frame events from this child object to the Hero component on its parent.
 */
using UnityEngine;

public class HeroAnimationHelper : MonoBehaviour
{
    Hero _heroComponent;

    void Start()
    {
        // Both callbacks use the Hero cached here, so the parent must have one.
        _heroComponent = transform.parent.GetComponent<Hero>();
    }

    public void OnMakeDamageFrameCallback()
    {
        _heroComponent.OnMakeDamageFrameCallback();
    }

    public void OnEndAttackAnimationFrameCallback()
    {
        _heroComponent.OnFinishAttackAnimationFrameCallback();
    }
}
