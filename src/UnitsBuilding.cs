using TaldeNor.DesignPatterns;
using ClashOfClickers;
using ClashOfClickers.Managers;

public class UnitsBuilding : Building
{

    /// <summary>
    /// Default constructor.
    /// </summary>
    public UnitsBuilding() : base()
    {

    }

    /// <summary>
    /// Destructor of the building.
    /// </summary>
    ~UnitsBuilding()
    {

    }

    /// <summary>
    /// Produces the specified building type.
    /// </summary>
    /// <param name="type">Building type: unit, def type 1, def type 2</param>
    /// <param name="amount">Amount of the building</param>
    /// <param name="cost">The cost of the production</param>
    /// <param name="strengthInc">The increment that it produces in the total strength</param>
    public override void Produce(GameBuilderManager.BuildingType type, int amount, CocInt cost, int strengthInc)
    {
        // The total cost is cost × amount, taken as a negative resource change. For example, cost
        // 5 with amount 3 removes 15.
        Singleton<GameBuilderManager>.Instance.UpdateResource1(-cost * (float)amount, false);
        Singleton<UserManager>.Instance.IncreaseUnit(type, amount, strengthInc);
    }

    /// <summary>
    /// The inverse of produce.
    /// </summary>
    /// <param name="type">Building type: unit, def type 1, def type 2</param>
    /// <param name="amount">Amount of the building</param>
    /// <param name="cost">The cost of the unproduction</param>
    /// <param name="strengthDec">The decrement that it produces in the total strength</param>
    public override void UnProduce(GameBuilderManager.BuildingType type, int amount, CocInt cost, int strengthDec)
    {
        // Mirrors Produce exactly: it refunds cost × amount and removes the units and their
        // strength, so a produce followed by an unproduce with the same arguments cancels out.
        Singleton<GameBuilderManager>.Instance.UpdateResource1(cost * (float)amount, false);
        Singleton<UserManager>.Instance.IncreaseUnit(type, -amount, -strengthDec);
    }

    /// <summary>
    /// Increases the building level
    /// </summary>
    public override void LevelUp()
    {
        // The level is kept on the user's units-building record, not in this object, so any
        // instance changes the same shared level.
        Singleton<UserManager>.Instance.UnitsBuilding.CurrentLevel++;
    }

    /// <summary>
    /// Resets the building level
    /// </summary>
    public override void Reset()
    {
        Singleton<UserManager>.Instance.UnitsBuilding.CurrentLevel = 0;
    }
}
