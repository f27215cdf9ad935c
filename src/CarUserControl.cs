/*
 * Drives a TransformCarController either from cross-platform player input or from values passed to
 * setAiInput, and applies what collisions do to the car. Start copies the shared road pivots and
 * UI objects from PlayerCarsManager. Update then drags those pivots along with the local player's
 * car and reads input. FixedUpdate applies the hit slowdown and destruction at zero health, then
 * moves the car. Collisions cost health, light a front spark chosen by relative position, play a
 * hit sound, and at the multiplayer finish show the result screen and add coins to the stored
 * balance.
 */
using System;
using System.Collections;
using UnityEngine;

using ExitGames.Client.Photon;
using System.Collections.Generic;

[RequireComponent(typeof(TransformCarController))]
public class CarUserControl : MonoBehaviour
{
    private TransformCarController car2; // the car controller we want to use
    private TransformCarController car;
    private Rigidbody coll;
    public Transform envStartPivot, carsSpawnPoint, envEndPivot;
    public GameObject gameEnd,GameUI;
    private GameObject Wheel;

    public float Steer { get; set; }
    public float Accell { get; set; }
    /// <summary>
    /// When true, Update reads no input, and FixedUpdate runs the separate speed, steering and
    /// transform steps using values from setAiInput, but only after the race starts.
    /// </summary>
    public bool isAiCar = false;
    private bool isHit = false;
    private AudioSource[] audioSources;
    private AudioSource hitSound;

 

    private void Awake()
    {
       
            // get the car controller
            car = GetComponent<TransformCarController>();
       
        
    }
    private void Start()
    {


        // In a real networked game only the owner's copy simulates physics, so every remote copy
        // is made kinematic. Both branches start at velo 0.18 with a floor of 0.205.
        if(GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame)
        {
            if (!gameObject.GetComponent<PhotonView>().isMine)
            {
                transform.GetComponentInChildren<Rigidbody>().isKinematic = true;
                car.velo = 0.18f;
                car.MinSpeed = 0.205f;


                Debug.Log("KIN IS ON ");
            }
            else
            {
                transform.GetComponentInChildren<Rigidbody>().isKinematic = false;
                
                Debug.Log("KIN IS Off ");
                car.MinSpeed = 0.205f;
                car.velo = 0.18f;


            }




        }
        

        audioSources = GetComponents<AudioSource>();
        // The hit sound is the second AudioSource on the object, so at least two AudioSource
        // components are needed or this index throws.
        hitSound = audioSources[1];

        // These references must be filled here before Update starts moving the pivots.
        envStartPivot = PlayerCarsManager.ins.envStartPivot;
        carsSpawnPoint = PlayerCarsManager.ins.carsSpawnPoint;
        envEndPivot = PlayerCarsManager.ins.envEndPivot;
        gameEnd = PlayerCarsManager.ins.gameEnd;
        GameUI = PlayerCarsManager.ins.GameUI;
    }

    private void Update()
    {
        if(PlayerCarsManager.ins==null)
        {
            return;
        }
        if (!isAiCar)
        {


            // The local player's car drags the road pivots along: start 5 behind, spawn 90 ahead,
            // end 190 ahead. AI cars wrap against these. A remote player's copy leaves them.
            if (!GameManager.instance.isMultiPlayerMode || GameManager.instance.isFakeMultiPlayerGame || gameObject.GetComponent<PhotonView>().isMine)
            {
                envStartPivot.position = new Vector3(0, 0, transform.position.z - 5);
                carsSpawnPoint.position = new Vector3(0, 0, transform.position.z + 90);
                envEndPivot.position = new Vector3(0, 0, transform.position.z + 190);
            }


            // In a networked game only the owner's copy reads input; remote copies keep whatever
            // Steer and Accell they last held.
            if (GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame)
            {

                if (gameObject.GetComponent<PhotonView>().isMine)
                {
				// Steering mode 2 reads the "Horizontal1" axis instead of "Horizontal";
				// acceleration always comes from "Vertical".
				if(Shared.Instance.Steeringmode==2)
				{
					 Steer = CrossPlatformInput.GetAxis("Horizontal1");
					Accell = CrossPlatformInput.GetAxis("Vertical");
				}
				else
				{
            // pass the input to the car!

            Steer = CrossPlatformInput.GetAxis("Horizontal");
            Accell = CrossPlatformInput.GetAxis("Vertical");
				}

                }


            }
            else
            {
                if(Shared.Instance.Steeringmode==2)
				{
					 Steer = CrossPlatformInput.GetAxis("Horizontal1");
					Accell = CrossPlatformInput.GetAxis("Vertical");
				}
			   else
			   {
				// pass the input to the car!
				Steer = CrossPlatformInput.GetAxis("Horizontal");
				Accell = CrossPlatformInput.GetAxis("Vertical");
			   
			   }
            }


        }
    }

    /// <summary>
    /// Supplies steering and throttle for cars that do not read input; FixedUpdate hands these
    /// values to the controller.
    /// </summary>
    public void setAiInput(float steer, float accel)
    {
        Steer = steer;
        Accell = accel;
    }

    private void FixedUpdate()
    {
        if (PlayerCarsManager.ins == null)
        {
            return;
        }

       // For one second after a car hit, speed is pinned to MinSpeed on every physics step, until
       // StopHitEffect clears the flag.
       if (isHit)
        {
            car.velo = car.MinSpeed;

        }

        // Zero health destroys the car only in modes 1 and 2; in other modes the car keeps driving
        // with no health.
        if(car.health == 0)
        {
            if(Shared.Instance.mode == 1 || Shared.Instance.mode == 2)
            {
                car.isDestroyed = true;
            }
        }

        if (!isAiCar)
        {
            car.Move(Steer, Accell);
        }
        else
        {
            
            
            // A destroyed AI car still updates speed and position but no longer steers.
            if (PlayerCarsManager.ins.isRaceStarted)
            {
             
                car.CalculateSpeed(Accell);
                if (!car.isDestroyed)
                {
                    car.CalculateSteering(Steer);
                }
                car.TransformCar();

            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Any collider whose name contains "Car" counts as a car hit, and one tagged "CarsOp"
        // destroys this car outright.
        if (col.collider.name.Contains("Car"))
        {
            if (col.collider.tag.Contains("CarsOp"))
            {
                car.isDestroyed = true;
                Debug.Log("destroyed");
            }

            isHit = true;
            Invoke("StopHitEffect", 1f);
            // Each car hit takes 20 health, floored at zero: 50 becomes 30, and 15 becomes 0.
            car.health = (car.health > 20) ? car.health - 20: 0;
     
            // The centre spark is chosen whenever this car is past z 0.1. Otherwise the right
            // spark lights when the other car is more than 1 unit to the right, and the left spark
            // lights in all other cases.
            if (transform.position.z > 0.1f)
            {
                car.centerFrontSpark.SetActive(true);
                Invoke("StopCenterSpark", 0.5f);
            }
            else if (col.gameObject.transform.position.x - transform.position.x > 1f)
            {
                car.rightFrontSpark.SetActive(true);
                Invoke("StopRightSpark", 0.5f);
            }
            else
            {
                car.leftFrontSpark.SetActive(true);
                Invoke("StopLeftSpark", 0.5f);
            }

            StartCoroutine("Vibrate");


        }

        // Touching a collider whose name contains "Side" drops speed to 0.07.
        if (col.collider.name.Contains("Side"))
        {
            car.velo = 0.07f;
        }

        // A "mulon" hit slows the car and plays the hit sound only past z 0.1.
        if (col.collider.tag.Contains("mulon"))
        {
            if (transform.position.z > 0.1f)
            {
                car.velo = car.MinSpeed;
                StartCoroutine("Vibrate");
            }
        }

        if (col.collider.tag.Contains("MultiplayerFinish"))
        {
            Debug.Log("HIIIIIt");
            car.MultiplayerFinish = true;

            // Applies only to the player's car in an offline fake multiplayer game. If the AI
            // opponent has also finished, the result is declared and 200 coins are added;
            // otherwise 500 are added. With no stored balance, coins1 starts from 5000, giving
            // 5200 or 5500.
            if(GameManager.instance.isMultiPlayerMode && GameManager.instance.isFakeMultiPlayerGame && transform.tag.Equals("Player"))
            {
                InGameNotifier.ins.MultiplayerGameOverScreen.alpha = 1;
                InGameNotifier.ins.MP_RaceOver.alpha = 1;
                InGameNotifier.ins.MP_ScoreBoard.alpha = 0;
                GameManager.instance.raceFinishTime = Time.time;
                GameUI.SetActive(false);
                if (PlayerCarsManager.ins.myCar.GetComponent<TransformCarController>().MultiplayerFinish && GameManager.instance.AiCarMultiPLayer.isFinishedRace)
                {

                    GameManager.instance.AiCarMultiPLayer.isResultDeclared = true;
                    InGameNotifier.ins.declareOffliMultiplayerResult();
                    Debug.Log("Before save currency multiply: "+Shared.Instance.currency);
                    PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + 200);

                    Debug.Log("after save currency: "+Shared.Instance.currency);
                }
                else
                {

                    Debug.Log("Before save currency multiply: " + Shared.Instance.currency);
                    PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + 500);


                    Debug.Log("after save currency: " + Shared.Instance.currency);

                }
            }
        }
    }


    /// <summary>
    /// Plays the hit sound and ends after one frame.
    /// </summary>
    public IEnumerator Vibrate()
    {
        hitSound.Play();
        yield return null;
    }

    private void OnCollisionExit(Collision col)
    {
        // The "Collision" preference is reset on every contact exit. Leaving a car turns off the
        // side sparks, while the centre spark goes off only through its 0.5 second timer.
        PlayerPrefs.SetInt("Collision", 0);
        if (col.collider.name.Contains("Car"))
        {
            StopRightSpark();
            StopLeftSpark();
        }
    }

    public void StopRightSpark()
    {
        car.rightFrontSpark.SetActive(false);
    }

    public void StopLeftSpark()
    {
        car.leftFrontSpark.SetActive(false);
    }

    public void StopCenterSpark()
    {
        car.centerFrontSpark.SetActive(false);
    }

    public void StopHitEffect()
    {
        isHit = false;
    }
}
