/*
 * Drives random world bending through a single CurvedWorld_Controller. Awake registers the first
 * instance and keeps it across scenes. Start disables the controller until SetPivotPoint or
 * StartCurving enables it. StartCurving loads tuning row 0 and runs a loop: it waits, picks
 * weighted right/straight/left and up/flat/down targets, eases the bend toward them in step with
 * player speed, and repeats.
 */
using UnityEngine;
using System.Collections;

public class CurveWorldManager : MonoBehaviour
{
	//Core
	private VacuumShaders.CurvedWorld.CurvedWorld_Controller _CurvedWorldController;

	enum BendType {
		RightLeft,
		UpDown
	}

	#region BendType.RightLeft
	//RightLeft
	float left_chance;
	float right_chance;

	float straight_chance;
	#endregion 

	#region BendType.UpDown
	//UpDown
	float up_chance;
	float down_chance;

	float flat_chance;
	float higher_flat_chance;
	
	//Probability for the next magnitude change
	float module_change_chance;

	#endregion BendType.UpDown

	#region Times
	//Initial time
	float init_time_min;
	float init_time_max;

	#endregion

	/// <summary>
	/// Target bend: x comes from the RightLeft choice and y from the UpDown choice.
	/// </summary>
	private Vector3 _BendingVector = Vector3.zero;

	float min_m_k;
	float max_m_k;
	
	float min_z_n;
	float max_z_n;
	
	float min_p_j;
	float max_p_j;
	
	float min_l_t;
	float max_l_t;
	
	//The minimum and maximum possible waiting time for a new event to be generated
	float min_time_next;
	float max_time_next;

	//Curve modifier
	float _CurveSpeedFactor;
	[RangeAttribute(0, 300)]
	[SerializeField] private float _StartFarClipDistance = 180;
	[SerializeField][RangeAttribute(0, 300)] private float _BendDownFarClipDistance = 120;

	[SerializeField] 
	[RangeAttribute(-3f, 3f)]
	private float _ClipModBendPoint = 0.05f;
	
	#region Methods
	private static CurveWorldManager _Instance = null;

	/// <summary>
	/// Later instances do not register and are not destroyed.
	/// </summary>
	void Awake(){
		if(_Instance == null){
			_Instance = this;
			_CurvedWorldController = this.GetComponent<VacuumShaders.CurvedWorld.CurvedWorld_Controller> ();
			DontDestroyOnLoad (this.gameObject);
		}
	}
	
	void Start(){
		if(_CurvedWorldController != null)
			_CurvedWorldController.enabled = false;
	}

	/// <summary>
	/// Every range and chance is read from table row ID; StartCurving always passes 0.
	/// </summary>
	void SetValues(int ID){
		left_chance = TSVManager.instance.WorldLeftChance(ID);
		right_chance = TSVManager.instance.WorldRightChance(ID);
		straight_chance = TSVManager.instance.WorldStraightChance(ID);
		up_chance = TSVManager.instance.WorldUpChance(ID);
		down_chance = TSVManager.instance.WorldDownChance(ID);
		flat_chance = TSVManager.instance.WorldFlatChance(ID);

		init_time_min = TSVManager.instance.WorldInitTimeRange(ID, 0);
		init_time_max = TSVManager.instance.WorldInitTimeRange(ID, 1);

		min_m_k = TSVManager.instance.WorldUpAngleRange(ID, 0);
		max_m_k = TSVManager.instance.WorldUpAngleRange(ID, 1);

		min_z_n = TSVManager.instance.WorldDownAngleRange(ID, 0);
		max_z_n = TSVManager.instance.WorldDownAngleRange(ID, 1);

		min_p_j = TSVManager.instance.WorldRightAngleRange(ID, 0);
		max_p_j = TSVManager.instance.WorldRightAngleRange(ID, 1);

		min_l_t = TSVManager.instance.WorldLeftAngleRange(ID, 0);
		max_l_t = TSVManager.instance.WorldLeftAngleRange(ID, 1);

		min_time_next = TSVManager.instance.WorldNextTimeRange(ID, 0);
		max_time_next = TSVManager.instance.WorldNextTimeRange(ID, 1);

		_CurveSpeedFactor = TSVManager.instance.BendMod(ID);
	}

	public void StartCurving(){
		if(_CurvedWorldController == null){
			return;
		}
		SetValues(0);
		_CurvedWorldController.enabled = true;
		StopAllCoroutines();
		StartCoroutine(Curving());
	}

	public void SetPivotPoint(Transform trans){
		if(_CurvedWorldController == null){
			return;
		}
		_CurvedWorldController.enabled = true;
		_CurvedWorldController.pivotPoint = trans;
	}

	public void ResetBend(){
		if(_CurvedWorldController == null){
			return;
		}
		_CurvedWorldController.SetBend(Vector3.zero);
	}

	IEnumerator Curving(){
		yield return new WaitForSeconds(Random.Range(init_time_min, init_time_max));
		while(true){
			// The order of the weights sets the index that SetBend receives: 0 is right, 1 is
			// straight, 2 is left.
			RandomBendDirection(BendType.RightLeft, right_chance, straight_chance, left_chance);
			RandomBendDirection(BendType.UpDown, up_chance, flat_chance, down_chance);
			yield return StartCoroutine(Bending());
			yield return new WaitForSeconds(Random.Range(min_time_next, max_time_next));
		}
	}

	/// <summary>
	/// Weighted pick. For weights 2, 1, 1 the total is 4, and a random value of 0.6 scales to 2.4;
	/// the running sums are 2 then 3, so index 1 is chosen. If all weights are zero, nothing
	/// matches and the bend stays unchanged.
	/// </summary>
	private void RandomBendDirection(BendType type, params float[] values){
		float random = UnityEngine.Random.value;
		float total = 0, current = 0;
		foreach(float v in values){
			total += v;
		}
		random *= total;

		for(int i = 0; i < values.Length; i++){
			current += values[i];
			if(random < current){
				SetBend(type, i);
				break;
			}
		}
	}

	private void SetBend(BendType type, int bendDirection) {

		float value = 0;
		if(type == BendType.RightLeft) {

			if(bendDirection == 0)//right
			{
				value = UnityEngine.Random.Range(min_p_j, max_p_j);
			} else if (bendDirection == 1)//straight
			{
				value = 0;
			} else if(bendDirection == 2)//left
			{
				value = UnityEngine.Random.Range(min_l_t, max_l_t);
			} else
			{

			}
			_BendingVector.x = value;
		} else if (type == BendType.UpDown) {

			if(bendDirection == 0)//up
			{
				value = UnityEngine.Random.Range(min_m_k, max_m_k);
			} else if (bendDirection == 1)//flat
			{
				value = 0;
			} else if (bendDirection == 2)//down
			{
				value = UnityEngine.Random.Range(min_z_n, max_z_n);
			}
			else
			{

			}
			_BendingVector.y = value;
		}
	}

	IEnumerator Bending(){
		Vector3 from = _CurvedWorldController.GetBend();
		Vector3 target = _BendingVector;
		float distance = Vector3.Distance(from, target);
		float timeOut = 20.0f;
		float timer = 0;
		float timeNeeded = distance * _CurveSpeedFactor;

		// Ends once the bend reaches the target or after 20 s of unskipped frames, since skipped
		// frames do not reduce timeOut.
		while(Vector3.Distance(_CurvedWorldController.GetBend(), _BendingVector) > Mathf.Epsilon && timeOut > 0){
			yield return null;

			if (!GameController.instance.gameReady || GameController.instance.isPaused || GameController.instance.gameOver || !GameController.instance.playerObj.isMoving) {
            	continue;
			}

			// The timer advances by deltaTime times SpeedRatio, so half speed takes twice as long.
			// For example, distance 4 with factor 2 needs 8 s at full speed; Lerp clamps ratios
			// above 1.
			Vector3 currentBend = Vector3.Lerp(from, target, timer / timeNeeded);
			_CurvedWorldController.SetBend(currentBend);
			timer += Time.deltaTime * GameController.instance.playerObj.SpeedRatio;
			timeOut -= Time.deltaTime;
		}
	}


#endregion

#region Properties

	public Vector3 CurrentBend
	{
		get
		{ 
			return _CurvedWorldController.GetBend(); 
		}
	}

	public static CurveWorldManager Instance{
		get{
			return _Instance;
		}
	}

#endregion
}
