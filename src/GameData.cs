/*
 * Stores player progress in PlayerPrefs under fixed string keys and derives totals from it.
 * SetData only ever raises stored values, so writing a lower value does nothing. Total stars are
 * summed over every level's stars and cached in a static field until some level's stars go up.
 * Tower and upgrade availability are computed from finished levels and total stars. LevelStars
 * uses the two-argument methods and other keys the one-argument ones; the wrong pairing throws.
 */
using UnityEngine;

public enum DataKey
{
	LevelFinished,
	TotalStars,
	LevelStars,
	TowerOpened,
	UpgradeOpened,
	DeveloperRateUsShowed,
	DeveloperCommunityJoinShowed,
	NoAd
}

public class GameData
{
	/// <summary>
	/// -1 means not computed yet; any other value is returned as it is.
	/// </summary>
	private static int TotalStarsSavedValue = -1;

	private static int CalculateTotalStars()
	{
		int numberOfStars = 0;
		for (int i = 1; i <= Constants.LEVELS_COUNT; i++)
		{
			numberOfStars += GetData(DataKey.LevelStars, i);
		}
		TotalStarsSavedValue = numberOfStars;
		return numberOfStars;
	}

	public static int GetData(DataKey key)
	{
		switch(key)
		{
		case DataKey.LevelFinished:
			return PlayerPrefs.GetInt("LevelFinished", 0);

		case DataKey.TotalStars:
			if (TotalStarsSavedValue != -1)
			{
				return TotalStarsSavedValue;
			}

			return CalculateTotalStars();

		case DataKey.TowerOpened:
			// Counts down from 4 towers while the next level to play is below the level that tower
			// needs. For example, if tower 4 needed level 8 and tower 3 level 5, having finished
			// level 6 (cur 7) gives 3.
			int cur = GetData(DataKey.LevelFinished) + 1;
			int towers = 4;
			while (cur < Constants.GetLevelNeededForTower(towers))
			{
				towers--;
			}
			return towers;

		case DataKey.UpgradeOpened:
			int stars = GetData(DataKey.TotalStars);
			// Same countdown for upgrade levels, starting from 5 and checked against total stars.
			int level = 5;
			while (stars < Constants.GetStarsNeededForTowerUpgrade(level))
			{
				level--;
			}
			return level;

		case DataKey.DeveloperRateUsShowed:
			 return PlayerPrefs.GetInt("DeveloperRateUsShowed", 0);

		case DataKey.DeveloperCommunityJoinShowed:
			return PlayerPrefs.GetInt("DeveloperCommunityJoinShowed", 0);

		case DataKey.NoAd:
			return PlayerPrefs.GetInt("NoAd", 0);

		default:
			throw new System.Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
		}

	}

	public static int GetData(DataKey key, int additionalData)
	{
		switch(key)
		{
		case DataKey.LevelStars:
			return PlayerPrefs.GetInt("LevelStars" + additionalData.ToString(), 0);
		}
		throw new System.Exception("Try GetData(DataKey key) method");

	}

	public static void SetData(DataKey key, int value)
	{
		switch(key)
		{
		case DataKey.LevelFinished:

			// Only raises the value: with 5 saved, setting 3 leaves 5.
			if (GetData(key) < value)
			{
				PlayerPrefs.SetInt("LevelFinished", value);
			}
			break;

		case DataKey.DeveloperRateUsShowed:
			if (GetData(key) < value)
			{
				PlayerPrefs.SetInt("DeveloperRateUsShowed", value);
			}
			break;

		case DataKey.DeveloperCommunityJoinShowed:
			if (GetData(key) < value)
			{
				PlayerPrefs.SetInt("DeveloperCommunityJoinShowed", value);
			}
			break;

		case DataKey.NoAd:
			if (GetData(key) < value)
			{
				PlayerPrefs.SetInt("NoAd", value);
			}
			break;

		case DataKey.TotalStars:
		case DataKey.TowerOpened:
		case DataKey.UpgradeOpened:
			throw new System.Exception("This property is read only");

		default:
			throw new System.Exception("Need additionalData. Try GetData(DataKey key, int additionalData) method");
		}
	}

	public static void SetData(DataKey key, int additionalData, int value)
	{
		switch(key)
		{
		case DataKey.LevelStars:
			if (GetData(key, additionalData) < value)
			{
				PlayerPrefs.SetInt("LevelStars" + additionalData.ToString(), value);
				// Forces the next TotalStars read to recount.
				TotalStarsSavedValue = -1;
			}
			break;
		default:
			throw new System.Exception("Try GetData(DataKey key) method");
		}
	}


}
