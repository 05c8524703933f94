/*
 * Maps hero skills and power-ups to the sprite pairs and tint colors assigned in the Unity
 * inspector, and gives their enum names for analytics. A caller passes a skill category and an
 * index. The index is resolved through EconomyManager.Instance into a type string. That string
 * becomes an enum value, through BehaviourModifiersManager.GetIndexSkillByName for combat and
 * passive skills or through Enum.Parse on Powerups for power-ups, and a hand-written switch then
 * picks the serialized field with the matching name. Both lookups read other singletons, so
 * EconomyManager and BehaviourModifiersManager instances must exist before either method is
 * called.
 */
using UnityEngine;
using ClashOfClickers.UI;
using BehaviourModifiersManager = ClashOfClickers.Managers.BehaviourModifiersManager;

namespace ClashOfClickers.Managers
{
	/// <summary>
	/// The class passes itself as the type argument of the generic Singleton base, and its own
	/// methods reach the other managers through their Instance properties in the same way.
	/// </summary>
	public class HeroSkillsAssetsManager : TaldeNor.DesignPatterns.Singleton<HeroSkillsAssetsManager>
	{
		
		//========================================================================================

		public HeroSkillsAssetsManager() { }
		
		//========================================================================================
		
		[System.Serializable]
		public class SkillSprites
		{
			/// <summary>
			/// BG and Icon are assigned per skill in the inspector; GetSkillSprite hands back the
			/// whole pair, so each caller chooses which of the two sprites to draw.
			/// </summary>
			public Sprite BG;
			public Sprite Icon;
		}


		//========================================================================================
		[Header("SKILL COLORS")]
		[SerializeField]
		Color NEUTRAL;
		/// <summary>
		/// AFFECTING_ALLY and AFFECTING_ENEMY, like NEUTRAL above, are read only by
		/// GetSkillStateColor, which returns the one matching a SkillIconControl.ColorState.
		/// </summary>
		[SerializeField]
		Color AFFECTING_ALLY;
		[SerializeField]
		Color AFFECTING_ENEMY;

		//========================================================================================
		[Header("Powerups Icon Sprites")]
		[SerializeField] SkillSprites DIVINE_HEALING_POWERUP;
		/// <summary>
		/// The four power-up sprite fields, from DIVINE_HEALING_POWERUP through
		/// RESURRECTION_POWERUP, are reached only through the PowerUp branch of GetSkillSprite,
		/// keyed by the Powerups value parsed from the meta skill's type string.
		/// </summary>
		[SerializeField] SkillSprites METEOR_POWERUP;
		[SerializeField] SkillSprites POND_POISON_POWERUP;
		[SerializeField] SkillSprites RESURRECTION_POWERUP;

		//========================================================================================
		[Header("Hero Skills Sprites")]

		[SerializeField] SkillSprites SPEED_SELF_ALLUNITS;
		/// <summary>
		/// Each field in this block has a HeroSkill member of the same name, and GetSkillSprite
		/// links the two by hand. A new HeroSkill member needs both a field here and a case in that
		/// switch, or its lookup falls to the default and returns null.
		/// </summary>
		[SerializeField] SkillSprites SPEED_SELF_HEROES;
		[SerializeField] SkillSprites SPEED_SELF_ALL;
		[SerializeField] SkillSprites SPEED_CONTRARY_ALLUNITS;
		[SerializeField] SkillSprites SPEED_CONTRARY_HEROES;
		[SerializeField] SkillSprites SPEED_CONTRARY_ALL;

		[SerializeField] SkillSprites HEALTH_SELF_ALLUNITS;
		[SerializeField] SkillSprites HEALTH_SELF_HEROES;
		[SerializeField] SkillSprites HEALTH_SELF_ALL;
		[SerializeField] SkillSprites HEALTH_CONTRARY_ALLUNITS;
		[SerializeField] SkillSprites HEALTH_CONTRARY_HEROES;
		[SerializeField] SkillSprites HEALTH_CONTRARY_ALL;

		[SerializeField] SkillSprites DAMAGE_SELF_ALLUNITS;
		[SerializeField] SkillSprites DAMAGE_SELF_HEROES;
		[SerializeField] SkillSprites DAMAGE_SELF_ALL;
		[SerializeField] SkillSprites DAMAGE_CONTRARY_ALLUNITS;
		[SerializeField] SkillSprites DAMAGE_CONTRARY_HEROES;
		[SerializeField] SkillSprites DAMAGE_CONTRARY_ALL;

		[SerializeField] SkillSprites HEAL_SELF_ALLUNITS;
		[SerializeField] SkillSprites HEAL_SELF_HEROES;
		[SerializeField] SkillSprites HEAL_SELF_ALL;
		
		/// <summary>
		/// The OFENSIVE and DEFENSIVE variants below are separate HeroSkill members with their own
		/// fields, so they do not share sprites with the plain HEALTH_SELF_* and DAMAGE_SELF_*
		/// entries above.
		/// </summary>
		[SerializeField] SkillSprites HEALTH_SELF_ALLUNITS_OFENSIVE;
		[SerializeField] SkillSprites HEALTH_SELF_HEROES_OFENSIVE;
		[SerializeField] SkillSprites HEALTH_SELF_ALL_OFENSIVE;
		
		[SerializeField] SkillSprites DAMAGE_SELF_ALLUNITS_DEFENSIVE;
		[SerializeField] SkillSprites DAMAGE_SELF_HEROES_DEFENSIVE;
		[SerializeField] SkillSprites DAMAGE_SELF_ALL_DEFENSIVE;
		
		[SerializeField] SkillSprites DAMAGE_SELF_SPEARMAN;
		[SerializeField] SkillSprites DAMAGE_SELF_MAIDEN;
		[SerializeField] SkillSprites DAMAGE_SELF_WARRIOR;
		
		[SerializeField] SkillSprites HEALTH_SELF_SPEARMAN;
		[SerializeField] SkillSprites HEALTH_SELF_MAIDEN;
		[SerializeField] SkillSprites HEALTH_SELF_WARRIOR;
		
		[SerializeField] SkillSprites DAMAGE_CONTRARY_SPEARMAN;
		[SerializeField] SkillSprites DAMAGE_CONTRARY_MAIDEN;
		[SerializeField] SkillSprites DAMAGE_CONTRARY_WARRIOR;
		
		[SerializeField] SkillSprites HEALTH_CONTRARY_SPEARMAN;
		[SerializeField] SkillSprites HEALTH_CONTRARY_MAIDEN;
		[SerializeField] SkillSprites HEALTH_CONTRARY_WARRIOR;
		
		
		/// <summary>
		/// Although these are named as power-ups, BLOCK_, BOOST_ and GIVE_POWERUP_* are HeroSkill
		/// members, not Powerups members. They are reached through the combat and passive branch of
		/// GetSkillSprite, never through the PowerUp branch.
		/// </summary>
		[SerializeField] SkillSprites BLOCK_POWERUP_1;
		[SerializeField] SkillSprites BLOCK_POWERUP_2;
		[SerializeField] SkillSprites BLOCK_POWERUP_3;
		[SerializeField] SkillSprites BLOCK_POWERUP_4;
		
		[SerializeField] SkillSprites BOOST_POWERUP_1;
		[SerializeField] SkillSprites BOOST_POWERUP_2;
		[SerializeField] SkillSprites BOOST_POWERUP_3;
		[SerializeField] SkillSprites BOOST_POWERUP_4;
		
		[SerializeField] SkillSprites GIVE_POWERUP_1;
		[SerializeField] SkillSprites GIVE_POWERUP_2;
		[SerializeField] SkillSprites GIVE_POWERUP_3;
		[SerializeField] SkillSprites GIVE_POWERUP_4;	
		
		[SerializeField] SkillSprites SPAWN_SELF;
		[SerializeField] SkillSprites SPAWN_CONTRARY;
		
		/// <summary>
		/// The currency, bounty, rush, discount and gift fields from here to the end of the list
		/// are also HeroSkill members. They are resolved from behaviour modifier entries exactly
		/// like the combat skills above.
		/// </summary>
		[SerializeField] SkillSprites IMPROVE_CURRENCY_1_PASSIVE;
		[SerializeField] SkillSprites IMPROVE_CURRENCY_1_ACTIVE;
		[SerializeField] SkillSprites IMPROVE_CURRENCY_1_COMBO;
		[SerializeField] SkillSprites IMPROVE_CURRENCY_2_BOUNTY;
		
		[SerializeField] SkillSprites IMPROVE_CURRENCY_1_PASIVE_OFFLINE;
		[SerializeField] SkillSprites IMPROVE_CURRENCY_2_PASIVE_OFFLINE;
		
		[SerializeField] SkillSprites IMPROVE_ALL_CURRENCIES;
		
		[SerializeField] SkillSprites IMPROVE_APPLE_BOUNTY;
		[SerializeField] SkillSprites IMPROVE_MEAD_BOUNTY;
		[SerializeField] SkillSprites IMPROVE_ALL_ITEMS_BOUNTY;
		[SerializeField] SkillSprites IMPROVE_CRITIC_BOUNTY;
		[SerializeField] SkillSprites IMPROVE_GEMS_BOUNTY;
		
		[SerializeField] SkillSprites IMPROVE_XP_BATTLE;
		[SerializeField] SkillSprites IMPROVE_PRESTIGE_BATTLE;

		[SerializeField] SkillSprites RUSH_LIFE;		
		[SerializeField] SkillSprites RUSH_REVIVE;
		
		[SerializeField] SkillSprites DISCOUNT_CURRENCY_1;
		[SerializeField] SkillSprites DISCOUNT_CURRENCY_2;
		[SerializeField] SkillSprites DISCOUNT_ALL_CURRENCIES;
		[SerializeField] SkillSprites DISCOUNT_GEMS;
		
		[SerializeField] SkillSprites GIFT_CURRENCY_2;
		[SerializeField] SkillSprites GIFT_APPLE;
		[SerializeField] SkillSprites IMPROVE_REWARD;	
		[SerializeField] SkillSprites GIFT_GEMS;	
		
		//========================================================================================

		override protected void Awake()
		{
			// This override adds nothing beyond the base call. Dropping that call would skip
			// whatever the Singleton base does in its own Awake.
			base.Awake();
		}

		/// <summary>
		/// Returns the sprite pair for a skill. Combat and passive skills are looked up through the
		/// behaviour modifier list and power-ups through the meta skill list, both by index into the
		/// economy data.
		/// </summary>
		public SkillSprites GetSkillSprite(HeroesManager.SkillType skillType, int skillIndex)
		{
			// Combat and Passive skills share one branch because both kinds are looked up by index
			// in the economy's behaviour modifier entries.
			if (skillType == HeroesManager.SkillType.Combat || skillType == HeroesManager.SkillType.Passive)
			{
				// Only the entry's Type string is used from here on. The index itself plays no
				// further part in choosing the sprite.
				string type = Managers.EconomyManager.Instance.GetBehaviourModifiers(skillIndex).Type;

				// The switch runs on the HeroSkill value that GetIndexSkillByName returns for the
				// type string. For example, a Type that resolves to HeroSkill.SPEED_SELF_HEROES
				// returns the SPEED_SELF_HEROES field, whatever sprites were assigned to it in the
				// inspector.
				switch (Managers.BehaviourModifiersManager.Instance.GetIndexSkillByName(type))
				{ 
					case BehaviourModifiersManager.HeroSkill.SPEED_SELF_ALLUNITS: return SPEED_SELF_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.SPEED_SELF_HEROES:   return SPEED_SELF_HEROES;
					case BehaviourModifiersManager.HeroSkill.SPEED_SELF_ALL:      return SPEED_SELF_ALL;
					case BehaviourModifiersManager.HeroSkill.SPEED_CONTRARY_ALLUNITS: return SPEED_CONTRARY_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.SPEED_CONTRARY_HEROES:   return SPEED_CONTRARY_HEROES;
					case BehaviourModifiersManager.HeroSkill.SPEED_CONTRARY_ALL:      return SPEED_CONTRARY_ALL;

					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_ALLUNITS: return HEALTH_SELF_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_HEROES:   return HEALTH_SELF_HEROES;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_ALL:      return HEALTH_SELF_ALL;
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_ALLUNITS: return HEALTH_CONTRARY_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_HEROES:   return HEALTH_CONTRARY_HEROES;
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_ALL:      return HEALTH_CONTRARY_ALL;

					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_ALLUNITS: return DAMAGE_SELF_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_HEROES:   return DAMAGE_SELF_HEROES;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_ALL:      return DAMAGE_SELF_ALL;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_ALLUNITS: return DAMAGE_CONTRARY_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_HEROES:   return DAMAGE_CONTRARY_HEROES;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_ALL:      return DAMAGE_CONTRARY_ALL;
				
					case BehaviourModifiersManager.HeroSkill.HEAL_SELF_ALLUNITS: return HEAL_SELF_ALLUNITS;
					case BehaviourModifiersManager.HeroSkill.HEAL_SELF_HEROES:   return HEAL_SELF_HEROES;
					case BehaviourModifiersManager.HeroSkill.HEAL_SELF_ALL:      return HEAL_SELF_ALL;
					
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_ALLUNITS_OFENSIVE: return HEALTH_SELF_ALLUNITS_OFENSIVE;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_HEROES_OFENSIVE:   return HEALTH_SELF_HEROES_OFENSIVE;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_ALL_OFENSIVE:      return HEALTH_SELF_ALL_OFENSIVE;
					
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_ALLUNITS_DEFENSIVE: return DAMAGE_SELF_ALLUNITS_DEFENSIVE;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_HEROES_DEFENSIVE:   return DAMAGE_SELF_HEROES_DEFENSIVE;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_ALL_DEFENSIVE:      return DAMAGE_SELF_ALL_DEFENSIVE;
					
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_SPEARMAN:  return DAMAGE_SELF_SPEARMAN;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_MAIDEN:    return DAMAGE_SELF_MAIDEN;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_SELF_WARRIOR:   return DAMAGE_SELF_WARRIOR;
					
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_SPEARMAN:  return HEALTH_SELF_SPEARMAN;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_MAIDEN:    return HEALTH_SELF_MAIDEN;
					case BehaviourModifiersManager.HeroSkill.HEALTH_SELF_WARRIOR:   return HEALTH_SELF_WARRIOR;
					
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_SPEARMAN:  return DAMAGE_CONTRARY_SPEARMAN;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_MAIDEN:    return DAMAGE_CONTRARY_MAIDEN;
					case BehaviourModifiersManager.HeroSkill.DAMAGE_CONTRARY_WARRIOR:   return DAMAGE_CONTRARY_WARRIOR;
					
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_SPEARMAN:  return HEALTH_CONTRARY_SPEARMAN;
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_MAIDEN:    return HEALTH_CONTRARY_MAIDEN;
					case BehaviourModifiersManager.HeroSkill.HEALTH_CONTRARY_WARRIOR:   return HEALTH_CONTRARY_WARRIOR;
					
					case BehaviourModifiersManager.HeroSkill.BLOCK_POWERUP_1:  return BLOCK_POWERUP_1;
					case BehaviourModifiersManager.HeroSkill.BLOCK_POWERUP_2:  return BLOCK_POWERUP_2;
					case BehaviourModifiersManager.HeroSkill.BLOCK_POWERUP_3:  return BLOCK_POWERUP_3;
					case BehaviourModifiersManager.HeroSkill.BLOCK_POWERUP_4:  return BLOCK_POWERUP_4;
					
					case BehaviourModifiersManager.HeroSkill.BOOST_POWERUP_1:  return BOOST_POWERUP_1;
					case BehaviourModifiersManager.HeroSkill.BOOST_POWERUP_2:  return BOOST_POWERUP_2;
					case BehaviourModifiersManager.HeroSkill.BOOST_POWERUP_3:  return BOOST_POWERUP_3;
					case BehaviourModifiersManager.HeroSkill.BOOST_POWERUP_4:  return BOOST_POWERUP_4;
					
					case BehaviourModifiersManager.HeroSkill.GIVE_POWERUP_1:  return GIVE_POWERUP_1;
					case BehaviourModifiersManager.HeroSkill.GIVE_POWERUP_2:  return GIVE_POWERUP_2;
					case BehaviourModifiersManager.HeroSkill.GIVE_POWERUP_3:  return GIVE_POWERUP_3;
					case BehaviourModifiersManager.HeroSkill.GIVE_POWERUP_4:  return GIVE_POWERUP_4;
					
					case BehaviourModifiersManager.HeroSkill.SPAWN_SELF:  return SPAWN_SELF;
					case BehaviourModifiersManager.HeroSkill.SPAWN_CONTRARY:  return SPAWN_CONTRARY;
					
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_1_PASSIVE:  return IMPROVE_CURRENCY_1_PASSIVE;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_1_ACTIVE:  return IMPROVE_CURRENCY_1_ACTIVE;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_1_COMBO:  return IMPROVE_CURRENCY_1_COMBO;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_2_BOUNTY:  return IMPROVE_CURRENCY_2_BOUNTY;
					
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_1_PASIVE_OFFLINE:  return IMPROVE_CURRENCY_1_PASIVE_OFFLINE;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CURRENCY_2_PASIVE_OFFLINE:  return IMPROVE_CURRENCY_2_PASIVE_OFFLINE;
					
					case BehaviourModifiersManager.HeroSkill.IMPROVE_ALL_CURRENCIES:  return IMPROVE_ALL_CURRENCIES;
					
					case BehaviourModifiersManager.HeroSkill.IMPROVE_APPLE_BOUNTY:  return IMPROVE_APPLE_BOUNTY;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_MEAD_BOUNTY:  return IMPROVE_MEAD_BOUNTY;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_ALL_ITEMS_BOUNTY:  return IMPROVE_ALL_ITEMS_BOUNTY;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_CRITIC_BOUNTY:  return IMPROVE_CRITIC_BOUNTY;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_GEMS_BOUNTY:  return IMPROVE_GEMS_BOUNTY;
					
					case BehaviourModifiersManager.HeroSkill.IMPROVE_XP_BATTLE:  return IMPROVE_XP_BATTLE;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_PRESTIGE_BATTLE:  return IMPROVE_PRESTIGE_BATTLE;

					case BehaviourModifiersManager.HeroSkill.RUSH_LIFE:  return RUSH_LIFE;
					case BehaviourModifiersManager.HeroSkill.RUSH_REVIVE:  return RUSH_REVIVE;
					
					case BehaviourModifiersManager.HeroSkill.DISCOUNT_CURRENCY_1:  return DISCOUNT_CURRENCY_1;
					case BehaviourModifiersManager.HeroSkill.DISCOUNT_CURRENCY_2:  return DISCOUNT_CURRENCY_2;
					case BehaviourModifiersManager.HeroSkill.DISCOUNT_ALL_CURRENCIES:  return DISCOUNT_ALL_CURRENCIES;
					case BehaviourModifiersManager.HeroSkill.DISCOUNT_GEMS:  return DISCOUNT_GEMS;
					
					case BehaviourModifiersManager.HeroSkill.GIFT_CURRENCY_2:  return GIFT_CURRENCY_2;
					case BehaviourModifiersManager.HeroSkill.GIFT_APPLE:  return GIFT_APPLE;
					case BehaviourModifiersManager.HeroSkill.IMPROVE_REWARD:  return IMPROVE_REWARD;
					case BehaviourModifiersManager.HeroSkill.GIFT_GEMS:  return GIFT_GEMS;

					// Any HeroSkill value without a case above ends here, so callers must be ready
					// for a null result rather than an exception.
					default: return null;
				}
			}
			else if (skillType == HeroesManager.SkillType.PowerUp)
			{
				// Power-ups come from a separate meta skill list, so the same skillIndex number
				// refers to a different entry here than in the combat and passive branch.
				string type = Managers.EconomyManager.Instance.GetMetaSkills(skillIndex).Type;

				// This Enum.Parse overload is case-sensitive and throws ArgumentException for text
				// that is neither a member name nor a number. "METEOR_POWERUP" parses, while
				// "meteor_powerup" throws before the switch is reached. A numeric string such as
				// "9" parses even when no member has that value, and then reaches the default
				// case.
				switch ((BehaviourModifiersManager.Powerups)System.Enum.Parse(typeof(BehaviourModifiersManager.Powerups), type))
				{
					case BehaviourModifiersManager.Powerups.DIVINE_HEALING_POWERUP : return DIVINE_HEALING_POWERUP;
					case BehaviourModifiersManager.Powerups.METEOR_POWERUP : return METEOR_POWERUP;
					case BehaviourModifiersManager.Powerups.POND_POISON_POWERUP : return POND_POISON_POWERUP;
					case BehaviourModifiersManager.Powerups.RESURRECTION_POWERUP : return RESURRECTION_POWERUP;
					// A numeric type string that parsed to a value without a member lands here and
					// yields null.
					default: return null;
				}
			}
			// Any SkillType other than Combat, Passive or PowerUp gets no lookup at all and
			// returns null.
			return null;
		}

		/// <summary>
		/// Gives the enum member name of a skill for analytics, using the same lookups as
		/// GetSkillSprite.
		/// </summary>
		public string GetSkillAnalName(HeroesManager.SkillType skillType, int skillIndex)
		{
			// Uses the same branching and the same lookups as GetSkillSprite, so the analytics
			// name and the sprite for a given skill always come from the same enum value.
			if (skillType == HeroesManager.SkillType.Combat || skillType == HeroesManager.SkillType.Passive)
			{
				string type = EconomyManager.Instance.GetBehaviourModifiers(skillIndex).Type;
				
				BehaviourModifiersManager.HeroSkill behaviourModifier = BehaviourModifiersManager.Instance.GetIndexSkillByName(type);
				// Enum.ToString gives the member name for a defined value. If GetIndexSkillByName
				// ever returned an undefined value, the digits of that value would be returned
				// instead.
				return behaviourModifier.ToString();
			}
			else if (skillType == HeroesManager.SkillType.PowerUp)
			{
				string type = EconomyManager.Instance.GetMetaSkills(skillIndex).Type;
				
				// As in GetSkillSprite, a type string that is not a Powerups member name or a
				// number throws here instead of returning null.
				BehaviourModifiersManager.Powerups powerup = (BehaviourModifiersManager.Powerups)System.Enum.Parse(typeof(BehaviourModifiersManager.Powerups), type);
				// For a defined member name this returns the same text as type. A numeric string
				// such as "1" comes back as the name of the member with that value, if one exists.
				return powerup.ToString();
			}
			
			// Other skill types have no analytics name, and null is returned.
			return null;
		}

		/// <summary>
		/// Maps the three icon color states to the inspector-set tints. Nothing here touches the
		/// economy or the other managers, so it can be called at any time.
		/// </summary>
		public Color GetSkillStateColor (SkillIconControl.ColorState colorState)
		{
			switch (colorState)
			{
			case SkillIconControl.ColorState.NEUTRAL:
				return NEUTRAL;
			case SkillIconControl.ColorState.AFECTTING_ALLY:
				return AFFECTING_ALLY;
			case SkillIconControl.ColorState.AFFECTING_ENEMY:
				return AFFECTING_ENEMY;
			default:
				// Any ColorState other than the three handled above gets plain white instead of
				// one of the serialized colors.
				return Color.white;
			}
		}

	}
}
