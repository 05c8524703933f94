/// <summary>
/// A hero slot of a battle deck: the hero id (-1 for an empty slot), the hero type and whether the
/// hero is fighting in the current battle. Subclasses say where type and skill levels come from.
/// </summary>
public abstract class HeroDeck
{
    protected int _heroId = -1;
    protected int _heroType = -1;

    #region Properties

    public int HeroId
    {
        get
        {
            return _heroId;
        }
    }

    public int HeroType
    {
        get
        {
            return _heroType;
        }
    }

    /// <summary>
    /// Set when the hero is spawned in a battle and cleared when the battle ends.
    /// </summary>
    public bool IsInBattle { get; set; }

    #endregion Properties

    #region Methods
    public abstract int GetSkillLevel(int numSkill);

    /// <summary>
    /// Puts a hero in the slot (or empties it with -1); a newly placed hero is not in battle. The
    /// type is left for the subclass to look up.
    /// </summary>
    public virtual void SetHero(int heroId)
    {
        _heroId = heroId;
        IsInBattle = false;
    }

    protected abstract void SetType();
    #endregion Methods
}
