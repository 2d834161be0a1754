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
	public bool[] colors;
	public bool[] decals;
	public bool available;
	public static readonly char CAR_INFO_SEPARATOR = ';';

	/// <summary>
	/// The order of fields here is the on-disk format: Load reads fixed indices 0-14, then colors,
	/// then decals, so any insertion or reorder breaks existing saves.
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
		// Index 13; IsAvailable reads this slot directly, so it must stay at this position.
		s += available ? "1" : "0";
		s += CAR_INFO_SEPARATOR;//semicolon
		s += displayDuration.ToString();
		// Color flags start at index 15 and decal flags follow them, so a car with 3 colors puts
		// its first decal flag at index 18.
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

		// The car's name is the storage key, so two cars with the same name overwrite each other.
		PlayerPrefs.SetString(name, s);// Save CarInfo data
	}

	/// <summary>
	/// This function creates a CarInfo object by reading the data from PlayerPrefs
	/// </summary>
	/// <returns>The newly created CarInfo</returns>
	public static CarInfo Load(CarsData.CarData carData)
	{
		// Array lengths come from the current car data, not from the save, so a changed color or
		// decal count is padded with false or truncated on load.
		CarInfo tmp = new CarInfo();

		tmp.name = carData.name;
		tmp.colors = new bool[carData.paintColors.Length];
		tmp.decals = new bool[carData.decals.Length];
		string carData2 = PlayerPrefs.GetString(carData.name, string.Empty);
		if (carData2 != string.Empty)
		{
			// Indices 0-14 are read without a length check, so a saved string with fewer than 15
			// fields throws here.
			string[] s = carData2.Split(CAR_INFO_SEPARATOR);// split the combined string by the semicolons
			int.TryParse(s[0], out tmp.color);
			int.TryParse(s[1], out tmp.decal);
			int.TryParse(s[2], out tmp.decalColor);
			int.TryParse(s[3], out tmp.speed);
			int.TryParse(s[4], out tmp.steer);
			int.TryParse(s[5], out tmp.brake);
			int.TryParse(s[6], out tmp.races);
			int.TryParse(s[7], out tmp.lives);
			int.TryParse(s[8], out tmp.totalLives);
			int.TryParse(s[9], out tmp.extraTime);
			float.TryParse(s[10], out tmp.nearMissBonus);
			float.TryParse(s[11], out tmp.speedingBonus);
			float.TryParse(s[12], out tmp.wrongWayBonus);
			// Only an exact 1 counts as unlocked; any other value or an unparsable field gives
			// false.
			int tmpInt;
			int.TryParse(s[13], out tmpInt);
			tmp.available = tmpInt == 1;
			float.TryParse(s[14], out tmp.displayDuration);
			int countI = tmp.colors.Length;
			for (int i = 0; i < tmp.colors.Length; ++i)
			{
				if(i < countI && (15 + i) < s.Length)
				{
					int colorI = 0;
					int.TryParse(s[15 + i], out colorI);
					tmp.colors[i] = (colorI == 1);
				}
				else
				{
					tmp.colors[i] = false;
				}
			}
			int countD = tmp.decals.Length;
			for (int i = 0; i < tmp.decals.Length; ++i)
			{
				// Decal flags are offset by the color count, so the color count must match the one
				// used when saving.
				if (i < countD && (15 + countI + i) < s.Length)
				{
					int decalI = 0;
					int.TryParse(s[(15 + countI) + i], out decalI);
					tmp.decals[i] = (decalI == 1);
				}
				else
				{
					tmp.decals[i] = false;
				}
			}
		}
		else
		{
			tmp.color = 0;
			tmp.decal = 0;
			tmp.decalColor = 0;
			tmp.speed = 0;
			tmp.steer = 0;
			tmp.brake = 0;
			tmp.races = 0;
			tmp.lives = 0;
			tmp.totalLives = 1;
			tmp.extraTime = 0;
			// Default bonuses come from this car's position in the car data.
			int carIndex = System.Array.IndexOf(CarsData.instance.cars, carData);
			tmp.nearMissBonus = TSVManager.instance.GetCarNearMissScore(carIndex);
			tmp.speedingBonus = TSVManager.instance.GetCarSpeedingScore(carIndex);
			tmp.wrongWayBonus = TSVManager.instance.GetCarWrongWayScore(carIndex);
			// With no saved data, only free cars start unlocked.
			tmp.available = carData.price == 0;
			tmp.displayDuration = 0.0f;
			if (tmp.colors.Length > 0)
			{
				// The first paint and first decal are owned by default; all others start locked.
				tmp.colors[0] = true;
				for (int i = 1; i < tmp.colors.Length; ++i)
					tmp.colors[i] = false;
			}
			if (tmp.decals.Length > 0)
			{
				tmp.decals[0] = true;
				for (int i = 1; i < tmp.decals.Length; ++i)
					tmp.decals[i] = false;
			}
		}
		return tmp;
	}

	/// <summary>
	/// Reads only slot 13 of the saved string; a price of 0 makes the car available regardless of
	/// saved data.
	/// </summary>
	public static bool IsAvailable(CarsData.CarData carData)
	{
		int isValidI = 0;
		string carData2 = PlayerPrefs.GetString(carData.name, string.Empty);
		if (!string.IsNullOrEmpty(carData2))
		{
			string[] s = carData2.Split(CAR_INFO_SEPARATOR);// split the combined string by the semicolons
			int.TryParse(s[13], out isValidI);
		}
		return carData.price == 0 || isValidI > 0;
	}
}
