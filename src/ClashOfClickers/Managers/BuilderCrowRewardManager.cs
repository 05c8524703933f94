/*
 * Spawns one crow reward after a random delay of play time, then waits until that crow ends before
 * starting the next delay. Init arms the timer and hooks the crow-end event, and Update counts the
 * timer down. The end handler counts the crow for the user, checks the Scarecrow achievement and
 * calls ResetCrow, which releases spawned crows and re-arms the timer.
 */
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace ClashOfClickers.Managers
{
    public class BuilderCrowRewardManager : Singleton<BuilderCrowRewardManager>
    {
        /// <summary>
        /// True while a countdown is pending. It goes false once a crow spawns, which stops the
        /// timer until ResetCrow runs.
        /// </summary>
        private bool _canSpawnCrow = false;

        private float _enableTime;

        private Vector3 _spawnPosition = new Vector3(-10.0f,0,0);

        private void Update()
        {
            UpdateTimer();
        }

        public void Init()
        {
            ResetTimer();
            _canSpawnCrow = true;

            // Removing the handler before adding it keeps one subscription if Init is called more
            // than once, so a single crow end is not counted twice.
            Singleton<GameBuilderManager>.Instance.OnCrowEnd -= OnCrowEndHandler;
            Singleton<GameBuilderManager>.Instance.OnCrowEnd += OnCrowEndHandler;
        }


        public void ResetCrow()
        {
            ResetTimer();
            Singleton<GameBuilderManager>.Instance.BuilderCrowRewardSpawnManager.ReleaseAll();
            _canSpawnCrow = true;
        }

        private void UpdateTimer()
        {
            if(_canSpawnCrow)
            {
                if(Singleton<GameBuilderManager>.Instance.State == GameBuilderManager.GameBuilderState.Playing)
                {
                    if(Singleton<GameBuilderManager>.Instance.IsModeNormal())
                    {
                        // The timer only runs while the game is in Playing state and normal mode,
                        // so time spent elsewhere does not count toward the delay.
                        _enableTime -= Time.deltaTime;
                        if (_enableTime < 0)
                        {
                            Singleton<GameBuilderManager>.Instance.BuilderCrowRewardSpawnManager.Spawn(_spawnPosition);
                            _canSpawnCrow = false;
                        }
                    }
                }
            }
        }

        private void ResetTimer()
        {
            // The delay is drawn fresh from the economy's min and max seconds each time the timer
            // is reset.
            _enableTime = UnityEngine.Random.Range(Singleton<EconomyManager>.Instance.BuilderCrowReward.MinTimeInSeconds,
                Singleton<EconomyManager>.Instance.BuilderCrowReward.MaxTimeInSeconds);
        }

        private void OnCrowEndHandler(object sender, System.EventArgs e)
        {
            Singleton<UserManager>.Instance.NumberCrows = Singleton<UserManager>.Instance.NumberCrows + 1;
            Singleton<LeaderboardAchievementsManager>.Instance.CheckAchievement(LeaderboardAchievementsManager.Achieve.Scarecrow);
            ResetCrow();
        }
    }
}
