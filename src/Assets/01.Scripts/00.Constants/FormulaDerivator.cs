/*
 * Holds the game's balance formulas as static state and writes their results into PlayerData.
 * AwakeInit has to run before anything reads the tables, because it fills the level caps and the
 * 100-entry HP curve that GetHpPerCry and GetIncreaseHpPerCry index by level. The Calc_ methods
 * turn the current upgrade and skill levels into derived stats. They then store the jewel cost and
 * the required Tear_Level of the next level, which the CheckCondition_ methods later compare
 * against. In each skill case the ratio is written before the per-cry HP amount that depends on it
 * is recomputed.
 */
using UnityEngine;

public class FormulaDerivator : MonoBehaviour
{
	/// <summary>
	/// Highest reachable level per upgrade, indexed by UpgradeCategory; CheckCondition_Upgrade
	/// reports AlreadyMaxLvl for any nextLevel above it.
	/// </summary>
	public static int[] StarEnhanceMaxLvl = new int[(int)UpgradeCategory.Count];

	/// <summary>
	/// Highest reachable level per skill, indexed by SkillCategory and checked the same way by
	/// CheckCondition_Skill.
	/// </summary>
	public static int[] SkillMaxLvl = new int[(int)SkillCategory.Count];

	/// <summary>
	/// HP curve for levels 1 to 100, rounded up, used for tier 0 so the first hundred levels give
	/// whole numbers.
	/// </summary>
	public static int[] hpTable_Int = new int[100];

	/// <summary>
	/// Unrounded HP curve for levels 1 to 100, used for every tier above 0.
	/// </summary>
	public static float[] hpTable_Float = new float[100];

	public static void AwakeInit()
	{
		StarEnhanceMaxLvl[0] = 21;
		StarEnhanceMaxLvl[1] = 36;
		StarEnhanceMaxLvl[2] = 36;
		StarEnhanceMaxLvl[3] = 16;
		StarEnhanceMaxLvl[4] = 26;
		StarEnhanceMaxLvl[5] = 26;
		StarEnhanceMaxLvl[6] = 26;
		StarEnhanceMaxLvl[7] = 31;
		SkillMaxLvl[0] = 29;
		SkillMaxLvl[1] = 11;
		SkillMaxLvl[2] = 10;
		SkillMaxLvl[3] = 11;
		// Entry i holds level i+1; the float entry is computed first and the int entry is its
		// ceiling.
		for (int i = 0; i < 100; i++)
		{
			hpTable_Float[i] = GetHp(i + 1);
			hpTable_Int[i] = Mathf.CeilToInt(hpTable_Float[i]);
		}
		// These two int entries are overwritten after rounding, so they do not follow the ceiling
		// of the curve.
		hpTable_Int[11] = 21;
		hpTable_Int[19] = 37;
	}

	private static float GetHp(int level)
	{
		// Computes 10 × 1000^((level−1)/100): level 1 gives 10, level 51 about 316.2, and level
		// 101 exactly 10000. Because the value grows exactly 1000-fold every 100 levels, one
		// 100-entry table plus a tier count can cover any level.
		return Mathf.Pow(1000f, (level - 1) * 0.01f) * 10f;
	}

	public static SimpleHP GetHpPerCry(int level)
	{
		// Expects level ≥ 1. For example, level 250 gives index 249, tier 2 and step 49, so it
		// reads the level-50 entry paired with tier 2.
		int index = level - 1;
		int tier = index / 100;
		int step = index % 100;
		SimpleHP result;
		if (tier == 0)
		{
			result = new SimpleHP(hpTable_Int[step]);
		}
		else
		{
			result = new SimpleHP(hpTable_Float[step], tier);
		}
		return result;
	}

	public static void CalcHpPerCry_Processed()
	{
		SimpleHP simpleHP = PlayerData.hpPerCry_Original.Clone();
		// Active boosts add rather than multiply, since each contributes its ratio minus one.
		// Fever ratio 3 and Storm ratio 5 both active give 1 + 2 + 4 = 7, not 15. With neither
		// boost active the multiplier stays 1.
		int multiplier = 1;
		// The stored result reflects only the boosts running at call time, so it stays as computed
		// until this method runs again.
		if (BottomUIManager.instance.IsDuration(BottomUIType.FeverTear))
		{
			multiplier += PlayerData.skill_Fever_Ratio - 1;
		}
		if (BottomUIManager.instance.IsDuration(BottomUIType.StormTear))
		{
			multiplier += PlayerData.skill_Storm_Ratio - 1;
		}
		simpleHP.Mult(multiplier);
		PlayerData.hpPerCry_Processed = simpleHP;
	}

	public static SimpleHP GetIncreaseHpPerCry(int nextLevel)
	{
		int index = nextLevel - 1;
		int tier = index / 100;
		int step = index % 100;
		SimpleHP result;
		if (tier == 0)
		{
			// At step 0 the previous level lies in the lower tier, so the new entry is scaled by
			// 1000 into that tier's units before subtracting. For nextLevel 101 this gives 10×1000
			// − about 9332.5, which is about 667.5 at tier 0.
			if (step == 0)
			{
				result = new SimpleHP(hpTable_Int[step] * 1000 - hpTable_Int[step + 99]);
			}
			else
			{
				// Inside a tier both levels share units, so the gain is the plain difference of
				// adjacent entries.
				result = new SimpleHP(hpTable_Int[step] - hpTable_Int[step - 1]);
			}
		}
		else if (step == 0)
		{
			result = new SimpleHP(hpTable_Float[step] * 1000f - hpTable_Float[step + 99], tier - 1);
		}
		else
		{
			result = new SimpleHP(hpTable_Float[step] - hpTable_Float[step - 1], tier);
		}
		return result;
	}

	public static LevelUpCondition CheckCondition_Skill(SkillCategory type, int nextLevel)
	{
		// The checks run in a fixed order (max level, then unlock requirement, then jewel cost),
		// so only the first failing reason is returned.
		LevelUpCondition result = LevelUpCondition.CanLvlUp;
		if (nextLevel > SkillMaxLvl[(int)type])
		{
			result = LevelUpCondition.AlreadyMaxLvl;
		}
		else if ((type != SkillCategory.Spin && PlayerData.Tear_Level < PlayerData.skill_NeedLevel[(int)type]) || (type == SkillCategory.Spin && PlayerData.HeartHighestTier < PlayerData.Skill_Spin_Level))
		{
			// Spin is gated by HeartHighestTier reaching the current Spin level instead of by
			// Tear_Level; its skill_NeedLevel is left at 0.
			result = LevelUpCondition.ConditionNotSatisfied;
		}
		else if (PlayerData.Jewel < PlayerData.skill_Cost[(int)type])
		{
			result = LevelUpCondition.NotEnoughCost;
		}
		return result;
	}

	public static LevelUpCondition CheckCondition_Upgrade(UpgradeCategory type, int nextLevel)
	{
		// Same check order as the skills, but every upgrade is gated by Tear_Level.
		LevelUpCondition result = LevelUpCondition.CanLvlUp;
		if (nextLevel > StarEnhanceMaxLvl[(int)type])
		{
			result = LevelUpCondition.AlreadyMaxLvl;
		}
		else if (PlayerData.Tear_Level < PlayerData.upgrade_NeedLevel[(int)type])
		{
			result = LevelUpCondition.ConditionNotSatisfied;
		}
		else if (PlayerData.Jewel < PlayerData.upgrade_Cost[(int)type])
		{
			result = LevelUpCondition.NotEnoughCost;
		}
		return result;
	}

	public static void Calc_HpPerSecond()
	{
		// Only fairies with a level above 0 add their per-second HP. The new total replaces the
		// stored one before the UI refresh.
		SimpleHP total = new SimpleHP();
		for (int i = 0; i < Config.fairyVariarity; i++)
		{
			if (PlayerData.GetFairyLevel(i) > 0)
			{
				total.Add(PlayerData.fairy_HpPerSecond[i]);
			}
		}
		PlayerData.fairy_TotalHpPerSecond = total;
		CryingUISystem.instance.RefreshPerSecond();
	}

	public static void Calc_StarFlowerHpAmount()
	{
		// The result equals the original per-cry HP times skill_Star_Ratio, since the fresh total
		// starts empty.
		SimpleHP total = new SimpleHP();
		SimpleHP simpleHP = PlayerData.hpPerCry_Original.Clone();
		simpleHP.Mult(PlayerData.skill_Star_Ratio);
		total.Add(simpleHP);
		PlayerData.skill_StarHpPerSecond = total;
	}

	public static void Calc_SpinTearHpAmount()
	{
		// The amount per spin is the original per-cry HP times skill_Spin_Ratio, so it reflects
		// whatever ratio is stored when this runs.
		SimpleHP simpleHP = PlayerData.hpPerCry_Original.Clone();
		simpleHP.Mult(PlayerData.skill_Spin_Ratio);
		PlayerData.skill_SpinHpPerSpin = simpleHP;
	}

	public static void CalcAll_Upgrade()
	{
		for (int i = 0; i < (int)UpgradeCategory.Count; i++)
		{
			Calc_Upgrade((UpgradeCategory)i);
		}
	}

	public static void Calc_Upgrade(UpgradeCategory type)
	{
		// Each case turns the current level into one stat, then the cost and unlock level of
		// level+1 are stored. For example, TouchPerOneStar at level 3 gives 155 − 15 = 140.
		int upgradeLevel = PlayerData.GetUpgradeLevel((int)type);
		switch (type)
		{
		case UpgradeCategory.TouchPerOneStar:
			PlayerData.upgrade_TouchPerOneHeart = 155 - upgradeLevel * 5;
			break;
		case UpgradeCategory.MaxHeartInMain:
			PlayerData.upgrade_MaxHeartInMain = upgradeLevel + 4;
			break;
		case UpgradeCategory.MaxHeartInEvolution:
			PlayerData.upgrade_MaxHeartInEvolution = upgradeLevel + 4;
			break;
		case UpgradeCategory.AutoCreate:
			// At level 0, AutoCreate and HighSpeedCreate leave their stat unchanged. The evolution
			// and special rates are instead reset to 0.
			if (upgradeLevel != 0)
			{
				PlayerData.upgrade_AutoCreateCool = 190 - upgradeLevel * 10;
			}
			break;
		case UpgradeCategory.HighSpeedCreate:
			if (upgradeLevel != 0)
			{
				PlayerData.upgrade_HighSpeedCreateRate = 36 - upgradeLevel;
			}
			break;
		case UpgradeCategory.DoubleEvolution:
			if (upgradeLevel != 0)
			{
				PlayerData.upgrade_DoubleEvolutionRate = 31 - upgradeLevel;
			}
			else
			{
				PlayerData.upgrade_DoubleEvolutionRate = 0;
			}
			break;
		case UpgradeCategory.TripleEvolution:
			if (upgradeLevel != 0)
			{
				PlayerData.upgrade_TripleEvolutionRate = 31 - upgradeLevel;
			}
			else
			{
				PlayerData.upgrade_TripleEvolutionRate = 0;
			}
			break;
		case UpgradeCategory.SpecialHeart:
			if (upgradeLevel != 0)
			{
				PlayerData.upgrade_SpecialRate = 41 - upgradeLevel;
			}
			else
			{
				PlayerData.upgrade_SpecialRate = 0;
			}
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		// These run for unknown types too, writing cost and need level 0 after the error log.
		SetCost_Upgrade(type, upgradeLevel + 1);
		SetUnlockLvl_Upgrade(type, upgradeLevel + 1);
	}

	public static void CalcAll_Skill()
	{
		for (int i = 0; i < (int)SkillCategory.Count; i++)
		{
			Calc_Skill((SkillCategory)i);
		}
	}

	public static void Calc_Skill(SkillCategory type)
	{
		// Stays 0 only for an unknown type.
		int nextLevel = 0;
		switch (type)
		{
		case SkillCategory.Spin:
			nextLevel = PlayerData.Skill_Spin_Level + 1;
			// Cooldown is two linear pieces: level 15 gives 620 − 300 = 320 and level 16 gives 470
			// − 160 = 310. It drops 20 per level, then 10.
			if (PlayerData.Skill_Spin_Level <= 15)
			{
				PlayerData.skill_Spin_Cool = 620 - PlayerData.Skill_Spin_Level * 20;
			}
			else
			{
				PlayerData.skill_Spin_Cool = 470 - PlayerData.Skill_Spin_Level * 10;
			}
			PlayerData.skill_Spin_Duration = 30 + PlayerData.Skill_Spin_Level * 30;
			PlayerData.skill_Spin_Ratio = PlayerData.Skill_Spin_Level + 2;
			Calc_SpinTearHpAmount();
			break;
		case SkillCategory.Fever:
			nextLevel = PlayerData.Skill_Fever_Level + 1;
			// Level 6 gives 1000 and level 7 gives 900, so it drops 200 per level, then 100.
			if (PlayerData.Skill_Fever_Level <= 6)
			{
				PlayerData.skill_Fever_Cool = 2200 - PlayerData.Skill_Fever_Level * 200;
			}
			else
			{
				PlayerData.skill_Fever_Cool = 1600 - PlayerData.Skill_Fever_Level * 100;
			}
			PlayerData.skill_Fever_Duration = PlayerData.Skill_Fever_Level;
			// Ratio is level + 1, so while Fever is active it adds exactly its level to the
			// processed multiplier.
			PlayerData.skill_Fever_Ratio = PlayerData.Skill_Fever_Level + 1;
			CalcHpPerCry_Processed();
			break;
		case SkillCategory.Star:
			nextLevel = PlayerData.Skill_Star_Level + 1;
			// Level 7 gives 8 and level 8 gives 7, so it drops 2 per level, then 1.
			if (PlayerData.Skill_Star_Level <= 7)
			{
				PlayerData.skill_Star_Cool = 22 - PlayerData.Skill_Star_Level * 2;
			}
			else
			{
				PlayerData.skill_Star_Cool = 15 - PlayerData.Skill_Star_Level;
			}
			PlayerData.skill_Star_Ratio = 5 + PlayerData.Skill_Star_Level * 5;
			PlayerData.skill_Star_Duration = PlayerData.Skill_Star_Level;
			Calc_StarFlowerHpAmount();
			break;
		case SkillCategory.Storm:
			nextLevel = PlayerData.Skill_Storm_Level + 1;
			PlayerData.skill_Storm_Cool = 27 - PlayerData.Skill_Storm_Level * 2;
			PlayerData.skill_Storm_Duration = PlayerData.Skill_Storm_Level;
			// While Storm is active it adds 3 + level to the processed multiplier.
			PlayerData.skill_Storm_Ratio = 4 + PlayerData.Skill_Storm_Level;
			CalcHpPerCry_Processed();
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		SetCost_Skill(type, nextLevel);
		SetUnlockLvl_Skill(type, nextLevel);
	}

	public static SimpleHP GetCost_Tear(int currentLevel)
	{
		// Tear cost is the HP per cry at the current level times the bracket multiplier; level 5
		// gives hpPerCry(5) × 100.
		return GetHpPerCry(currentLevel).Mult(GetCostMultiplier(currentLevel));
	}

	public static SimpleHP GetCost_Fairy(int fairyIndex, int currentFairyLevel)
	{
		// The fairy's level is offset by its unlock level on the HP curve, while the bracket
		// multiplier uses the fairy's own level and is doubled.
		return GetHpPerCry(Config.fairy_UnlockLevel[fairyIndex] + currentFairyLevel).Mult(GetCostMultiplier(currentFairyLevel) * 2);
	}

	public static SimpleHP GetCost_Heart(int heartIndex, int currentHeartLevel)
	{
		// Same as fairies, but offset by the heart's start level and tripled.
		return GetHpPerCry(PlayerData.GetStartHeartLevel(heartIndex) + currentHeartLevel).Mult(GetCostMultiplier(currentHeartLevel) * 3);
	}

	private static int GetCostMultiplier(int currentLevel)
	{
		// Brackets: up to 10 gives 100, 20 gives 200, 50 gives 400, and 100 gives 600. From 101 to
		// 600 it adds 400 per full hundred (350 gives 1800, 600 gives 2600). From 601 to 1000 it
		// adds 200 per hundred on top of 1600 (601 gives 2800, 1000 gives 3400). Above 1000 it is
		// 3600.
		int result = 0;
		if (currentLevel <= 10)
		{
			result = 100;
		}
		else if (currentLevel <= 20)
		{
			result = 200;
		}
		else if (currentLevel <= 50)
		{
			result = 400;
		}
		else if (currentLevel <= 100)
		{
			result = 600;
		}
		else if (currentLevel <= 600)
		{
			result = (currentLevel - 1) / 100 * 400 + 600;
		}
		else if (currentLevel <= 1000)
		{
			result = (currentLevel - 1) / 100 * 200 + 1600;
		}
		else
		{
			result = 3600;
		}
		return result;
	}

	private static void SetCost_Upgrade(UpgradeCategory type, int nextLevel)
	{
		// Cost in jewels of buying nextLevel, a piecewise linear function per category. For
		// TouchPerOneStar, level 1 costs 0, 5 costs 40, 6 costs 60 and 9 costs 150.
		int cost = 0;
		switch (type)
		{
		case UpgradeCategory.TouchPerOneStar:
			if (nextLevel <= 5)
			{
				cost = nextLevel * 10 - 10;
			}
			else if (nextLevel <= 8)
			{
				cost = nextLevel * 20 - 60;
			}
			else
			{
				cost = nextLevel * 50 - 300;
			}
			break;
		case UpgradeCategory.MaxHeartInMain:
		case UpgradeCategory.MaxHeartInEvolution:
			if (nextLevel == 2)
			{
				cost = 5;
			}
			else if (nextLevel <= 12)
			{
				cost = nextLevel * 10 - 20;
			}
			else if (nextLevel <= 22)
			{
				cost = nextLevel * 20 - 140;
			}
			else
			{
				cost = nextLevel * 50 - 800;
			}
			break;
		case UpgradeCategory.AutoCreate:
			if (nextLevel == 1)
			{
				cost = 5;
			}
			else if (nextLevel <= 4)
			{
				cost = nextLevel * 10 - 10;
			}
			else if (nextLevel <= 6)
			{
				cost = nextLevel * 20 - 50;
			}
			else if (nextLevel <= 9)
			{
				cost = nextLevel * 50 - 250;
			}
			else
			{
				cost = nextLevel * 100 - 700;
			}
			break;
		case UpgradeCategory.HighSpeedCreate:
			if (nextLevel == 1)
			{
				cost = 5;
			}
			else if (nextLevel <= 11)
			{
				cost = nextLevel * 10 - 10;
			}
			else if (nextLevel <= 21)
			{
				cost = nextLevel * 20 - 120;
			}
			else
			{
				cost = nextLevel * 50 - 750;
			}
			break;
		case UpgradeCategory.DoubleEvolution:
			if (nextLevel <= 10)
			{
				cost = nextLevel * 10;
			}
			else if (nextLevel <= 20)
			{
				cost = nextLevel * 20 - 100;
			}
			else
			{
				cost = nextLevel * 50 - 700;
			}
			break;
		case UpgradeCategory.TripleEvolution:
			if (nextLevel <= 8)
			{
				cost = nextLevel * 10 + 20;
			}
			else if (nextLevel <= 18)
			{
				cost = nextLevel * 20 - 60;
			}
			else
			{
				cost = nextLevel * 50 - 600;
			}
			break;
		case UpgradeCategory.SpecialHeart:
			if (nextLevel <= 6)
			{
				cost = nextLevel * 10 + 40;
			}
			else
			{
				cost = nextLevel * 20 - 20;
			}
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		PlayerData.upgrade_Cost[(int)type] = cost;
	}

	private static void SetCost_Skill(SkillCategory type, int nextLevel)
	{
		// Star costs a flat 100 per level, while Fever and Storm have fixed prices for levels 1
		// and 2 and are linear after that.
		int cost = 0;
		switch (type)
		{
		case SkillCategory.Spin:
			if (nextLevel <= 11)
			{
				cost = nextLevel * 20 - 20;
			}
			else if (nextLevel <= 27)
			{
				cost = nextLevel * 50 - 350;
			}
			else
			{
				cost = nextLevel * 100 - 1700;
			}
			break;
		case SkillCategory.Fever:
			if (nextLevel == 1)
			{
				cost = 20;
			}
			else if (nextLevel == 2)
			{
				cost = 50;
			}
			else
			{
				cost = nextLevel * 100 - 200;
			}
			break;
		case SkillCategory.Star:
			cost = nextLevel * 100;
			break;
		case SkillCategory.Storm:
			if (nextLevel == 1)
			{
				cost = 200;
			}
			else if (nextLevel == 2)
			{
				cost = 250;
			}
			else
			{
				cost = nextLevel * 100;
			}
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		PlayerData.skill_Cost[(int)type] = cost;
	}

	private static void SetUnlockLvl_Upgrade(UpgradeCategory type, int nextLevel)
	{
		// The Tear_Level needed to buy nextLevel; categories that keep 0 are not gated by
		// Tear_Level for any non-negative level.
		int needLevel = 0;
		switch (type)
		{
		case UpgradeCategory.TouchPerOneStar:
			if (nextLevel == 2)
			{
				needLevel = 5;
			}
			else if (nextLevel <= 5)
			{
				needLevel = nextLevel * 10 - 20;
			}
			else
			{
				needLevel = nextLevel * 50 - 250;
			}
			break;
		case UpgradeCategory.MaxHeartInMain:
		case UpgradeCategory.MaxHeartInEvolution:
		case UpgradeCategory.SpecialHeart:
			break;
		case UpgradeCategory.AutoCreate:
			if (nextLevel == 1)
			{
				needLevel = 20;
			}
			else if (nextLevel == 2)
			{
				needLevel = 30;
			}
			else
			{
				needLevel = nextLevel * 50 - 100;
			}
			break;
		case UpgradeCategory.HighSpeedCreate:
		case UpgradeCategory.DoubleEvolution:
			if (nextLevel <= 8)
			{
				needLevel = nextLevel * 10 + 20;
			}
			else if (nextLevel < 18)
			{
				needLevel = nextLevel * 20 - 120;
			}
			else
			{
				needLevel = nextLevel * 50 - 750;
			}
			break;
		case UpgradeCategory.TripleEvolution:
			if (nextLevel <= 6)
			{
				needLevel = nextLevel * 10 + 40;
			}
			else if (nextLevel < 15)
			{
				needLevel = nextLevel * 20 - 20;
			}
			else
			{
				needLevel = nextLevel * 50 - 500;
			}
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		PlayerData.upgrade_NeedLevel[(int)type] = needLevel;
	}

	private static void SetUnlockLvl_Skill(SkillCategory type, int nextLevel)
	{
		// Spin keeps 0 because CheckCondition_Skill gates it by HeartHighestTier, not by this
		// value.
		int needLevel = 0;
		switch (type)
		{
		case SkillCategory.Spin:
			break;
		case SkillCategory.Fever:
			if (nextLevel == 1)
			{
				needLevel = 10;
			}
			else if (nextLevel == 2)
			{
				needLevel = 50;
			}
			else
			{
				needLevel = nextLevel * 100 - 200;
			}
			break;
		case SkillCategory.Star:
			needLevel = nextLevel * 100;
			break;
		case SkillCategory.Storm:
			if (nextLevel == 1)
			{
				needLevel = 200;
			}
			else if (nextLevel == 2)
			{
				needLevel = 250;
			}
			else
			{
				needLevel = nextLevel * 100;
			}
			break;
		default:
			Debug.LogError("Error - Unknown Type : " + type);
			break;
		}
		PlayerData.skill_NeedLevel[(int)type] = needLevel;
	}
}
