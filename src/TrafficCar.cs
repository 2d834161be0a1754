/*
 * AI traffic car built on CarController that cruises in one lane of
 * GameController.instance.tracks. Every 0.1 s, CheckOverTakeing decides whether it should brake,
 * accelerate or change lanes. That decision only sets carActionType, changingTrack and
 * newPositionZ; Update then carries it out frame by frame, changing currentSpeed or ramping
 * turnValue until the car reaches the target lane. Other code can ask for a lane change, a
 * slowdown, a darkening blackout, a jump or a removal; a removal blinks the car and destroys it
 * after 2 s. OnDestroy reports every destruction back to GameController.
 */
using UnityEngine;
using System;

public class TrafficCar : CarController {
	public enum ChangeTrackType{
		none,
		left,
		right,
	}
	
	/// <summary>
	/// Set by CheckOverTakeing or by the removal methods; Update reads it to pick one behaviour per
	/// frame: lane change, braking or accelerating.
	/// </summary>
	public enum CarActionType{
		none,
		changeTrack,
		slowDown,
		acceleraion,
	}
	
	/// <summary>
	/// Index of the current lane in GameController.instance.tracks. The lane-change checks look
	/// toward +z for index-1 and toward -z for index+1, and this index is updated when a change
	/// completes.
	/// </summary>
	public int trackIndex;
	public float acceleration;
	public float breakPower;
	public GameObject stopLight;
	public GameObject shadowFront;
	public GameObject shadowBack;
	public GameObject frontLight;
	public GameObject[] directionLightLeft;
	public GameObject[] directionLightRight;
	public Renderer[] carBodys;
	public float nightReflect;
	
	private ChangeTrackType changingTrack;
	private CarActionType carActionType;
	[NonSerialized]
	private float newPositionZ;
	private float newVelocity;
	private bool carRemoving;
	private bool removeStarted;
	/// <summary>
	/// Current visibility of the child objects while Blink flashes them.
	/// </summary>
	private bool show=true;
	private bool turnBackTo0;
	private bool changeTrack;
	/// <summary>
	/// Seconds since spawn; a collision involving a car younger than 2 s destroys this car
	/// outright.
	/// </summary>
	private float timeLife;
	private bool blackOut;
	private float blackOutLength=0.3f;
	private float blackOutTime;
	private bool jumping;
	private float currentJumpSpeed;

	/// <summary>
	/// Only a request: CheckOverTakeing picks it up on its next run and tries the neighbour lanes
	/// even with no slower car ahead. It clears the request at the end whether or not a change
	/// began.
	/// </summary>
	public void TryChangeTrack () {
		if(carActionType!=CarActionType.changeTrack){
			changeTrack=true;
		}
	}
	
	void Awake () {
		// Each car gets 80 to 100 percent of its configured top speed, so cars in one lane travel
		// at different speeds and can catch up with each other; each car starts at that speed.
		maxSpeed*=UnityEngine.Random.Range(0.8f,1f);
		currentSpeed=maxSpeed;
	}
	
	void Start () {
		shadowFront.SetActive(!backward);
		shadowBack.SetActive(backward);
		frontLight.SetActive(Global.sceneType==Global.SceneType.night_city);
		// Starts the lane and speed decision at once and repeats it every 0.1 s for the car's
		// whole life.
		InvokeRepeating("CheckOverTakeing",0,0.1f);
	}

	void OnDestroy () {
		// Runs for every destruction path here: the removal timer, a young-car collision and
		// falling too far behind the player.
		GameController.instance.CarDestroyed();
	}

	/// <summary>
	/// Repeats itself every 0.2 s until the Destroy queued by RemoveCar takes effect. It turns off
	/// the collider, stops the hazard flashing and alternately hides and shows all child objects.
	/// </summary>
	void Blink(){
		carCollider.enabled=false;
		CancelInvoke("ToggleEmergencyLights");
		show=!show;
		for(int i=0;i<transform.childCount;i++){
			transform.GetChild(i).gameObject.SetActive(show);
		}
		Invoke("Blink",0.2f);
	}
	
	public void SlowDown(){
		carRemoving=true;
		carActionType=CarActionType.slowDown;
	}
	
	/// <summary>
	/// Like SlowDown, but Update also fades the body colours from full to half brightness over
	/// blackOutLength seconds.
	/// </summary>
	public void BlackOut(){
		blackOut=true;
		carRemoving=true;
		carActionType=CarActionType.slowDown;
	}

	/// <summary>
	/// Update applies the jump: upward speed falls by 10 per second and the car lands at y 0, so a
	/// start speed of 5 reaches its peak after 0.5 s.
	/// </summary>
	public void Jump (float startSpeed) {
		jumping=true;
		currentJumpSpeed=startSpeed;
	}

	/// <summary>
	/// removeStarted makes this run only once per car. Braking starts, the hazards flash every 0.2
	/// s, blinking begins at 0.75 s and the object is destroyed 2 s after the call.
	/// </summary>
	public void RemoveCar(bool playSound){
		if(!removeStarted){
			removeStarted=true;
			carRemoving=true;
			carActionType=CarActionType.slowDown;
			if(playSound){
				SoundManager.instance.PlayCollisionSound();
				SoundManager.instance.PlayDoubleHornSound();
			}
			InvokeRepeating("ToggleEmergencyLights",0,0.2f);
			Invoke("Blink",0.75f);
			Destroy(gameObject,2);
		}
	}
	
	public void CheckOverTakeing(){
		// No new decision is made while a lane change is in progress or the car is being removed,
		// so a pending TryChangeTrack request stays set until a later run.
		if(carActionType==CarActionType.changeTrack || carRemoving){
			return;
		}
		// showStopLight starts true and is cleared by any check that finds the target lane
		// blocked. True at the end means a lane change was started; false means the car stays in
		// its lane and only adjusts its speed.
		bool showStopLight=true;
		// All rays below start from the collider center at height 0.3.
		Vector3 pos=carCollider.bounds.center;
		pos.y=0.3f;
		// Looks 20 units ahead in the driving direction: +x for forward cars, -x for backward
		// ones.
		CarController sameTrackCar=CheckTrack(pos,!backward?Vector3.right:Vector3.left,20);
		if(sameTrackCar!=null || changeTrack){
			TrafficCar sameTrackTrafficCar=null;
			if(sameTrackCar!=null){
				sameTrackTrafficCar=sameTrackCar.GetComponent<TrafficCar>();
			}
			// Overtaking is tried when it was requested, or when the car ahead is a TrafficCar
			// that is slower and not itself changing lanes; otherwise the car stays in its lane.
			if(changeTrack || (sameTrackTrafficCar!=null && sameTrackTrafficCar.carActionType!=CarActionType.changeTrack && currentSpeed>sameTrackCar.currentSpeed)){
				// Looks for a car behind in the same lane; if that car is already moving into a
				// neighbour lane, this car won't move into that same side.
				CarController nextTrackCar=CheckTrack(pos,!backward?Vector3.left:Vector3.right,15);
				TrafficCar nextTrackTrafficCar=null;
				if(nextTrackCar!=null){
					nextTrackTrafficCar=nextTrackCar.GetComponent<TrafficCar>();
				}
				// The lower-index lane is tried first, and only if it exists and runs in the same
				// direction.
				if(trackIndex>0 && GameController.instance.tracks[trackIndex-1].backward==backward){
					if(nextTrackTrafficCar==null || nextTrackTrafficCar.carActionType!=CarActionType.changeTrack || nextTrackTrafficCar.changingTrack!=ChangeTrackType.left){
						// A side ray toward +z, into the lower-index lane, finds any car
						// alongside.
						nextTrackCar=CheckTrack(pos,Vector3.forward,10);
						if(nextTrackCar!=null){
							// The car alongside blocks the change if its z offset is below the
							// distance to that lane's GetRight edge plus the car's x length; for
							// example, an edge 1.5 away and a length of 4 give a limit of 5.5. A
							// car farther away still blocks the change if it is merging right.
							float checkValue=Mathf.Abs(GameController.instance.tracks[trackIndex-1].GetRight()-pos.z)+nextTrackCar.carCollider.bounds.size.x;
							if(Mathf.Abs(nextTrackCar.transform.position.z-pos.z)<checkValue){
								showStopLight=false;
							}
							else{
								TrafficCar trafficcar=nextTrackCar.GetComponent<TrafficCar>();
								if(trafficcar!=null){
									if(trafficcar.carActionType==CarActionType.changeTrack && trafficcar.changingTrack==ChangeTrackType.right){
										showStopLight=false;
									}
								}
							}
						}
						// The target lane is then probed at its right edge, center and left edge,
						// 15 units ahead and 15 units behind; any car hit blocks the change.
						if(showStopLight){
							Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex-1].GetRight());
							nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
							if(nextTrackCar!=null){
								showStopLight=false;
							}
							if(showStopLight){
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
							}
						}
						if(showStopLight){
							Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex-1].GetCenter());
							nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
							if(nextTrackCar!=null){
								showStopLight=false;
							}
							if(showStopLight){
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
							}
						}
						if(showStopLight){
							Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex-1].GetLeft());
							nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
							if(nextTrackCar!=null){
								showStopLight=false;
							}
							if(showStopLight){
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
							}
						}
						// When the lane two over, at index-2, runs the same way, a car there whose
						// changingTrack is right also blocks the change.
						if(showStopLight && trackIndex>1 && GameController.instance.tracks[trackIndex-2].backward==GameController.instance.tracks[trackIndex].backward){
							Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex-2].GetCenter());
							nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
							if(nextTrackCar!=null){
								TrafficCar nextTrackTrafficCar2=nextTrackCar.GetComponent<TrafficCar>();
								if(nextTrackTrafficCar2!=null && nextTrackTrafficCar2.carActionType==CarActionType.changeTrack && nextTrackTrafficCar2.changingTrack==ChangeTrackType.right){
									showStopLight=false;
								}
							}
							nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
							if(nextTrackCar!=null){
								TrafficCar nextTrackTrafficCar2=nextTrackCar.GetComponent<TrafficCar>();
								if(nextTrackTrafficCar2!=null && nextTrackTrafficCar2.carActionType==CarActionType.changeTrack && nextTrackTrafficCar2.changingTrack==ChangeTrackType.right){
									showStopLight=false;
								}
							}
						}
					}
					else{
						showStopLight=false;
					}
				}
				else{
					showStopLight=false;
				}
				// If the lower-index lane was refused, the higher-index lane gets the mirrored
				// checks: a side ray toward -z, that lane's GetLeft edge as the near edge, and
				// merging cars whose changingTrack is left.
				if(!showStopLight){
					showStopLight=true;
					if(trackIndex<GameController.instance.tracks.Length-1 && GameController.instance.tracks[trackIndex+1].backward==backward){
						if(nextTrackTrafficCar==null || nextTrackTrafficCar.carActionType!=CarActionType.changeTrack || nextTrackTrafficCar.changingTrack!=ChangeTrackType.right){
							nextTrackCar=CheckTrack(pos,Vector3.back,10);
							if(nextTrackCar!=null){
								float checkValue=Mathf.Abs(GameController.instance.tracks[trackIndex+1].GetLeft()-pos.z)+nextTrackCar.carCollider.bounds.size.x;
								if(Mathf.Abs(nextTrackCar.transform.position.z-pos.z)<checkValue){
									showStopLight=false;
								}
								else{
									TrafficCar trafficcar=nextTrackCar.GetComponent<TrafficCar>();
									if(trafficcar!=null){
										if(trafficcar.carActionType==CarActionType.changeTrack && trafficcar.changingTrack==ChangeTrackType.left){
											showStopLight=false;
										}
									}
								}
							}
							if(showStopLight){
								Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex+1].GetLeft());
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
								if(showStopLight){
									nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
									if(nextTrackCar!=null){
										showStopLight=false;
									}
								}
							}
							if(showStopLight){
								Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex+1].GetCenter());
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
								if(showStopLight){
									nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
									if(nextTrackCar!=null){
										showStopLight=false;
									}
								}
							}
							if(showStopLight){
								Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex+1].GetRight());
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
								if(nextTrackCar!=null){
									showStopLight=false;
								}
								if(showStopLight){
									nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
									if(nextTrackCar!=null){
										showStopLight=false;
									}
								}
							}
							if(showStopLight && trackIndex<GameController.instance.tracks.Length-2 && GameController.instance.tracks[trackIndex+2].backward==GameController.instance.tracks[trackIndex].backward){
								Vector3 pos2=new Vector3(pos.x,pos.y,GameController.instance.tracks[trackIndex+2].GetCenter());
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.right:Vector3.left,15);
								if(nextTrackCar!=null){
									TrafficCar nextTrackTrafficCar2=nextTrackCar.GetComponent<TrafficCar>();
									if(nextTrackTrafficCar2!=null && nextTrackTrafficCar2.carActionType==CarActionType.changeTrack && nextTrackTrafficCar2.changingTrack==ChangeTrackType.left){
										showStopLight=false;
									}
								}
								nextTrackCar=CheckTrack(pos2,!backward?Vector3.left:Vector3.right,15);
								if(nextTrackCar!=null){
									TrafficCar nextTrackTrafficCar2=nextTrackCar.GetComponent<TrafficCar>();
									if(nextTrackTrafficCar2!=null && nextTrackTrafficCar2.carActionType==CarActionType.changeTrack && nextTrackTrafficCar2.changingTrack==ChangeTrackType.left){
										showStopLight=false;
									}
								}
							}
						}
						else{
							showStopLight=false;
						}
					}
					else{
						showStopLight=false;
					}
					// Lane clear: moving toward index+1 is a right turn for a forward car and a
					// left turn for a backward one. The indicator blinks every 0.25 s until a
					// later run that starts no change stops it.
					if(showStopLight){
						carActionType=CarActionType.changeTrack;
						if(!backward){
							changingTrack=ChangeTrackType.right;
						}
						else{
							changingTrack=ChangeTrackType.left;
						}
						newPositionZ=GameController.instance.tracks[trackIndex+1].GetCenter();
						InvokeRepeating("ToggleDirectionLight",0,0.25f);
					}
				}
				else{
					// Lower-index lane accepted: the mirror of the higher-index case, aiming at
					// that lane's center.
					carActionType=CarActionType.changeTrack;
					if(!backward){
						changingTrack=ChangeTrackType.left;
					}
					else{
						changingTrack=ChangeTrackType.right;
					}
					newPositionZ=GameController.instance.tracks[trackIndex-1].GetCenter();
					InvokeRepeating("ToggleDirectionLight",0,0.25f);
				}
			}
			else{
				showStopLight=false;
			}
		}
		else{
			showStopLight=false;
		}
		// No lane change this run: the indicators go off, then the car brakes behind a slower car,
		// accelerates back to its maximum or cruises.
		if(!showStopLight){
			CancelInvoke("ToggleDirectionLight");
			for(int i=0;i<directionLightLeft.Length;i++){
				directionLightLeft[i].SetActive(false);
			}
			for(int i=0;i<directionLightRight.Length;i++){
				directionLightRight[i].SetActive(false);
			}
			if(sameTrackCar!=null && currentSpeed>sameTrackCar.currentSpeed){
				carActionType=CarActionType.slowDown;
				// The stop light stays on for 1 s after the last braking decision; cancelling
				// first restarts that timer instead of stacking calls.
				stopLight.SetActive(true);
				CancelInvoke("TurnOffStopLight");
				Invoke("TurnOffStopLight",1);
				CancelInvoke("ResetCanAccelerate");
				Invoke("ResetCanAccelerate",1);
			}
			else if(currentSpeed<maxSpeed){
				carActionType=CarActionType.acceleraion;
			}
			else{
				carActionType=CarActionType.none;
			}
		}
		// Consumes any TryChangeTrack request.
		changeTrack=false;
	}
	
	/// <summary>
	/// Ray length is scaled by Global.meter and only hits colliders on this car's own layer.
	/// Returns null on a miss, and also when the hit object has no TrafficCar component.
	/// </summary>
	CarController CheckTrack(Vector3 position,Vector3 direction,float distance=15){
		Ray ray=new Ray(position,direction);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit,distance*Global.meter,1<<gameObject.layer)){
			return hit.collider.gameObject.GetComponent<TrafficCar>();
		}
		else return null;
	}

	void OnCollisionEnter (Collision collision) {
		if(collision.gameObject.tag==gameObject.tag){
			// When two objects share this tag and either has existed for under 2 s, this car
			// disappears at once; older cars play the silent removal sequence instead.
			if(timeLife<2f || collision.gameObject.GetComponent<TrafficCar>().timeLife<2f){
				Destroy(gameObject);
			}
			else{
				RemoveCar(false);
			}
		}
	}

	void Update () {
		timeLife+=Time.deltaTime;
		if(blackOut){
			// Blackout darkening: brightness falls linearly from 1 to 0.5 over blackOutLength. For
			// example, at 0.15 s of 0.3 s it is 0.75; after the end it is held at 0.5.
			blackOutTime+=Time.deltaTime;
			if(blackOutTime>=blackOutLength){
				blackOut=false;
				for(int i=0;i<carBodys.Length;i++){
					carBodys[i].material.color=new Color(0.5f,0.5f,0.5f);
				}
			}
			else{
				float colorVal=1-(blackOutTime/blackOutLength)*0.5f;
				for(int i=0;i<carBodys.Length;i++){
					carBodys[i].material.color=new Color(colorVal,colorVal,colorVal);
				}
			}
		}
		if(jumping){
			// Gravity is 10 per second squared and movement is scaled by Global.meter; reaching y
			// 0 or below ends the jump and snaps the car to the ground.
			currentJumpSpeed-=Time.deltaTime*10;
			float newYposition=transform.position.y+currentJumpSpeed*Time.deltaTime*Global.meter;
			if(newYposition<=0){
				jumping=false;
				transform.position=new Vector3(transform.position.x,0,transform.position.z);
			}
			else{
				transform.position=new Vector3(transform.position.x,newYposition,transform.position.z);
			}
		}
		if(GameController.instance.playerObj!=null){
			// Destroys the car once its max x is more than 2.66 below the player's min x; for
			// example, a player min x of 10 and a car max x of 7 give 3, which removes it.
			float checkValue=GameController.instance.playerObj.carCollider.bounds.min.x-carCollider.bounds.max.x;
			if(checkValue-2.66f>0){
				Destroy(gameObject);
			}
		}
		if(carActionType==CarActionType.changeTrack){
			if(!backward){
				// The change finishes within 0.133 of the target z or once past it: trackIndex
				// moves to the new lane, z snaps to the target and the turn starts easing back.
				// For example, turning left toward z 2 from z 1.9 gives 1.9 + 0.133 > 2, so it
				// completes.
				if(changingTrack==ChangeTrackType.left && transform.position.z+0.133f>newPositionZ || changingTrack==ChangeTrackType.right && transform.position.z-0.133f<newPositionZ){
					trackIndex+=changingTrack==ChangeTrackType.left?-1:1;
					carActionType=CarActionType.none;
					transform.position=new Vector3(transform.position.x,transform.position.y,newPositionZ);
					turnBackTo0=true;
				}
				else{
					// Until then, turnValue ramps by 1 per second toward -1 for left or +1 for
					// right, clamped to that range.
					turnValue+=Time.deltaTime*(changingTrack==ChangeTrackType.left?-1:1);
					if(turnValue>1){
						turnValue=1;
					}
					else if(turnValue<-1){
						turnValue=-1;
					}
				}
			}
			else{
				if(changingTrack==ChangeTrackType.left && transform.position.z+0.133f<newPositionZ || changingTrack==ChangeTrackType.right && transform.position.z-0.133f>newPositionZ){
					// A backward car turns the other way: its left is the higher-index lane.
					trackIndex+=changingTrack==ChangeTrackType.left?1:-1;
					carActionType=CarActionType.none;
					transform.position=new Vector3(transform.position.x,transform.position.y,newPositionZ);
					turnBackTo0=true;
				}
				else{
					turnValue+=Time.deltaTime*(changingTrack==ChangeTrackType.left?-1:1);
					if(turnValue>1){
						turnValue=1;
					}
					else if(turnValue<-1){
						turnValue=-1;
					}
				}
			}
		}
		else if(carActionType==CarActionType.slowDown){
			// Braking lowers the speed by breakPower per second, never below 0; acceleration
			// raises it by acceleration per second, never above maxSpeed.
			currentSpeed-=breakPower*Time.deltaTime;
			if(currentSpeed<0){
				currentSpeed=0;
			}
		}
		else if(carActionType==CarActionType.acceleraion){
			currentSpeed+=acceleration*Time.deltaTime;
			if(currentSpeed>maxSpeed){
				currentSpeed=maxSpeed;
			}
		}
		// After a completed change, turnValue returns to 0 at 4 per second, so a full turn of 1
		// unwinds in 0.25 s.
		if(turnBackTo0){
			if(turnValue>0){
				turnValue-=Time.deltaTime*4;
				if(turnValue<=0){
					turnValue=0;
					turnBackTo0=false;
				}
			}
			else if(turnValue<0){
				turnValue+=Time.deltaTime*4;
				if(turnValue>=0){
					turnValue=0;
					turnBackTo0=false;
				}
			}
		}
	}

	public void StopCar(){
		// Only the cap changes; the acceleration branch clamps currentSpeed to it.
		maxSpeed=0;
	}

	void ToggleDirectionLight(){
		// Blinking pauses while GameInterface.instance.counting is true, and only the side
		// matching changingTrack flashes.
		if(GameInterface.instance.counting){
			return;
		}
		if(changingTrack==ChangeTrackType.left){
			for(int i=0;i<directionLightLeft.Length;i++){
				directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
			}
		}
		else if(changingTrack==ChangeTrackType.right){
			for(int i=0;i<directionLightRight.Length;i++){
				directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
			}
		}
	}
	
	/// <summary>
	/// Hazard lights: both sides flip together. RemoveCar starts them and Blink stops them.
	/// </summary>
	void ToggleEmergencyLights(){
		for(int i=0;i<directionLightLeft.Length;i++){
			directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
		}
		for(int i=0;i<directionLightRight.Length;i++){
			directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
		}
	}
	
	void ResetCanAccelerate(){}
	
	void TurnOffStopLight(){
		stopLight.SetActive(false);
	}

	public void SetNightReflect () {
		// Sets the shader float _ReflectMult on every body material to nightReflect.
		for(int i=0;i<carBodys.Length;i++){
			carBodys[i].material.SetFloat("_ReflectMult",nightReflect);
		}
	}
}
