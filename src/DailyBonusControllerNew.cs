/*
 * Builds and pays out a daily reward streak stored in PlayerPrefs. ShowDaily checks the saved
 * claim date and, when a reward is due, opens the panel and starts CheckTime. CheckTime keeps or
 * resets the streak, waits until TSVManager's tables load, computes the combo multiplier and fills
 * each button. ClaimReward credits currency or unlocks a car, then saves the next count and the
 * claim time. GetReward writes the public bonusType field on every call, and the other methods
 * depend on that side effect.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusControllerNew : MonoBehaviour
{
	public enum RewardType
	{
		Soft,
		Hard,
		Car
	}

	/// <summary>
	/// Reflects only the most recent GetReward call, whichever slot that was.
	/// </summary>
	public RewardType bonusType;

	public MenuController menuController;

	public DailyBonusButtonNew[] buttons;

	public DailyBonusButtonNew carButton;

	[SerializeField]
	private Sprite[] rewardSprites;

	/// <summary>
	/// Set by CheckTime to 1 plus comboCount times the week bonus. At its default of 0, soft and
	/// hard amounts round to 0.
	/// </summary>
	private float multiplier;

	/// <summary>
	/// Unwrapped claim count for the streak; slots are picked with day % maxDays.
	/// </summary>
	private int day;

	private int comboCount;

	public int maxDays
	{
		get
		{
			return buttons.Length;
		}
	}

	public void StartCheckingTime()
	{
		StartCoroutine(CheckTime());
	}

	/// <summary>
	/// The saved date includes a time of day, so a claim made today sorts after DateTime.Today and
	/// no panel appears until the next day.
	/// </summary>
	public bool ShowDaily()
	{
		bool result = false;
		string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		if (dailyLastDate == string.Empty)
		{
			result = true;
		}
		else
		{
			string lastActivity = PlayerPrefs.GetString("lastActivity", string.Empty);
			DateTime lastDate;
			DateTime.TryParse(dailyLastDate, out lastDate);
			if (lastActivity == string.Empty)
			{
				if (lastDate <= DateTime.Today)
				{
					result = true;
				}
			}
			else
			{
				DateTime lastActivityDate;
				DateTime.TryParse(lastActivity, out lastActivityDate);
				if (lastActivityDate <= DateTime.Now && lastDate <= DateTime.Today)
				{
					result = true;
				}
			}
		}
		if (result)
		{
			gameObject.SetActive(true);
			StartCheckingTime();
		}
		return result;
	}

	private IEnumerator CheckTime()
	{
		day = 0;
		DateTime todayDate = DateTime.Today;
		string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		if (dailyLastDate != string.Empty)
		{
			DateTime lastDate;
			DateTime.TryParse(dailyLastDate, out lastDate);
			// Example: a claim yesterday at 22:00 gives 2 hours to today's midnight and keeps the
			// streak. A claim three days ago resets the reward and combo counts.
			TimeSpan timeSpan = todayDate.Subtract(lastDate);
			if (todayDate > lastDate && timeSpan <= new TimeSpan(1, 0, 0, 0, 0))
			{
				day = PlayerPrefs.GetInt("dailyRewardCount", 0);
			}
			else
			{
				PlayerPrefs.SetInt("dailyRewardCount", 0);
				PlayerPrefs.SetInt("dailyComboCount", 0);
			}
		}
		// Read after a possible reset, so a lost streak returns the multiplier to 1.
		comboCount = PlayerPrefs.GetInt("dailyComboCount", 0);
		// Waits one frame at a time until the tables load, because GetReward needs them.
		while (!TSVManager.instance.IsDailyRewardDataReady)
		{
			yield return null;
		}
		multiplier = 1f + comboCount * TSVManager.instance.WeekMultiplier(0);
		UpdateButtons();
	}

	private int GetReward(int dayIndex)
	{
		// The table is asked for row dayIndex + 1. The soft amount is tried first, then hard, then
		// a car ID.
		int reward = Mathf.RoundToInt(multiplier * TSVManager.instance.DailyRewardSoft(dayIndex + 1));
		bonusType = RewardType.Soft;
		if (reward <= 0)
		{
			reward = Mathf.RoundToInt(multiplier * TSVManager.instance.DailyRewardHard(dayIndex + 1));
			bonusType = RewardType.Hard;
		}
		if (reward <= 0)
		{
			reward = TSVManager.instance.DailyRewardCarID(dayIndex + 1);
			bonusType = RewardType.Car;
		}
		return reward;
	}

	public void ClaimReward()
	{
		// Refreshes bonusType for the current slot before branching on it.
		GetReward(day % maxDays);
		if (bonusType == RewardType.Soft)
		{
			// Finishing the final slot adds one to the stored combo, which scales later rewards.
			if (day % maxDays == maxDays - 1)
			{
				PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
				ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
			}
			else
			{
				ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.soft);
			}
		}
		else if (bonusType == RewardType.Hard)
		{
			if (day % maxDays == maxDays - 1)
			{
				PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
				ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
			}
			else
			{
				ShopManager.instance.CreditBalance(GetReward(day % maxDays), ShopManager.CurrencyType.hard);
			}
		}
		else if (bonusType == RewardType.Car)
		{
			int carIndex = GetReward(day % maxDays);
			CarInfo carInfo = CarsData.carsInfo[carIndex];
			carInfo.available = true;
			carInfo.Save();
		}
		PlayerPrefs.SetInt("dailyRewardCount", day + 1);
		// DateTime.Now keeps the hour, which is what hides the panel for the rest of the day in
		// ShowDaily.
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
		menuController.OpenMainMenu();
	}

	private void UpdateButtons()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			// This call sets bonusType for slot i before the branch below reads it.
			buttons[i].rewardText.text = GetReward(i).ToString();
			if (bonusType != RewardType.Car)
			{
				buttons[i].rewardSprite.sprite = rewardSprites[(int)bonusType];
			}
			else
			{
				int carIndex = GetReward(i);
				buttons[i].rewardText.text = CarsData.instance.cars[carIndex].displayName;
				// Cars use a separate rewardCar image, so the currency sprite is hidden.
				buttons[i].rewardSprite.gameObject.SetActive(false);
				buttons[i].rewardCar.sprite = CarsData.instance.cars[carIndex].carSprite;
			}
			// The localized format receives the overall day number; with 5 buttons and comboCount
			// 2, slot 0 shows 11.
			buttons[i].dayText.text = string.Format(MIVEFEN.Localization.LocalizationManager.GetText("dailyRewards_day"), (i + comboCount * maxDays + 1).ToString());
			// Earlier slots are marked used and only the current slot is active.
			buttons[i].SetUsed(i < day % maxDays);
			buttons[i].SetActive(i == day % maxDays);
		}
	}
}
