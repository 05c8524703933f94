/*
 * Each test starts a Play with a setup that adjusts the user and drives the game through scripted
 * commands: tap, hold, wait, and screen, which returns what is shown as text. It waits on
 * conditions with WaitFor, then checks the managers' singletons and that Play collected no errors.
 * StartBattle and DeckHero hold the shared steps: reaching a running battle from the builder, and
 * putting a hero with a set life into a deck slot. Handlers are attached to manager events before
 * the step that fires them, and the meteor test relies on handlers running in the order they were
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClashOfClickers.Event;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using TaldeNor.DataTypes;
using Xunit;

namespace Game.Tests
{
    // Jobs 7 and 8: the prefight and the battle, played from the builder as the player plays them.
    public class BattleTests
    {
        // From the builder through the prefight into a battle that has begun.
        private static void StartBattle(Play play)
        {
            // Each wait lets the screen opened by the previous tap come up before the next tap
            // reaches it.
            play.Do("tap fightButton", "wait 2", "tap battleControlInput", "wait 5", "tap BattleHUDScreenView");
        }

        private static int DeckHero(UserManager user, PoolManager.HeroType type, int slot, float hp)
        {
            var id = user.AddHero(type, 0);
            HeroesManager.Instance.AddHeroAllyDeck(slot, id);
            // hp is on the scale the tests read back from Hp: 0.3 is later checked as 0.3 plus a
            // potion's 0.25, and 0 gives the hero that the apple revives.
            user.SetAllyHeroHp(id, hp);
            return id;
        }

        [Fact]
        public void ThePrefightShowsTheDeckAndHealsWithAPotionAndRevivesWithAnApple()
        {
            // These are filled by the setup lambda, before the body reads them.
            int hurt = -1, dead = -1;
            using (var play = new Play(user =>
            {
                user.ModifyResource1(new CocInt("1000000"));
                hurt = DeckHero(user, PoolManager.HeroType.BERSERKER, 0, 0.3f);
                dead = DeckHero(user, PoolManager.HeroType.FREYJA, 1, 0f);
                user.ModifyLifePotionS(2);
                user.ModifyIdunApples(2);
            }))
            {
                var user = UserManager.Instance;
                var prefight = play.Do("hold BuildingA 1", "tap fightButton", "wait 2", "screen");
                // Slot 1 holds the dead hero, so its button leads to the revive popup; slot 0
                // holds the hurt one and gets the heal popup.
                play.Do("tap giveItemControlInput#1", "wait 1", "tap reviveHeroPopup/useButton", "wait 1");
                play.Do("tap giveItemControlInput#0", "wait 1", "tap healHeroPopup/useSmallPotionButton", "wait 1");

                Assert.Empty(play.Errors);
                Assert.Contains("BuilderPrefightScreenController", prefight);
                Assert.Contains(EconomyManager.Instance.GetHeroes((int)PoolManager.HeroType.BERSERKER).Name, prefight);
                Assert.Contains(EconomyManager.Instance.GetHeroes((int)PoolManager.HeroType.FREYJA).Name, prefight);
                // The setup gave two of each item and one of each was used, so one is left. The
                // small potion lifts the hurt hero from 0.3 to 0.55, compared to four decimals.
                Assert.Equal(1, user.IdunApples);
                Assert.True(user.GetAllyHeroDataById(dead).IsAlive);
                Assert.Equal(1, user.LifePotionS);
                Assert.Equal(0.3f + 0.25f, user.GetAllyHeroDataById(hurt).Hp, 4);
                Assert.Equal(0, play.Do("screen").Split('\n').Count(line => line.Contains("giveItemText")));
            }
        }

        [Fact]
        public void AWonBattleRaisesTheStageAndTheTotemPaysTheRewardALostOneKeepsTheStage()
        {
            using (var play = new Play(user => user.ModifyResource1(new CocInt("1000000"))))
            {
                var user = UserManager.Instance;
                play.Do("hold BuildingA 2", "hold BuildingB 2", "hold BuildingC 3");
                StartBattle(play);
                // The battle is waited out until its result screen controller appears, for up to
                // 60 seconds.
                Assert.True(play.WaitFor(() => BattleResultScreenController.ScreenController != null, 60));
                var won = play.Do("wait 2", "screen");
                // The win leaves the stage at 1, and the lost battle below must leave it there.
                Assert.Equal(1, user.Stage);
                Assert.Contains(TextsInGameData.Instance.RESULT_VICTORY, won);

                // The balance and the basic reward are read before continuing. The expected total
                // is the old balance plus the reward for index 0 plus AccumulatedRewardCritic.
                var c2 = user.Resource2;
                var reward = BattleRewardManager.Instance.GetTotalBasicReward(0);
                play.Do("tap continueButton", "wait 8");
                Assert.True(BuilderRewardScreenController.IsActive);
                // The reward view is tapped again on each check until it closes, for up to 30
                // seconds.
                Assert.True(play.WaitFor(() => { play.Do("tap BuilderRewardScreenView"); return !BuilderRewardScreenController.IsActive; }, 30));
                // The values are compared through ToString, so the CocInt totals must print the
                // same.
                Assert.Equal((c2 + reward + BattleRewardManager.Instance.AccumulatedRewardCritic).ToString(), user.Resource2.ToString());

                play.Do("wait 3", "tap BuildingA", "wait 1");
                StartBattle(play);
                Assert.True(play.WaitFor(() => BattleResultScreenController.ScreenController != null, 70));
                var lost = play.Do("wait 2", "screen");
                Assert.Equal(1, user.Stage);
                Assert.Contains(TextsInGameData.Instance.RESULT_DEFEAT, lost);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void BlowsFollowTheArchetypeAffinityAndAFighterLeftWithNoLifeDies()
        {
            using (var play = new Play(user => user.ModifyResource1(new CocInt("1000000"))))
            {
                var battle = GameBattleManager.Instance;
                // Set by OnDeadAlly to the ally that died; the loop and the final asserts read it.
                Fighter dead = null;
                battle.OnDeadAlly += (fighter, e) => dead = fighter;
                play.Do("tap BuildingB", "wait 1");
                // One tap on BuildingB gives exactly one B unit, so the battle has a single ally.
                Assert.Equal(1, UserManager.Instance.UnitBAmount);
                StartBattle(play);
                Assert.True(play.WaitFor(() => battle.WarriorAlliesSpawned.Count == 1 && battle.WarriorEnemiesSpawned.Count > 0, 10));
                var ally = battle.WarriorAlliesSpawned[0];
                var enemy = battle.WarriorEnemiesSpawned[0];
                Assert.Equal(Fighter.FighterArquetype.B, ally.Arquetype);
                Assert.Equal(Fighter.FighterArquetype.A, enemy.Arquetype);
                // B has the affinity over A: its blow is raised by its damage modifier, and the blows it takes are lowered by its defense.
                var dealt = ally.Damage * (1 + ally.DamageModifier);
                var taken = enemy.Damage * (1 - ally.DefenseModifier);
                // This holds the last seen life of each tracked fighter: the enemies present now
                // and the ally. Enemies spawned later are not tracked.
                var hp = battle.WarriorEnemiesSpawned.ToDictionary(f => f, f => f.Hp);
                hp[ally] = ally.Hp;
                var blows = new List<float>();
                // The loop steps one 0.016-second frame at a time and stops when the ally dies,
                // after 20 blows, or after 3600 frames (about 58 seconds).
                for (var frame = 0; dead == null && blows.Count < 20 && frame < 3600; frame++)
                {
                    play.Do("wait 0.016");
                    // The keys are copied to a list first, so hp is not being enumerated while its
                    // values are written below.
                    foreach (var fighter in hp.Keys.ToList().Where(f => f.Hp != hp[f]))
                    {
                        // Each life drop is divided by the blow size expected on that side, so a
                        // frame with two blows gives 2. With dealt at 12, an enemy losing 24 in
                        // one frame records 2.
                        blows.Add((hp[fighter] - fighter.Hp) / (fighter == ally ? taken : dealt));
                        hp[fighter] = fighter.Hp;
                    }
                }
                // If the loop stopped on its caps without a death, up to 60 more seconds are
                // allowed for one.
                Assert.True(play.WaitFor(() => dead != null, 60));

                Assert.Contains(blows, b => b > 0);
                // Every ratio must be whole to three decimals, which holds only if each blow was
                // exactly the affinity-adjusted size.
                Assert.All(blows, b => Assert.Equal(Math.Round(b), b, 3));
                Assert.Same(ally, dead);
                Assert.True(ally.Hp <= 0);
                Assert.DoesNotContain(ally, battle.WarriorAlliesSpawned);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AMeteorFromTheHeroBarHurtsTheEnemiesInItsAreaByItsDataValueAndAResurrectionSendsItsBuddies()
        {
            using (var play = new Play(user =>
            {
                user.ModifyResource1(new CocInt("1000000"));
                DeckHero(user, PoolManager.HeroType.BERSERKER, 0, 1f);
                DeckHero(user, PoolManager.HeroType.ODIN, 1, 1f);
            }))
            {
                var battle = GameBattleManager.Instance;
                var modifiers = BehaviourModifiersManager.Instance;
                var before = new Dictionary<Fighter, float>();
                float[] zone = null;
                // Subscribed before the enemies, so it sees their life before they take the hit.
                modifiers.OnLifeZoneInstantAllEnemy += (sender, e) =>
                {
                    // FinalValues is kept for the checks: indexes 5 and 6 hold the target's x and
                    // y, and the index of archetype A holds the damage value.
                    zone = e.FinalValues;
                    foreach (var enemy in battle.WarriorEnemiesSpawned) before[enemy] = enemy.Hp;
                };
                play.Do("hold BuildingA 1");
                StartBattle(play);
                play.Do("wait 1", "tap battleHeroDeckButton1/heroButton", "wait 1");
                Assert.NotEmpty(battle.WarriorEnemiesSpawned);
                var meteor = MetaSkillManager.Instance.GetAllyPowerupValues(0);
                // This is the full life of an enemy warrior at the enemy level; the meteor's value
                // is multiplied by it below.
                var full = EconomyManager.Instance.GetWarriorStats(EconomyManager.Instance.EnemyLevel, typeof(WarriorEnemy)).Hp;
                // Aimed where the enemies walk to during the cast.
                var target = battle.WarriorEnemiesSpawned[0].MyTransform.position - new UnityEngine.Vector3(0, EconomyManager.GlobalParameters.MeteorCastTime, 0);

                // Subscribed after them, so it sees their life once they have taken it.
                var present = battle.WarriorEnemiesSpawned.ToList();
                var after = new Dictionary<Fighter, float>();
                var distance = new Dictionary<Fighter, float>();
                modifiers.OnLifeZoneInstantAllEnemy += (sender, e) =>
                {
                    foreach (var enemy in present)
                    {
                        after[enemy] = enemy.Hp;
                        // Distance is taken in x and y only, since the cast to Vector2 drops z.
                        distance[enemy] = ((UnityEngine.Vector2)(enemy.MyTransform.position - target)).magnitude;
                    }
                };
                play.Do("tap battleHeroDeckButton1/skillButton3");
                // The mouse is pressed at target for one frame after the skill is chosen, and the
                // zone check below expects the meteor centred there.
                UnityEngine.Input.mousePosition = target;
                UnityEngine.Input.SetMouseButton(0, true);
                play.Do("wait 0.016");
                UnityEngine.Input.SetMouseButton(0, false);
                Assert.True(play.WaitFor(() => zone != null, 3));

                // Only enemies closer to the centre than the meteor's area count as hit; farther
                // ones are not checked.
                var hit = present.Where(f => distance[f] < meteor.Area).ToList();
                Assert.Equal(new UnityEngine.Vector2(target.x, target.y), new UnityEngine.Vector2(zone[5], zone[6]));
                Assert.Equal(meteor.Values[1], zone[(int)Fighter.FighterArquetype.A]);
                Assert.NotEmpty(hit);
                foreach (var enemy in hit)
                {
                    Assert.True(after[enemy] < before[enemy]);
                    // Damage falls off in a straight line from the centre to the edge of the area.
                    // With Values[1] of -0.4, full of 100 and an enemy halfway out, life drops by
                    // 20, compared to four decimals.
                    Assert.Equal(before[enemy] + (1 - distance[enemy] / meteor.Area) * meteor.Values[1] * full, after[enemy], 4);
                }

                // The second hero's power-up: the resurrection, whose buddies spawn one after another on the HUD's points.
                var resurrection = false;
                // |= keeps the flag set once any resurrection power-up has spawned.
                PowerupManager.Instance.OnPowerupSpawn += (sender, e) => resurrection |= e.PowerUp == PowerupManager.PowerupList.RESURRECTION_POWERUP;
                play.Do("tap battleHeroDeckButton2/heroButton", "wait 1", "tap battleHeroDeckButton2/skillButton3", "tap BattleHUDScreenView", "wait 2");
                Assert.True(resurrection);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheEnemyAIFiresThePowerUpOfTheHeroItsStageNames()
        {
            using (var play = new Play(user =>
            {
                user.ModifyResource1(new CocInt("100000000"));
                // The test needs a stage with enemy power-up options; Assert.NotEmpty below fails
                // if stage 4 has none.
                user.SetStage(4);
            }))
            {
                PowerupManagerEventArgs fired = null;
                string expected = null;
                PowerupManager.Instance.OnPowerupSpawn += (sender, e) =>
                {
                    // Player power-ups are skipped, and each enemy one overwrites fired and
                    // expected.
                    if (e.IsPlayer) return;
                    fired = e;
                    var hero = EconomyManager.Instance.GetHeroes(HeroesManager.Instance.DeckEnemyHeroes[e.DeckInd].HeroType);
                    // The expected power-up is the meta-skill of the first of the hero's three
                    // skills whose type is PowerUp. First throws inside the handler if the hero
                    // has none.
                    var skill = new[] { (hero.Skill1Type, hero.Skill1), (hero.Skill2Type, hero.Skill2), (hero.Skill3Type, hero.Skill3) }.First(s => s.Item1 == (int)HeroesManager.SkillType.PowerUp);
                    expected = EconomyManager.Instance.GetMetaSkills(skill.Item2).Type;
                };
                var options = EconomyManager.Instance.GetEnemyPowerups(UserManager.Instance.Stage + 1);
                var ai = EconomyManager.Instance.GetIAEnemyUsePowerup(UserManager.Instance.Stage);
                Assert.NotEmpty(options);
                play.Do("hold BuildingA 3", "hold BuildingB 3", "hold BuildingC 3");
                StartBattle(play);
                var start = UnityEngine.Time.time;

                Assert.True(play.WaitFor(() => fired != null, 60));
                // The first enemy power-up may not come before MinTimeToEnable, with 0.1 second of
                // slack for frame timing.
                Assert.True(UnityEngine.Time.time - start > ai.MinTimeToEnable - 0.1f);
                Assert.Equal(options[0], fired.DeckInd);
                Assert.Equal(expected, fired.PowerUp.ToString());
                Assert.Empty(play.Errors);
            }
        }
        [Fact]
        public void AHerosCombatSkillActsForItsOwnSideFromTheHeroBarAndFromTheEnemyAI()
        {
            using (var play = new Play(user =>
            {
                user.ModifyResource1(new CocInt("1000000"));
                user.SetStage(2);
                // The first skill one level up, the others not: the combat skill acts at its own level.
                user.GetAllyHeroDataById(DeckHero(user, PoolManager.HeroType.BERSERKER, 0, 1f)).SetSkillLevel(0, 1);
            }))
            {
                var modifiers = BehaviourModifiersManager.Instance;
                var enemyHero = false;
                GameBattleManager.Instance.SpawnHeroEnemy += (sender, e) => enemyHero = true;
                play.Do("hold BuildingA 3", "hold BuildingB 3");
                StartBattle(play);
                // These are the baselines of the first damage modifier for each side, read once
                // the battle has begun.
                var player = modifiers.DamagePlayerUnitsModifierValues[0];
                var enemy = modifiers.DamageEnemyUnitsModifierValues[0];
                var hero = EconomyManager.Instance.GetHeroes((int)PoolManager.HeroType.BERSERKER);
                Assert.Equal((int)HeroesManager.SkillType.Combat, hero.Skill1Type);
                var skill = EconomyManager.Instance.GetBehaviourModifiers(hero.Skill1);
                Assert.Equal("DAMAGE_SELF_ALLUNITS", skill.Type);

                play.Do("tap battleHeroDeckButton1/heroButton", "wait 0.5");
                // Calling the ally hero adds its combat skill at level 1 to the player's modifier
                // only. With a baseline of 0.1 and a value of 0.2 it reads 0.3, while the enemy's
                // stays at its baseline.
                Assert.Equal(player + skill.ValueFunctionals[1], modifiers.DamagePlayerUnitsModifierValues[0], 4);
                Assert.Equal(enemy, modifiers.DamageEnemyUnitsModifierValues[0], 4);
                Assert.True(play.WaitFor(() => enemyHero, 30));
                Assert.Equal((int)PoolManager.HeroType.BERSERKER, HeroesManager.Instance.DeckEnemyHeroes[0].HeroType);
                // The enemy's deck hero is the same Berserker, so the enemy modifier gains the
                // value at that hero's Rank, and the player's is unchanged.
                Assert.Equal(enemy + skill.ValueFunctionals[HeroesManager.Instance.DeckEnemyHeroes[0].Rank], modifiers.DamageEnemyUnitsModifierValues[0], 4);
                Assert.Equal(player + skill.ValueFunctionals[1], modifiers.DamagePlayerUnitsModifierValues[0], 4);
                Assert.Empty(play.Errors);
            }
        }
    }
}
