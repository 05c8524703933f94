/*
 * An enemy hero slot whose type and rank are read from the enemy-heroes document for the user's
 * current stage, indexed by hero id. Every skill level simply equals the rank.
 */
using UnityEngine;

using TaldeNor.DesignPatterns;

using ClashOfClickers.Managers;
using ClashOfClickers.Documents;

public class HeroDeckEnemy : HeroDeck
{
    private int _rank = 0;

    #region Constructor / Destructor
    public HeroDeckEnemy()
    {
        SetHero(-1);
    }
    #endregion

    #region Properties

    public bool IsAlive { get; set; }

    public override int GetSkillLevel(int numSkill)
    {
        return Rank;
    }

    public int Rank
    {
        get
        {
            return _rank;
        }
    }

    #endregion Properties

    #region Methods
    public override void SetHero(int heroId)
    {
        base.SetHero(heroId);
        // A hero put in the slot is alive until it dies in battle; an emptied slot is not.
        IsAlive = heroId != -1;
        if (heroId != -1)
        {
            // SetType must run before SetRank, because the premium check in SetRank reads the
            // _heroType it sets.
            SetType();
            SetRank();
        }
    }
    public void SetType(int type)
    {
        _heroType = type;
    }
    protected override void SetType()
    {
        DocEnemyHeroes documentSelected = Singleton<EconomyManager>.Instance.GetDocEnemyHeroes(
            Singleton<UserManager>.Instance.Stage
        );
        // Ids past the end of the document's hero list leave the previous type unchanged.
        if (HeroId < documentSelected.Heroes.Length)
        {
            _heroType = documentSelected.Heroes[HeroId];
        }
    }

    private void SetRank()
    {
        DocEnemyHeroes documentSelected = Singleton<EconomyManager>.Instance.GetDocEnemyHeroes(
            Singleton<UserManager>.Instance.Stage
        );
        _rank = 0;
        if (HeroId < documentSelected.Ranks.Length)
        {
            _rank = documentSelected.Ranks[HeroId];
        }
        else
        {
            // Ids past the end of the ranks list reuse the last rank. For example, with ranks {1,
            // 2, 3}, hero 5 gets rank 3.
            _rank = documentSelected.Ranks[documentSelected.Ranks.Length - 1];
        }
        // Non-premium heroes are capped at rank 4, so a document rank of 6 becomes 4. Premium
        // heroes keep the document rank.
        if (!Singleton<EconomyManager>.Instance.GetHeroes(_heroType).IsPremium)
        {
            if (_rank > 4)
            {
                _rank = 4;
            }
        }
    }
    #endregion Methods
}
