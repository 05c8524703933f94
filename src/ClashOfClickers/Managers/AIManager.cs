namespace ClashOfClickers.Managers
{
    using System.Collections.Generic;
    using TaldeNor.DesignPatterns;

    public class AIManager : Singleton<AIManager>
    {
        private int _listCount;

        private void FixedUpdate()
        {
            // Fighters only act while the battle is playing.
            if (Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing)
            {
                FixedUpdateManager();
            }
        }

        private void FixedUpdateManager()
        {

            CallUpdateMethodFor(Singleton<GameBattleManager>.Instance.WarriorAlliesSpawned);
            CallUpdateMethodFor(Singleton<GameBattleManager>.Instance.WarriorEnemiesSpawned);
            CallUpdateMethodFor(Singleton<GameBattleManager>.Instance.HeroAlliesSpawned);
            CallUpdateMethodFor(Singleton<GameBattleManager>.Instance.HeroEnemiesSpawned);
        }

        private void CallUpdateMethodFor(List<Fighter> fighterList)
        {
            _listCount = fighterList.Count;
            // Walking backwards lets a fighter remove itself from the list during its update
            // without skipping the next one; fighters added during the pass are not updated this
            // tick. A battle that ends during the pass empties the list, so indices past its end are skipped.
            for (var i = _listCount - 1; i >= 0; i--)
            {
                if (i < fighterList.Count)
                {
                    fighterList[i].UpdateMethod();
                }
            }
        }
    }
}
