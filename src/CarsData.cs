/*
 * Holds the car catalogue edited in the Inspector and, as a scene-persistent singleton, turns it
 * into the runtime list of CarInfo records. GenerateCarArray first reorders and prices the cars to
 * match the TSVManager datasheet. It then loads one CarInfo per slot into the static carsInfo
 * array that the static properties query. Those properties need GenerateCarArray to have run,
 * since carsInfo is null until then.
 */
using UnityEngine;
using System.Linq;

public class CarsData : MonoBehaviour
{
	[System.Serializable]
	public class CarData
	{
		public string displayName = "Ubercar T500";
		public float rotTimeLR = 0.15f; 	// time of rotation for lateral rotation (Left and Right)
		public float rotTimeF = 0.25f;		// time of rotation for front rotation (Forward)
		public float rotTimeB = 0.1f;		// time of rotation for back rotation (Backward)
		public float maxRotLR = 2.0f;
		public float maxCarRot = 4.0f;		// value for increasing delta time on BodyRotation - FrontRotation
		public float maxRotFB = 2.0f;		// value for increasing delta time on BodyRotation - BackRotation
		public float rotTimeLR_FPP = 1.0f; 	// rotTime for first person player
		public float rotTimeF_FPP = 1.0f;
		public float rotTimeB_FPP = 1.0f;
		public float maxRotLR_FPP = 1.0f;
		public float maxRotFB_FPP = 1.0f;

		public Sprite carSprite;
		public Color[] paintColors;
		public Color[] specularColors;
		public int[] decalsOrder;
		public Decal[] decals;
		public PlayerCarControl.Gear[] gears;
		public PlayerCarControl.BreakController brakeController;
		public float turnSpeed;
		public int[] upgradeCounts = new int[3];
		public int[] upgradePrice = new int[3];
		public int price;
		/// <summary>
		/// These three are not serialized, so they never keep Inspector values.
		/// </summary>
		[System.NonSerialized]
		public int maxSpeed;
		[System.NonSerialized]
		public int braking;
		[System.NonSerialized]
		public int steering;
		public string name;
	}

	public static CarInfo[] carsInfo;
	public CarData[] cars;
	public Decal[] Decals;
	public Color[] decalsColors;

	public static CarsData instance = null;
	private static bool _Initialized = false;

	void Awake()
	{
		instance = this;
		// Keeps this object, and with it the static instance, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	public void GenerateCarArray()
	{
		ReorderCarsData();
		// carsInfo has one entry fewer than cars, so the last car slot gets no CarInfo; the
		// indexes of the two arrays line up after reordering.
		carsInfo = new CarInfo[cars.Length - 1];
		for(int i = 0; i < carsInfo.Length; ++i)
		{
			carsInfo[i] = CarInfo.Load(instance.cars[i]);
		}
		_Initialized = true;
	}

	public void UpdateCarBodyRotations()
	{
		int  instanceLength = instance.cars.Length;

		for(int i = 0; i < instanceLength; ++i)
		{
			// Datasheet row i is applied to slot i in the current order, so after ReorderCarsData
			// it matches the reordered cars.
			instance.cars[i].rotTimeLR = TSVManager.instance.RotationTimeLR(i);
			instance.cars[i].rotTimeF = TSVManager.instance.RotationTimeFront(i);
			instance.cars[i].rotTimeB = TSVManager.instance.RotationTimeBack(i);
			instance.cars[i].maxRotLR = TSVManager.instance.MaxRotationLR(i);
			instance.cars[i].maxRotFB = TSVManager.instance.MaxRotationFB(i);
			instance.cars[i].rotTimeLR_FPP = TSVManager.instance.RotationTimeLR_FPP (i);
			instance.cars[i].rotTimeF_FPP = TSVManager.instance.RotationTimeFront_FPP (i);
			instance.cars[i].rotTimeB_FPP = TSVManager.instance.RotationTimeBack_FPP (i);
			instance.cars[i].maxRotLR_FPP = TSVManager.instance.MaxRotationLR_FPP (i);
			instance.cars[i].maxRotFB_FPP = TSVManager.instance.MaxRotationFB_FPP (i);
		}
	}

	//Re-ordering to datasheet list
	void ReorderCarsData()
	{
		CarData[] t_cars = new CarData[instance.cars.Length];
		// The slots' colors are read before any car takes them.
		Color[][] paintColors = instance.cars.Select(c => c.paintColors).ToArray();
		Color[][] specularColors = instance.cars.Select(c => c.specularColors).ToArray();
		for(int i = 0; i < instance.cars.Length; ++i)
		{
			// t_cars holds the same CarData objects, so writing their colors changes those shared
			// objects. If GetCarModel(0) is 2, slot 0 gets car 2 but keeps slot 0's original paint
			// and specular colors.
			t_cars[i] = instance.cars[TSVManager.instance.GetCarModel(i)];
			t_cars[i].paintColors = paintColors[i];
			t_cars[i].specularColors = specularColors[i];
		}
		for(int i = 0; i < t_cars.Length; ++i)
		{
			// Prices follow the new slot order.
			t_cars[i].price = TSVManager.instance.GetCarPrice(i);
		}
		instance.cars = t_cars;
	}

	public static bool IsInitialized
	{
		get
		{
			return _Initialized;
		}
	}

	public static bool HasAll
	{
		get
		{
			// True when no car is locked, including when carsInfo is empty.
			return !carsInfo.Any(ci => !ci.available);
		}
	}

	public static int HighestUnlocked
	{
		get
		{
			for (int i = carsInfo.Length - 1; i >= 0; i--)
			{
				if (carsInfo[i].available)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public static int HighestNotUnlocked
	{
		get
		{
			for (int i = carsInfo.Length - 1; i >= 0; i--)
			{
				if(!carsInfo[i].available)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public static int NextNotUnlocked
	{
		get
		{
			// With unlocks [yes, yes, no, no] this gives 2, the slot after the highest unlocked
			// one. With none unlocked it gives 0. With all unlocked it falls back to
			// HighestNotUnlocked, which is then -1.
			return HighestUnlocked < (carsInfo.Length - 1) ? HighestUnlocked + 1 : HighestNotUnlocked;
		}
	}

	public static int OwnedCarsCount
	{
		get
		{
			int sum = 0;
			foreach (CarInfo car in carsInfo)
			{
				if (car.available) sum++;
			}
			return sum;
		}
	}

	[ExecuteInEditMode]
	[ContextMenu("Blend Decals")]
	void BlendDecals()
	{
		foreach (var item in cars)
		{
			for (var dColor = 0; dColor < decalsColors.Length; ++dColor)
			{
				// Sets the alpha of each shared decal color to 0.5.
				decalsColors[dColor].a = 0.5f;
			}
		}
	}

	[ExecuteInEditMode]
	[ContextMenu("Fill Decals")]
	void FillDecals()
	{
		foreach (var item in cars)
		{
			// Rebuilds each car's decals from the shared Decals list by index, so decalsOrder {2,
			// 0} gives Decals[2] then Decals[0].
			item.decals = new Decal[item.decalsOrder.Length];
			for (var i = 0; i < item.decalsOrder.Length; ++i)
			{
				item.decals[i] = Decals[item.decalsOrder[i]];
			}
		}
	}
}
