/*
 * Sets up the screens for one tutorial step. It first clears the user manager's ActiveSave flag
 * and fetches the tutorial screen. It then chooses one if/else branch by step; that branch fetches
 * the builder screens, sets the builder to a mode (and, for a few steps, the battle screen too),
 * and pushes the screens at depths 5, 20 and usually 40. Three steps use FirstBattleFtue with only
 * the builder and its HUD. The other named steps use OtherBattleFtue and add the HUD menu, and
 * FREE_TIME switches to Normal and sets ActiveSave back to true. The tutorial screen is pushed
 * last at depth 80 whatever the step.
 */
using UnityEngine;
using ClashOfClickers.Managers;
using TaldeNor;
using TaldeNor.UI;
using static ClashOfClickers.Documents.User;
using TaldeNor.DesignPatterns;

namespace ClashOfClickers.UI
{
    public partial class TutorialScreenController : ScreenController
    {
        /// <summary>
        /// Static, so it relies on ScreenManager.Instance and UserManager.Instance being reachable.
        /// A step that no branch compares against skips every branch and reaches the final push, so
        /// only the tutorial screen is shown and ActiveSave stays false. Example: WIN_FIRST_BATTLE
        /// pushes depths 5, 20, then 80, three pushes in all. UPGRADE_SHIP pushes 5, 20, 40, then
        /// 80, four pushes in all.
        /// </summary>
        public static void RunTutorial( TutorialState tutorialStep )
        {
            // Runs first for every step, before any screen is fetched or shown. The FREE_TIME
            // branch is the only place below that sets it back to true, so after any other step
            // the flag is left false when this method returns.
            UserManager.Instance.ActiveSave = false;

            // Fetched up front and passed false, while every other screen in this method is
            // fetched with true. It is not shown until after whichever branch runs, so its
            // depth-80 push is always the last ShowScreen call made here.
            TutorialScreenController tutController = ScreenManager.Instance.LoadAsyncOrGetScreen<TutorialScreenController>( false );

            // One of three steps, with RECRUIT_UNITS_1 and WIN_FIRST_BATTLE, whose branches have
            // identical bodies. Only the builder and builder HUD are fetched and pushed, and the
            // HUD menu is not fetched or shown at all.
            if ( tutorialStep == TutorialState.TAP_SWIPE_ORB_1 )
            {
                // In each branch every screen is fetched before ConfigureBuilder or ShowScreen
                // uses it. The builder screen always comes first and the HUD second.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);

                // FirstBattleFtue is always paired with false in this method. Every
                // OtherBattleFtue and Normal call passes true, so the second argument follows the
                // mode across all branches.
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.FirstBattleFtue, false );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.TAP_SWIPE_ORB_2 || 
                      tutorialStep == TutorialState.TAP_SWIPE_ORB_3 || 
                      tutorialStep == TutorialState.TAP_SWIPE_ORB_4)
            {
                // Orb steps 2, 3 and 4 share one branch, which uses the three-screen layout:
                // builder at 5, HUD at 20 and HUD menu at 40, with the builder set to
                // OtherBattleFtue.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                // Same HUD fetch as in every branch; it is pushed at depth 20 below.
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                // The HUD menu is fetched only in branches that also push it at depth 40. The
                // FirstBattleFtue branches never touch it.
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.RECRUIT_UNITS_1 )
            {
                // First recruit step; its body matches the TAP_SWIPE_ORB_1 branch line for line:
                // two screens, FirstBattleFtue with false, and depths 5 and 20.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                // Only the builder and HUD are needed here, since this branch pushes no HUD menu.
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);

                // Same FirstBattleFtue/false pairing as the other first-step branches.
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.FirstBattleFtue, false );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.RECRUIT_UNITS_2 || 
                      tutorialStep == TutorialState.RECRUIT_UNITS_3 || 
                      tutorialStep == TutorialState.RECRUIT_UNITS_4 )
            {
                // Recruit steps 2 to 4 repeat the orb 2–4 body exactly. Because each branch holds
                // its own copy of the calls, a change made to one group of steps does not carry
                // over to the other.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                // The HUD menu is fetched here because this branch pushes it at depth 40 below.
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.WIN_FIRST_BATTLE )
            {
                // WIN_FIRST_BATTLE is the third step using the two-screen FirstBattleFtue layout
                // with no HUD menu.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);

                // Passes false, as the other FirstBattleFtue calls do.
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.FirstBattleFtue, false );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.WIN_FIRST_BATTLE_TOTEM )
            {
                // Unlike WIN_FIRST_BATTLE just above, the totem variant uses the three-screen
                // OtherBattleFtue layout and adds the HUD menu at depth 40.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.UPGRADE_PURCHASE )
            {
                // UPGRADE_PURCHASE uses the same three-screen OtherBattleFtue body as the orb 2–4
                // branch. No battle screen is fetched or configured here.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.UNLOCK_BUILDINGS )
            {
                // UNLOCK_BUILDINGS repeats the three-screen OtherBattleFtue setup unchanged:
                // depths 5, 20 and 40, then the tutorial screen at 80.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.NORMAL_BATTLE_1 || tutorialStep == TutorialState.NORMAL_BATTLE_2 )
            {
                // Both normal-battle steps share this branch. Despite the step names, only the
                // builder is configured here; the battle screen is neither fetched nor configured.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.NORMAL_BATTLE_TOTEM_1 || tutorialStep == TutorialState.NORMAL_BATTLE_TOTEM_2 )
            {
                // The two totem battle steps also get the plain three-screen OtherBattleFtue
                // setup. The battle screen is not touched in this branch either.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.UPGRADE_SHIP )
            {
                // UPGRADE_SHIP matches the other OtherBattleFtue branches that do not involve the
                // battle screen.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.GACHA )
            {
                // GACHA is the first branch that also fetches the battle screen. It fetches four
                // screens but pushes only three, because the battle screen is configured and never
                // passed to ShowScreen.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                // Fetched between the HUD and the HUD menu. Only ConfigureBattle uses it in this
                // branch.
                BattleScreenController battleScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BattleScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );
                // Sets the battle screen to OtherBattleFtue with both flags true, matching the
                // builder's tutorial mode. No ShowScreen call for it follows in this method.
                battleScreen.ConfigureBattle( true, true, GameBattleManager.BattleMode.OtherBattleFtue ); 

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.USE_HERO )
            {
                // USE_HERO has the same body as GACHA: four fetches, builder and battle both set
                // to OtherBattleFtue, and pushes at 5, 20 and 40.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                // As in GACHA, the battle screen is fetched only so it can be configured below.
                BattleScreenController battleScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BattleScreenController>(true);
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                //set the builder to battle ftue
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.OtherBattleFtue, true );
                // The battle screen is configured only in the GACHA, USE_HERO and FREE_TIME
                // branches; every other branch leaves it as it was.
                battleScreen.ConfigureBattle( true, true, GameBattleManager.BattleMode.OtherBattleFtue ); 

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }
            else if ( tutorialStep == TutorialState.FREE_TIME )
            {
                // The one place that sets ActiveSave back to true. It runs before the screens are
                // fetched and configured, so the flag is already true while they are set up. For
                // every other step it stays false from the first line of the method.
                UserManager.Instance.ActiveSave = true;

                // The four fetches match the GACHA and USE_HERO branches, so FREE_TIME differs
                // from them only in ActiveSave and in the modes passed below.
                BuilderScreenController builderScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderScreenController>(true);
                BuilderHUDScreenController builderHudScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>(true);
                // The battle screen is fetched so its mode can be reset to Normal. It is not
                // pushed here.
                BattleScreenController battleScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BattleScreenController>(true);
                // The HUD menu is pushed at depth 40 below, as in every non-FirstBattleFtue
                // branch.
                BuilderHUDMenuScreenController builderHudMenuScreen = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderHUDMenuScreenController>(true);

                // Normal replaces the tutorial modes for the builder here, still with the true
                // flag used by every non-FirstBattleFtue branch.
                builderScreen.ConfigureBuilder( GameBuilderManager.BuilderMode.Normal, true );
                // The battle screen also moves to Normal with both flags true. The three pushes
                // that follow use the same depths as the other branches, and the tutorial screen
                // still goes on last at depth 80.
                battleScreen.ConfigureBattle( true, true, GameBattleManager.BattleMode.Normal ); 

                //depth 5 - builder screen
                ScreenManager.Instance.ShowScreen( builderScreen, new ScreenManager.ShowParameters( 5, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 20 - builderHUD
                ScreenManager.Instance.ShowScreen( builderHudScreen, new ScreenManager.ShowParameters( 20, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );

                //depth 40 - builderHUDMenu
                ScreenManager.Instance.ShowScreen( builderHudMenuScreen, new ScreenManager.ShowParameters( 40, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
            }

            //depth 80 - tutorial screen
            ScreenManager.Instance.ShowScreen( tutController, new ScreenManager.ShowParameters( 80, 0f, 0f, true, ScreenManager.ShowMode.Push, 0f, null, null ) );
        }
    }
}
