using System;
using ClashOfClickers;
using ClashOfClickers.Managers;

/// <summary>
/// Base for buildings. Every operation is a virtual no-op, so a subclass only overrides the actions
/// it supports.
/// </summary>
public abstract class Building
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    protected Building()
    {

    }

    /// <summary>
    /// Produces the specified building type.
    /// </summary>
    /// <param name="buildingType">Building type: unit, def type 1, def type 2</param>
    /// <param name="amount">Amount of the building</param>
    /// <param name="cost">The cost of the production</param>
    /// <param name="strengthInc">The increment that it produces in the total strength</param>
    public virtual void Produce(GameBuilderManager.BuildingType buildingType, Int32 amount, CocInt cost = null, Int32 strengthInc = 0)
    {

    }

    /// <summary>
    /// The inverse of produce.
    /// </summary>
    /// <param name="buildingType">Building type: unit, def type 1, def type 2</param>
    /// <param name="amount">Amount of the building</param>
    /// <param name="cost">The cost of the unproduction</param>
    /// <param name="strengthDec">The decrement that it produces in the total strength</param>
    public virtual void UnProduce(GameBuilderManager.BuildingType buildingType, Int32 amount, CocInt cost = null, Int32 strengthDec = 0)
    {

    }

    /// <summary>
    /// Increases the building level
    /// </summary>
    public virtual void LevelUp()
    {

    }

    /// <summary>
    /// Resets the building level
    /// </summary>
    public virtual void Reset()
    {

    }
}
