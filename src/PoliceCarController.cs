/*
 * Drives a pursuing police car that copies the player car's data for mass, wheels and suspension.
 * Each frame it applies motor torque scaled by a factor lerped from its distance to the player,
 * shrinks a timer bar, and sends the police away after _policeDuration. Update also sets siren
 * volume and flashing light colours from the same distance. FixedUpdate applies the torques to the
 * wheels and syncs the wheel meshes. Destroying the object clears CarController.__hasPolice.
 */
using UnityEngine;

public class PoliceCarController : CarController {

  private AudioSource _policeAudioSource;
  public AudioClip _policeChasingAudio;
  public AudioClip _policeAproachingAudio;


  /// <summary>
  /// Default factor range; Start overrides it per scene and for car7.
  /// </summary>
  float _minFactorVal = 1.7f;
  float _maxFactorVal = 2.8f;

  float _factor;

  

  float _speedFactor = 2.0f;
  float _stabilityFactor = 1.5f;
  float _flipFactor = 1.0f;
  float _fourWDFactor = 1.5f;

  public GameObject _lights;
  public Material _redMat;
  public Material _blueMat;

  bool _controlActivated = true;

  /// <summary>
  /// Static, so other scripts can start the chase timer. Start resets it because a static value
  /// outlives the previous police car.
  /// </summary>
  public static bool _startPoliceTimer = false;

  public Transform _policeTimeBar;
  float _policeTimer;

  float _policeDuration = 25.0f;

  bool _policeChasingPlaying;
  void Awake()
  {
  }

	void Start () {
    _startPoliceTimer = false;

      _transform = GetComponent<Transform>();			
		_rigidbody = GetComponent<Rigidbody>();
      _policeAudioSource = GetComponent<AudioSource>();
      // Renderer.materials returns per-renderer material instances, so recolouring these two
      // affects only this car's lights.
      _redMat = _lights.GetComponent<Renderer>().materials[0];
      _blueMat = _lights.GetComponent<Renderer>().materials[1];



      _controlActivated = true;

		_rigidbody.centerOfMass = Vector3.zero;		

		// Copies the player's current car data, so the police car starts with the same handling
		// before the distance factors apply.
		_carData = GameController._instance_.__current_car.GetComponent<CarController>()._carData;

      switch (GameController._instance_.__current_scene)
      {
          case GameController.ScenesEnum.Abadan_scn:
              _maxFactorVal = 3.0f;
              _minFactorVal = 2.0f;
              break;

          case GameController.ScenesEnum.Forest_scn:
              _maxFactorVal = 2.8f;
              _minFactorVal = 1.7f;
              break;

          case GameController.ScenesEnum.Snowy_scn:
              _maxFactorVal = 2.8f;
              _minFactorVal = 1.7f;
              break;

          case GameController.ScenesEnum.Night_scn:
              _maxFactorVal = 2.8f;
              _minFactorVal = 1.7f;
              break;

      }

		// For car7, the police car gets 80% of the car mass and a lower factor range of 0.8 to
		// 1.2.
		if(GameController._instance_.__car_enum == GameController.CarsEnum.car7)
		{
			_rigidbody.mass = _carData._carMass * 0.8f;
			_maxFactorVal = 1.2f;
			_minFactorVal = 0.8f;
		}
		else
		{
			_rigidbody.mass = _carData._carMass;
		}
		


		for(int i = 0; i < _wheelColliders.Length;i++)
		{
			_wheelColliders[i].mass = _carData._wheelMass;
			_wheelColliders[i].wheelDampingRate = _carData._wheelDampingRate;

			WheelFrictionCurve fc = _wheelColliders[i].forwardFriction;
			// Friction is scaled by _stabilityFactor only here, at its value when Start runs
			// (default 1.5). Later changes to _stabilityFactor in Update do not reach the friction
			// curves.
			fc.extremumValue = _carData._wheelFriction * _stabilityFactor;
			fc.asymptoteValue = _carData._wheelFriction * _stabilityFactor;
			_wheelColliders[i].forwardFriction = fc;

			_wheelColliders[i].suspensionDistance = _carData._suspensionDistance;

			JointSpring spring = _wheelColliders[i].suspensionSpring;
			spring.spring = _carData._suspensionSpring;
			spring.damper = _carData._suspensionDamper;
			spring.targetPosition = _carData._suspensionTargetPosition;
			_wheelColliders[i].suspensionSpring = spring;


		}

      _soundFxVol = GameController._instance_.__gameData__.__soundFxVolume;

	}
	
	// Update is called once per frame
	void Update () {

      if (_controlActivated)
      {
          if (!_isGrounded)
          {
              _motorTorqueVal = 0.0f;
          }
          else
          {
              // While any wheel touches ground, the torque is the negated car torque; in the air
              // it is zero. No steering value is produced.
              _motorTorqueVal = -_carData._motorTorque;
          }

          _carTorqueVal = 0.0f;

          if (_startPoliceTimer)
          {
              // The bar shrinks from 1 to 0 over the duration; after 10 of 25 seconds its x scale
              // is 0.6.
              _policeTimeBar.localScale = new Vector3(1.0f - ((_policeTimer) / _policeDuration), 1.0f, 1.0f);
              _policeTimer += Time.deltaTime;
              // Once the timer passes 25 seconds during a chase, it resets, the police-gone super
              // state is entered, and the car is removed as a timeout.
              if (CarController.__hasPolice && _policeTimer > _policeDuration)
              {
                  _policeTimer = 0.0f;
                  StateManager._instance_.SetState(StateManager.GameState.gs_policeGone, StateManager.StateType.s_superState);
                  DestroyPoliceCar(CarController.PoliceGoneType.t_timeout);
              }
          }
    
		if(CarController.__hasPolice)
		{
			// Lerp clamps the ratio to the range 0 to 1. With the range 1.7 to 2.8, a police car
			// halfway to the destroy distance gets 2.25. A farther car gets more torque and so can
			// close the gap.
			_factor = Mathf.Lerp(_minFactorVal,_maxFactorVal,CarController.__policeDist/CarController.__policeDestroyDist);


			_speedFactor = _factor;
			_stabilityFactor = _factor;
			_flipFactor = _factor;
               _fourWDFactor = _factor;
		}
      }
      if (CarController.__hasPolice && !GameController._instance_.__gamePaused)
      {
          // The volume is full at distance 0 and silent at the destroy distance, falling off with
          // the square. At half the distance it is 0.25 times the effects volume.
          float target = 1.0f - Mathf.InverseLerp(0.0f, CarController.__policeDestroyDist, CarController.__policeDist);
          _policeAudioSource.volume = _soundFxVol * (target * target);


          // The chasing loop starts only when no clip is playing, so it waits for a non-looping
          // approaching clip to finish before taking over.
          if (!_policeChasingPlaying)
            PlayPoliceChasingAudio();

          // A sine at 15 rad/s, about 2.4 flashes per second, is mapped to the range 0 to 1. The
          // two materials swing between red and blue in opposite phase.
          float sirens = (Mathf.Sin(Time.time * 15.0f) * 0.5f) + 0.5f;
          _redMat.color = Color.Lerp(Color.red, Color.blue, sirens);
          _blueMat.color = Color.Lerp(Color.red, Color.blue, 1.0f - sirens);
      }
      else
      {
          _policeAudioSource.Stop();
      }

	}

  void PlayPoliceChasingAudio()
  {

      if (!_policeAudioSource.isPlaying)
      {
          _policeAudioSource.loop = true;
          _policeAudioSource.clip = _policeChasingAudio;
          _policeAudioSource.Play();
          _policeChasingPlaying = true;

      }
  }

  public void PlayPoliceAproachingAudio()
  {
      _policeAudioSource.loop = false;
      _policeAudioSource.clip = _policeAproachingAudio;
      _policeAudioSource.Play();
      _policeChasingPlaying = false;
  }
  public void StopPoliceAudio()
  {
      _policeAudioSource.Stop();
  }

	void FixedUpdate()
	{
		// The car counts as grounded if any of the first four wheels touches ground, so at least
		// four wheel colliders are required.
		_isGrounded = _wheelColliders[0].isGrounded || _wheelColliders[1].isGrounded || _wheelColliders[2].isGrounded || _wheelColliders[3].isGrounded;



		// Front wheels 0 and 1 use the car's front torque share times the 4WD factor; rear wheels
		// 2 and 3 use the speed factor.
		_wheelColliders[0].motorTorque = _motorTorqueVal * _carData._frontWheelsTorque * _fourWDFactor;
		_wheelColliders[1].motorTorque = _motorTorqueVal * _carData._frontWheelsTorque * _fourWDFactor;

		_wheelColliders[2].motorTorque = _motorTorqueVal * _speedFactor;
		_wheelColliders[3].motorTorque = _motorTorqueVal * _speedFactor;

		if(!_isGrounded)
		{
			// Extra downward push only while airborne, to bring the car back to the road.
			_rigidbody.AddForce(Vector3.down*_downForce);
		}

		for(int i = 0; i < _wheelColliders.Length;i++)
		{
			
			
			Quaternion quat;
			Vector3 pos;
			
			// Copies each collider's simulated pose onto its visual wheel mesh.
			_wheelColliders[i].GetWorldPose (out pos,out quat);
			_wheelMeshes[i].position = pos;
			_wheelMeshes[i].rotation = quat;
			
		}
	}

  public void Deactivate()
  {
      _controlActivated = false;
      _motorTorqueVal = 0.0f;
      _carTorqueVal = 0.0f;
      // Clearing _controlActivated skips the torque and timer block in Update. Added drag then
      // slows the car to a stop.
      _rigidbody.drag = 1.0f;

  }

  void OnDestroy()
  {
      // Clears the shared flag so the player car and UI stop treating a chase as active.
      CarController.__hasPolice = false;
  }
}
