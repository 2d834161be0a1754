/*
 * Stores one car's saved progress and customization, and persists it as a single
 * semicolon-separated string in PlayerPrefs under the car's name. Load builds an instance from a
 * CarsData car entry. It parses the saved string when one exists, and otherwise falls back to
 * defaults, some of them from TSVManager rows. Save writes the fields back in the same order that
 * Load reads them. IsAvailable reads only the unlock flag, without building an instance.
 */
using UnityEngine;

public class CarInfo
{
	public string name;
	public int color;
	public int decal;
	public int decalColor;
	public int speed;
	public int steer;
	public int brake;
	public int races;
	public int lives;
	public int totalLives;
	public int extraTime;
	public float nearMissBonus;
	public float speedingBonus;
	public float wrongWayBonus;
	public float displayDuration;
	/// <summary>
	/// One flag per paint color and one per decal of the car, sized by Load from the car data's
	/// paintColors and decals; true marks an owned entry.
	/// </summary>
	public bool[] colors;
	public bool[] decals;
	public bool available;
	public static readonly char CAR_INFO_SEPARATOR = ';';

	/// <summary>
	/// Field order: indexes 0 to 12 are the numbers from color to wrongWayBonus, 13 is available as
	/// 1 or 0, 14 is displayDuration, then one 1 or 0 per color, then one per decal. With 2 colors
	/// and 1 decal the string has 18 fields and the decal flag sits at index 17. colors and decals
	/// must already be set, as Load does.
	/// </summary>
	public void Save()
	{
		//creating the string to represent all the data on the car separated by semicolon
		string s = color.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += decal.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += decalColor.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += speed.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += steer.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += brake.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += races.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += lives.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += totalLives.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += extraTime.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += nearMissBonus.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += speedingBonus.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += wrongWayBonus.ToString();
		s += CAR_INFO_SEPARATOR;//semicolon
		s += available ? "1" : "0";
		s += CAR_INFO_SEPARATOR;//semicolon
		s += displayDuration.ToString();
		for (int i = 0; i < colors.Length; ++i)
		{
			s += CAR_INFO_SEPARATOR;//semicolon
			s += colors[i] ? "1" : "0";
		}
		for (int i = 0; i < decals.Length; ++i)
		{
			s += CAR_INFO_SEPARATOR;//semicolon
			s += decals[i] ? "1" : "0";
		}

		// The car's name is the key, so Load and IsAvailable must look it up under the same name.
		PlayerPrefs.SetString(name, s);// Save CarInfo data
	}

	/// <summary>
	/// This function creates a CarInfo object by reading the data from PlayerPrefs
	/// </summary>
	/// <returns>The newly created CarInfo</returns>
	public static CarInfo Load(CarsData.CarData carData)
	{
		CarInfo carInfo = new CarInfo();

		carInfo.name = carData.name;
		carInfo.colors = new bool[carData.paintColors.Length];
		carInfo.decals = new bool[carData.decals.Length];
		string savedData = PlayerPrefs.GetString(carData.name, string.Empty);
		if (savedData != string.Empty)
		{
			string[] s = savedData.Split(CAR_INFO_SEPARATOR);// split the combined string by the semicolons
			// A field that fails to parse leaves 0 in its target, since TryParse writes the
			// default value on failure.
			int.TryParse(s[0], out carInfo.color);
			int.TryParse(s[1], out carInfo.decal);
			int.TryParse(s[2], out carInfo.decalColor);
			int.TryParse(s[3], out carInfo.speed);
			int.TryParse(s[4], out carInfo.steer);
			int.TryParse(s[5], out carInfo.brake);
			int.TryParse(s[6], out carInfo.races);
			int.TryParse(s[7], out carInfo.lives);
			int.TryParse(s[8], out carInfo.totalLives);
			int.TryParse(s[9], out carInfo.extraTime);
			float.TryParse(s[10], out carInfo.nearMissBonus);
			float.TryParse(s[11], out carInfo.speedingBonus);
			float.TryParse(s[12], out carInfo.wrongWayBonus);
			int availableValue;
			int.TryParse(s[13], out availableValue);
			// Here the car is unlocked only when the stored value is exactly 1.
			carInfo.available = availableValue == 1;
			float.TryParse(s[14], out carInfo.displayDuration);
			int countI = carInfo.colors.Length;
			for (int i = 0; i < carInfo.colors.Length; ++i)
			{
				// Color flags missing from the end of the saved string become false.
				if(i < countI && (15 + i) < s.Length)
				{
					int colorI = 0;
					int.TryParse(s[15 + i], out colorI);
					carInfo.colors[i] = (colorI == 1);
				}
				else
				{
					carInfo.colors[i] = false;
				}
			}
			int countD = carInfo.decals.Length;
			for (int i = 0; i < carInfo.decals.Length; ++i)
			{
				// Decal flags begin right after the color flags, at index 15 plus the number of
				// colors.
				if (i < countD && (15 + countI + i) < s.Length)
				{
					int decalI = 0;
					int.TryParse(s[(15 + countI) + i], out decalI);
					carInfo.decals[i] = (decalI == 1);
				}
				else
				{
					carInfo.decals[i] = false;
				}
			}
		}
		else
		{
			carInfo.color = 0;
			carInfo.decal = 0;
			carInfo.decalColor = 0;
			carInfo.speed = 0;
			carInfo.steer = 0;
			carInfo.brake = 0;
			carInfo.races = 0;
			carInfo.lives = 0;
			carInfo.totalLives = 1;
			carInfo.extraTime = 0;
			// Default bonuses come from this car's position in the car data.
			int carIndex = System.Array.IndexOf(CarsData.instance.cars, carData);
			carInfo.nearMissBonus = TSVManager.instance.GetCarNearMissScore(carIndex);
			carInfo.speedingBonus = TSVManager.instance.GetCarSpeedingScore(carIndex);
			carInfo.wrongWayBonus = TSVManager.instance.GetCarWrongWayScore(carIndex);
			// Free cars start unlocked, and the first paint color and first decal start owned.
			carInfo.available = carData.price == 0;
			carInfo.displayDuration = 0.0f;
			if (carInfo.colors.Length > 0)
			{
				carInfo.colors[0] = true;
				for (int i = 1; i < carInfo.colors.Length; ++i)
					carInfo.colors[i] = false;
			}
			if (carInfo.decals.Length > 0)
			{
				carInfo.decals[0] = true;
				for (int i = 1; i < carInfo.decals.Length; ++i)
					carInfo.decals[i] = false;
			}
		}
		return carInfo;
	}

	public static bool IsAvailable(CarsData.CarData carData)
	{
		int isValidI = 0;
		string savedData = PlayerPrefs.GetString(carData.name, string.Empty);
		if (!string.IsNullOrEmpty(savedData))
		{
			string[] s = savedData.Split(CAR_INFO_SEPARATOR);// split the combined string by the semicolons
			int.TryParse(s[13], out isValidI);
		}
		// Any saved value above zero counts as unlocked here, and a car with price 0 is always
		// available, even with no save.
		return carData.price == 0 || isValidI > 0;
	}
}
