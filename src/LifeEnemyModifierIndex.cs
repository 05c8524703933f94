/// <summary>
/// Slots of the enemy life zone array (see BehaviourModifiersManager.RunPowerup): 0 to 2 hold the
/// strength for each fighter archetype, 3 the strength for heroes, then the zone's radius and
/// centre.
/// </summary>
public enum LifeEnemyModifierIndex
{
    RadiusDamageZone = 4,
    PositionX = 5,
    PositionY = 6
}
