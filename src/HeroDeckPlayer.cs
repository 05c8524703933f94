/*
 * A player hero slot that stores only the hero id. Type, alive state, rank and skill levels are
 * read from the user's ally hero data through UserManager. An id of -1 marks an empty slot.
 */
using System;

using UnityEngine;

using TaldeNor.DesignPatterns;

using ClashOfClickers.Managers;

public class HeroDeckPlayer : HeroDeck
{
    #region Constructor / Destructor
    public HeroDeckPlayer()
    {
        SetHero(-1);
    }

    public HeroDeckPlayer(
        int heroID,
        bool isInBattle
    )
    {
        SetHero(heroID);
    }

    #endregion

    #region Properties

    public bool IsAlive
    {
        get
        {
            if (HeroId < 0)
            {
                return false;
            }
            return Singleton<UserManager>.Instance.GetAllyHeroDataById(HeroId).IsAlive;
        }
    }

    public int Rank
    {
        get {
            // Out-of-range ids, including -1 for an empty slot, yield rank 0 without a lookup.
            if (HeroId < 0 || HeroId >= Singleton<UserManager>.Instance.GetAllyHeroDataCount())
            {
                return 0;
            }
            return Singleton<UserManager>.Instance.GetAllyHeroDataById(HeroId).Rank;
        }
    }

    #endregion Properties

    #region Methods
    public override int GetSkillLevel(int numSkill)
    {
        if (HeroId < 0 || HeroId >= Singleton<UserManager>.Instance.GetAllyHeroDataCount())
        {
            return 0;
        }
        // numSkill is 1-based here, while the ally data is indexed from 0, so skill 1 reads index
        // 0.
        return Singleton<UserManager>.Instance.GetAllyHeroDataById(HeroId).GetSkillLevel(numSkill - 1);
    }

    public override void SetHero(int heroId)
    {
        base.SetHero(heroId);
        if (heroId != -1)
        {
            SetType();
        }
    }

    protected override void SetType()
    {
        _heroType = (int) Singleton<UserManager>.Instance.GetAllyHeroDataById(_heroId).Type;
    }
    #endregion Methods
}
