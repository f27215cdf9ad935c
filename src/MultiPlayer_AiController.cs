/*
 * Drives a local AI opponent by passing steering and throttle to CarUserControl each frame once
 * the race has started. A 10-unit forward ray, cast from 1.5 units ahead of the car, cuts throttle
 * when it hits something and starts a one-lane change. Steering holds until getLane reports the
 * target lane. Past z 881 the car finishes and the offline result is declared.
 */
using UnityEngine;

public class MultiPlayer_AiController : MonoBehaviour {

	private CarUserControl carControl;

	private int currentLane;

	private float h, v;
	private bool canChangeLane;

	public double Ai_raceStartTime;
	public double Ai_raceFinishTime;
	public bool isFinishedRace;
	public bool isResultDeclared;

	void Start () 
	{
		carControl = transform.GetComponent<CarUserControl> ();
		getLane ();
		switchLane = currentLane;
		canChangeLane = true;
		h = v = 0;
		isFinishedRace = false;
		isResultDeclared = false;
	}

	int switchLane;

	void Update () {
		if (PlayerCarsManager.ins.isRaceStarted) {
			Vector3 rayOrigin = transform.position + (Vector3.forward * 1.5f);
			RaycastHit hit;
			if (Physics.Raycast (rayOrigin, Vector3.forward, out hit, 10f)) {
				v = 0;
				// A new change starts only after the previous one completes; lanes 1 and 4 always
				// move inward, while lanes 2 and 3 pick a side at random.
				if (switchLane == currentLane && canChangeLane) {
					if (currentLane == 1) {
						switchLane = currentLane + 1;
						canChangeLane = false;
						h = 1;
					} else if (currentLane == 2) {
						int dir2 = Random.Range (0, 2) == 0 ? -1 : 1;
						switchLane = currentLane + dir2;
						canChangeLane = false;
						h = dir2;
					} else if (currentLane == 3) {
						int dir3 = Random.Range (0, 2) == 0 ? -1 : 1;
						switchLane = currentLane + dir3;
						canChangeLane = false;
						h = dir3;
					} else if (currentLane == 4) {
						switchLane = currentLane - 1;
						canChangeLane = false;
						h = -1;
					}
				}
			} else {
				v = 1;
			}
			Debug.DrawLine (rayOrigin, rayOrigin + (Vector3.forward * 10), Color.red);
			if (!isFinishedRace) {
				carControl.setAiInput (h, v);
			} else {
				carControl.setAiInput (0, 0);
			}
			getLane ();

			if (currentLane == switchLane) {
				canChangeLane = true;
				h = 0;
			}
			// Finishing zeroes this car's input and marks the player's car finished; the
			// isFinishedRace check keeps this block from running twice.
			if (transform.position.z > 881f && !isFinishedRace) {
				
				PlayerCarsManager.ins.myCar.GetComponent<TransformCarController> ().MultiplayerFinish = true;
				GameManager.instance.AiCarMultiPLayer.isFinishedRace = true;
				GameManager.instance.AiCarMultiPLayer.Ai_raceFinishTime = Time.time;
				GameManager.instance.AiCarMultiPLayer.isResultDeclared = true;
				InGameNotifier.ins.declareOffliMultiplayerResult ();
			}
		}
	}

	/// <summary>
	/// Maps x to lanes 1 to 4 using the bands -3.46 to -2.82, -1.48 to -0.8, 0.68 to 1.28 and 2.7
	/// to 3.4; between bands, currentLane keeps its previous value.
	/// </summary>
	public void getLane()
	{
		if (transform.position.x > -3.46f) {
			if (transform.position.x < -2.82f) {
				currentLane = 1;
				return;
			}
		}
		if (transform.position.x > -1.48f) {
			if (transform.position.x < -0.8f) {
				currentLane = 2;
				return;
			}
		}
		if (transform.position.x > 0.68f) {
			if (transform.position.x < 1.28f) {
				currentLane = 3;
				return;
			}
		}
		if (transform.position.x > 2.7f) {
			if (transform.position.x < 3.4f) {
				currentLane = 4;
			}
		}
	}

}
