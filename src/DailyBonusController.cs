/*
 * Runs a daily reward screen whose progress is kept in PlayerPrefs. ShowDaily uses the stored
 * claim date to decide whether to open the panel, then starts the CheckTime coroutine. CheckTime
 * restores or resets the streak, waits for TSVManager's reward tables and fills the buttons.
 * ClaimReward pays the current slot through ShopManager or unlocks a car, stores the advanced
 * count and a timestamp, and returns to the main menu. GetReward sets the shared bonusType field
 * as a side effect, so callers read that field right after calling it.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusController : MonoBehaviour
{
	public enum RewardType
	{
		Soft,
		Hard,
		Car
	}

	/// <summary>
	/// Overwritten by every GetReward call, so it holds the type of the last slot asked for.
	/// </summary>
	private RewardType bonusType;

	public MenuController menuController;

	public DailyBonusButton[] buttons;

	public DailyBonusButton carButton;

	[SerializeField]
	private Sprite[] rewardSprites;

	/// <summary>
	/// Stays 0 until CheckTime sets it, so an earlier GetReward rounds soft and hard amounts to 0
	/// and falls through to the car ID.
	/// </summary>
	private float multiplier;

	/// <summary>
	/// Claims made in the current streak. It is never wrapped, so the slot index is always day %
	/// maxDays.
	/// </summary>
	private int day;

	/// <summary>
	/// Count of completed full cycles, which raises the multiplier and the shown day numbers.
	/// </summary>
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
	/// ClaimReward stores the date with its time of day, so a claim at 10:00 today parses later
	/// than today's midnight and keeps the panel hidden until tomorrow. An unparsable string
	/// becomes DateTime.MinValue and shows the panel.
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
			// todayDate is midnight: a claim yesterday at 10:00 gives 14 hours and keeps the
			// streak, while one two days ago at 10:00 gives 38 hours and resets both counts.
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
		// Read after the reset, so a broken streak also brings the multiplier back to 1.
		comboCount = PlayerPrefs.GetInt("dailyComboCount", 0);
		// Polls once per frame, so no GetReward call runs before the tables are ready.
		while (!TSVManager.instance.IsDailyRewardDataReady)
		{
			yield return null;
		}
		// For example, comboCount 2 with a week multiplier of 0.5 gives 2.0, doubling soft and
		// hard amounts.
		multiplier = 1f + comboCount * TSVManager.instance.WeekMultiplier(0);
		UpdateButtons();
	}

	private int GetReward(int dayIndex)
	{
		// Table rows are 1-based, hence dayIndex + 1; multiplier 1.5 with 100 soft gives 150.
		int reward = Mathf.RoundToInt(multiplier * TSVManager.instance.DailyRewardSoft(dayIndex + 1));
		bonusType = RewardType.Soft;
		if (reward <= 0)
		{
			reward = Mathf.RoundToInt(multiplier * TSVManager.instance.DailyRewardHard(dayIndex + 1));
			bonusType = RewardType.Hard;
		}
		if (reward <= 0)
		{
			// A car is one car, whatever the multiplier.
			reward = TSVManager.instance.DailyRewardCarID(dayIndex + 1);
			bonusType = RewardType.Car;
		}
		return reward;
	}

	public void ClaimReward()
	{
		// Called first only to refresh bonusType, because UpdateButtons leaves it at the last
		// slot's type.
		GetReward(day % maxDays);
		if (bonusType == RewardType.Soft)
		{
			// Claiming the last slot of a cycle raises the combo that the next CheckTime reads.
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
		// Together with the timestamp, this lets tomorrow's CheckTime resume at the next slot.
		PlayerPrefs.SetInt("dailyRewardCount", day + 1);
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
		menuController.OpenMainMenu();
	}

	private void UpdateButtons()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			// GetReward(i) runs before bonusType is checked, so the branch matches this slot.
			buttons[i].rewardText.text = GetReward(i).ToString();
			if (bonusType != RewardType.Car)
			{
				// Sprites are indexed by enum order: Soft 0, Hard 1.
				buttons[i].rewardSprite.sprite = rewardSprites[(int)bonusType];
			}
			else
			{
				int carIndex = GetReward(i);
				buttons[i].rewardSprite.gameObject.transform.localScale = new Vector3(42f, 42f, 1f);
				buttons[i].rewardText.text = CarsData.instance.cars[carIndex].displayName;
				buttons[i].rewardSprite.sprite = CarsData.instance.cars[carIndex].carSprite;
			}
			// Numbering continues across cycles: with 7 buttons and comboCount 1, the first button
			// reads Day 8.
			buttons[i].dayText.text = "Day " + (i + comboCount * maxDays + 1).ToString();
			buttons[i].SetUsed(i < day % maxDays);
			buttons[i].SetActive(i == day % maxDays);
		}
	}
}
