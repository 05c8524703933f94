/*
 * Holds the singleton's tutorial tuning values: first-battle combo, enemy stats and positions,
 * four rising orb and recruit targets, timers, the prestige stage, free power-up uses and a
 * MetaSkills id.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Documents;

namespace ClashOfClickers.Managers
{
    public class TutorialData : Singleton<TutorialData> {
        public DocComboFight FirstBattleComboFight;
        public DocUnitStats FirstBattleEnemyStats;
        public Transform[] FirstBattleEnemyPos;
        // Orbes recolectados (incremental de hasta 4 veces)
        public int TargetOrbsRecollected1 = 50;
        public int TargetOrbsRecollected2 = 55;
        public int TargetOrbsRecollected3 = 60;
        public int TargetOrbsRecollected4 = 65;
        // Reclutar unidades (incremental de hasta 4 veces)
        public int TargetRecruitUnits1 = 10;
        public int TargetRecruitUnits2 = 50;
        public int TargetRecruitUnits3 = 100;
        public int TargetRecruitUnits4 = 150;
        public float FirstBattleCowntDown = 30;
        public float FirstBattleNoTapStop = 2;        
        public int StagePrestigeTutorial = 6;
        public int FreePowerupUses = 3;
        
        [Header("Id de la tabla MetaSkills")]
        public int BuyMetaSkill = 24;

        public TutorialData() {					
		}

		/// <summary>
		/// Builds new first-battle enemy stats with Hp fixed at 1 and Damage set to configured
		/// Damage divided by Hp, so 200 damage over 100 Hp gives 2. BigHp keeps the configured Hp
		/// through CocInt, and BigDamage carries the same quotient.
		/// </summary>
		public DocUnitStats ConfigFirstBattleEnemyStats(){
			return new DocUnitStats {
				Hp       =                         1,
				Damage   = FirstBattleEnemyStats.Damage / FirstBattleEnemyStats.Hp,
				BigHp    = (CocInt)1 * FirstBattleEnemyStats.Hp,
				BigDamage= (CocInt)1 * (FirstBattleEnemyStats.Damage / FirstBattleEnemyStats.Hp)
			};
		}
    }
}
