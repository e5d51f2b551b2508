/*
 * Drives the player car from screen-half input, keeps the run's statistics in static fields, and
 * ends the run when fuel runs out or the police catch up. Start copies the tuning in _carData into
 * the rigidbody and every wheel collider. The StartGame coroutine then holds gravity at zero until
 * the loading panel reports that the game has started. Update turns input into torque values,
 * drains fuel, tracks distance and height, and runs the police logic; FixedUpdate applies those
 * torques to wheel colliders 0–3 and syncs the wheel meshes. Forward travel runs toward negative
 * z, so distance and speed are computed from negated z.
 */
using System.Collections;
using UnityEngine;

public class CarController : MonoBehaviour
{
	public enum PoliceGoneType
	{
		t_crached,
		t_farAway,
		t_timeout
	}

	/// <summary>
	/// Gap in z behind the car past which a spawned police car counts as escaped and is removed by
	/// HandlePoliceCar.
	/// </summary>
	public const float __policeDestroyDist = 120f;

	protected Transform _transform;

	[System.NonSerialized]
	public Rigidbody _rigidbody;

	private AudioSource _engineAudio;

	public Transform[] _wheelMeshes;

	public WheelCollider[] _wheelColliders;

	[SerializeField]
	public CarData _carData;

	protected float _motorTorqueVal;

	protected float _carTorqueVal;

	public static bool _rightPress;

	public bool _isGrounded;

	[Header("[Down Force]")]
	public float _downForce;

	[Header("Fuel&Dist")]
	public float _fuelRate;

	public static float __fuel;

	public static float __distance;

	private float _initZ;

	public static int __coins;

	private HUDController _HUD;

	private static InGameScores _inGameScore;

	private GameOverPanel _gameOverPanel;

	public static float __maxSpeed;

	public static float __maxHeight;

	public static int __score;

	public static int __inAirScore;

	public static int __highSpeedScore;

	public static int __highHeightScore;

	public static int __policeScapeScore;

	private bool _fuelIsFinishing;

	private bool _highHeight;

	private bool _highSpeed;

	private bool _highDist;

	public bool _policeApproaching;

	private bool _isHandheld = true;

	public static bool _controlActive;

	public GameObject _frontLight;

	protected float _soundFxVol;

	public static float __gameInitTime;

	public static float __gameTime;

	private float _engineVol = 0.5f;

	private float _enginePitch = 0.5f;

	public float _minEngineVol = 0.5f;

	public float _maxEngineVol = 1.5f;

	public float _minEnginePitch = 2f;

	public float _maxEnginePitch = 4.5f;

	public float _backDrivingVol = 1f;

	public float _backDrivingPitch = -1.5f;

	public bool _carSettled;

	private float _inAirMaxTime1 = 0.1f;

	private float _inAirMaxTime2 = 0.66f;

	private float _inAirMaxTime3 = 1.2f;

	public static int _toucheCount;

	private float _inAirTimer;

	private Vector3 _carVelocity;

	public static GameObject __policeCar;

	public static float _policeInitZ;

	private float _policeSpawnDistThreshold = 1100f;

	public static float __policeDist;

	public static bool __hasPolice;

	public static bool _leftPress = false;

	private void Awake()
	{
		if (SystemInfo.deviceType == DeviceType.Handheld)
		{
			_isHandheld = true;
		}
		else
		{
			_isHandheld = false;
		}
		// Static fields outlive the instance, so each new run resets them here; otherwise coins,
		// fuel and scores from the previous run would carry over.
		_policeInitZ = 0f;
		__coins = 0;
		__fuel = 1f;
		__distance = 0f;
		__maxHeight = 0f;
		__maxSpeed = 0f;
		__score = 0;
		__inAirScore = 0;
		__highSpeedScore = 0;
		__highHeightScore = 0;
		__policeScapeScore = 0;
		_HUD = GameObject.Find("_HUD_").GetComponent<HUDController>();
		// Expects child 4 of the HUD's parent to hold InGameScores, so reordering that hierarchy
		// breaks this lookup.
		_inGameScore = _HUD.transform.parent.GetChild(4).GetComponent<InGameScores>();
		_gameOverPanel = GameObject.Find("_GameOver_").GetComponent<GameOverPanel>();
		__policeCar = null;
		__hasPolice = false;
		GameController._instance_.__gameIsOver = false;
	}

	private void Start()
	{
		Time.timeScale = 1f;
		_transform = GetComponent<Transform>();
		_rigidbody = GetComponent<Rigidbody>();
		_engineAudio = GetComponent<AudioSource>();
		_rigidbody.centerOfMass = Vector3.zero;
		_rigidbody.mass = _carData._carMass;
		// WheelFrictionCurve and JointSpring are structs, so each one is copied, edited and
		// assigned back; without the assignment the collider keeps its old values.
		for (int i = 0; i < _wheelColliders.Length; i++)
		{
			_wheelColliders[i].mass = _carData._wheelMass;
			_wheelColliders[i].wheelDampingRate = _carData._wheelDampingRate;
			WheelFrictionCurve forwardFriction = _wheelColliders[i].forwardFriction;
			forwardFriction.extremumValue = _carData._wheelFriction;
			forwardFriction.asymptoteValue = _carData._wheelFriction;
			_wheelColliders[i].forwardFriction = forwardFriction;
			_wheelColliders[i].suspensionDistance = _carData._suspensionDistance;
			JointSpring suspensionSpring = _wheelColliders[i].suspensionSpring;
			suspensionSpring.spring = _carData._suspensionSpring;
			suspensionSpring.damper = _carData._suspensionDamper;
			suspensionSpring.targetPosition = _carData._suspensionTargetPosition;
			_wheelColliders[i].suspensionSpring = suspensionSpring;
		}
		// Baseline for __distance, measured as travel toward negative z from the spawn point.
		_initZ = _transform.position.z;
		if (GameController._instance_.__current_scene == GameController.ScenesEnum.Night_scn)
		{
			_frontLight.SetActive(true);
		}
		else
		{
			_frontLight.SetActive(false);
		}
		_soundFxVol = GameController._instance_.__gameData__.__soundFxVolume * 1.25f;
		StartCoroutine(StartGame());
	}

	private IEnumerator StartGame()
	{
		LoadingPanel._instance_._gameStarted = false;
		_controlActive = false;
		_carSettled = false;
		// Physics.gravity is global, so the car and every other rigidbody float until the loading
		// panel sets _gameStarted; the car's own gravity is applied afterwards.
		Physics.gravity = new Vector3(0f, 0f, 0f);
		yield return new WaitUntil(() => LoadingPanel._instance_._gameStarted);
		_controlActive = true;
		Physics.gravity = new Vector3(0f, _carData._gravity, 0f);
		_engineAudio.Play();
		// Start of the timed run; SetGameTime subtracts this value.
		__gameInitTime = Time.time;
	}

	/// <summary>
	/// With exactly one touch, the right half gives negative torque and the left half positive;
	/// motor torque changes when grounded, body torque when airborne, and the other keeps its last
	/// value. Zero or several touches clear both.
	/// </summary>
	private void HandleTouch()
	{
		_toucheCount = Input.touchCount;
		if (_toucheCount == 1)
		{
			if (Input.GetTouch(0).position.x > Screen.width * 0.5f)
			{
				_rightPress = true;
				_leftPress = false;
				if (_isGrounded)
				{
					_motorTorqueVal = -_carData._motorTorque;
				}
				else
				{
					_carTorqueVal = -_carData._carTorque;
				}
			}
			else
			{
				_rightPress = false;
				_leftPress = true;
				if (_isGrounded)
				{
					_motorTorqueVal = _carData._motorTorque;
				}
				else
				{
					_carTorqueVal = _carData._carTorque;
				}
			}
		}
		else
		{
			_rightPress = false;
			_leftPress = false;
			_motorTorqueVal = 0f;
			_carTorqueVal = 0f;
		}
	}

	/// <summary>
	/// Unlike HandleTouch, the right half sets both torques whatever the ground state, and the left
	/// half always sets body torque but motor torque only when grounded.
	/// </summary>
	private void HandleMouse()
	{
		if (Input.GetMouseButton(0))
		{
			if (Input.mousePosition.x > Screen.width * 0.5f)
			{
				_rightPress = true;
				_leftPress = false;
				_motorTorqueVal = -_carData._motorTorque;
				_carTorqueVal = -_carData._carTorque;
			}
			else
			{
				_rightPress = false;
				_leftPress = true;
				_carTorqueVal = _carData._carTorque;
				if (_isGrounded)
				{
					_motorTorqueVal = _carData._motorTorque;
				}
			}
		}
		else
		{
			_rightPress = false;
			_leftPress = false;
			_motorTorqueVal = 0f;
			_carTorqueVal = 0f;
		}
	}

	private void Update()
	{
		if (_isGrounded)
		{
			// Latches true on the first frame any wheel touches ground and is never cleared here.
			_carSettled = true;
		}
		if (_controlActive)
		{
			// Same branching as HandleMouse, written inline.
			if (Input.GetMouseButton(0))
			{
				if (Input.mousePosition.x > Screen.width * 0.5f)
				{
					_rightPress = true;
					_leftPress = false;
					_motorTorqueVal = -_carData._motorTorque;
					_carTorqueVal = -_carData._carTorque;
				}
				else
				{
					_rightPress = false;
					_leftPress = true;
					_carTorqueVal = _carData._carTorque;
					if (_isGrounded)
					{
						_motorTorqueVal = _carData._motorTorque;
					}
				}
			}
			else
			{
				_rightPress = false;
				_leftPress = false;
				_motorTorqueVal = 0f;
				_carTorqueVal = 0f;
			}
			// Fuel is a 0–1 fraction drained per second; for example, a _fuelRate of 0.01 empties
			// a full tank in 100 seconds.
			__fuel -= _fuelRate * Time.deltaTime;
			__fuel = Mathf.Clamp01(__fuel);
			// Clamped so that rolling back behind the spawn point reads as 0, never negative.
			__distance = Mathf.Clamp(_initZ - _transform.position.z, 0f, float.PositiveInfinity);
			if (!_highDist && __distance > StateManager._instance_._highDistanceThreshold)
			{
				_highDist = true;
			}
			// The state is raised once on crossing below the threshold, and the flag rearms only
			// after fuel rises above it again.
			if (!_fuelIsFinishing && __fuel < StateManager._instance_._fuelIsFinishingThreshold)
			{
				StateManager._instance_.SetState(StateManager.GameState.gs_fuelIsFinishing, StateManager.StateType.s_normalState, -1);
				_fuelIsFinishing = true;
			}
			if (__fuel > StateManager._instance_._fuelIsFinishingThreshold)
			{
				_fuelIsFinishing = false;
			}
			// GameOver clears _controlActive, so this block stops running from the next frame and
			// the game over does not repeat.
			if (__fuel < 0.001f)
			{
				StateManager._instance_.SetState(StateManager.GameState.gs_fuelFinished, StateManager.StateType.s_superState, -1);
				GameOver(0);
			}
			// Same once-per-crossing pattern as fuel: the splash shows when the car rises above
			// the threshold and rearms after it drops below.
			if (!_highHeight)
			{
				if (_transform.position.y > StateManager._instance_._highHeightThreshold)
				{
					StateManager._instance_.SetState(StateManager.GameState.gs_highHeight, StateManager.StateType.s_permanentState, -1);
					_highHeight = true;
					_inGameScore.ShowHighHeightSplash();
				}
			}
			if (_transform.position.y < StateManager._instance_._highHeightThreshold)
			{
				_highHeight = false;
			}
			if (_transform.position.y > __maxHeight)
			{
				__maxHeight = _transform.position.y;
			}
			HandlePoliceCar();
		}
		// Audio keeps updating while control is inactive, so the game-over fade still plays.
		HandleEngineAudio();
		HandleGroundHitAudio();
	}

	/// <summary>
	/// Lerp with t = deltaTime·0.7 closes a fraction of the gap each frame; at 60 fps that is about
	/// 1.2%, so the engine ramps up smoothly. The left-half target pitch of −1.5 makes the
	/// AudioSource play backwards.
	/// </summary>
	private void HandleEngineAudio()
	{
		if (_rightPress)
		{
			_engineVol = Mathf.Lerp(_engineVol, _maxEngineVol, Time.deltaTime * 0.7f);
			_enginePitch = Mathf.Lerp(_enginePitch, _maxEnginePitch, Time.deltaTime * 0.7f);
		}
		else if (_leftPress)
		{
			_engineVol = Mathf.Lerp(_engineVol, _backDrivingVol, Time.deltaTime);
			_enginePitch = Mathf.Lerp(_enginePitch, _backDrivingPitch, Time.deltaTime);
		}
		else
		{
			_engineVol = Mathf.Lerp(_engineVol, _minEngineVol, Time.deltaTime);
			_enginePitch = Mathf.Lerp(_enginePitch, _minEnginePitch, Time.deltaTime);
		}
		// Runs after the input branch, so on game over the fade toward silence wins over any
		// press.
		if (GameController._instance_.__gameIsOver)
		{
			_engineVol = Mathf.Lerp(_engineVol, 0f, Time.deltaTime);
			_enginePitch = Mathf.Lerp(_enginePitch, 0f, Time.deltaTime);
		}
		_engineAudio.volume = _engineVol * _soundFxVol;
		_engineAudio.pitch = _enginePitch;
	}

	/// <summary>
	/// Pausing stops the engine sound and unpausing restarts it. Airtime builds while airborne, and
	/// on the landing frame a clip is picked by band: 0.1–0.66 s gives 0, 0.66–1.2 s gives 1, above
	/// 1.2 s gives 2. For example, 0.8 s plays clip 1. Under 0.1 s or exactly on a boundary plays
	/// nothing.
	/// </summary>
	private void HandleGroundHitAudio()
	{
		if (GameController._instance_.__gamePaused)
		{
			_engineAudio.Stop();
		}
		else if (!_engineAudio.isPlaying)
		{
			_engineAudio.Play();
		}
		if (!_isGrounded)
		{
			_inAirTimer += Time.deltaTime;
			return;
		}
		if (_inAirTimer > _inAirMaxTime1 && _inAirTimer < _inAirMaxTime2)
		{
			AudioController._instance_.PlayCarHitGroundAudio(0);
		}
		else if (_inAirTimer > _inAirMaxTime2 && _inAirTimer < _inAirMaxTime3)
		{
			AudioController._instance_.PlayCarHitGroundAudio(1);
		}
		else if (_inAirTimer > _inAirMaxTime3)
		{
			AudioController._instance_.PlayCarHitGroundAudio(2);
		}
		_inAirTimer = 0f;
	}

	public void DeactivateControl()
	{
		_controlActive = false;
		_rightPress = false;
		_leftPress = false;
		_motorTorqueVal = 0f;
		_carTorqueVal = 0f;
		// Drag of 1 lets the car coast to a stop once torque is zero.
		_rigidbody.drag = 1f;
		if (__policeCar)
		{
			__policeCar.GetComponent<PoliceCarController>().Deactivate();
		}
	}

	/// <summary>
	/// Elapsed run time, logged in whole seconds because of the cast to long.
	/// </summary>
	public static void SetGameTime()
	{
		__gameTime = Time.time - __gameInitTime;
		AnalyticsManager._instance_._GA.LogTiming("InGameTime", (long)__gameTime, GameController._instance_.__scene_enum.ToString(), GameController._instance_.__car_enum.ToString());
		Debug.Log((long)__gameTime);
	}

	public void GameOver(int gameOverTyp)
	{
		// The score is computed before anything else resets state. Each whole unit of distance
		// counts triple: 500.7 distance, 20 coins and no bonuses give 1500 + 20 = 1520.
		__score = 3 * (int)__distance + __coins + __inAirScore + __highHeightScore + __highSpeedScore + __policeScapeScore;
		GameController._instance_.GameOver();
		RoadController._instance_.HideEverythingsOnRoad();
		DeactivateControl();
		_HUD.HidePanel();
		_gameOverPanel.ShowJenabKhanPanelText(gameOverTyp);
		SetGameTime();
		// The HUD hides immediately, while the game-over panel appears only after the 2-second
		// coroutine delay.
		StartCoroutine(GameOverCo(gameOverTyp));
	}

	private IEnumerator GameOverCo(int gameOverTyp)
	{
		yield return new WaitForSeconds(2f);
		_gameOverPanel.ShowPanel();
	}

	private void FixedUpdate()
	{
		_carVelocity = _rigidbody.velocity;
		// Indexes four colliders directly, so _wheelColliders needs at least four entries.
		_isGrounded = _wheelColliders[0].isGrounded || _wheelColliders[1].isGrounded || _wheelColliders[2].isGrounded || _wheelColliders[3].isGrounded;
		// Colliders 0 and 1 get motor torque scaled by _frontWheelsTorque; a value of 0 leaves
		// drive on 2 and 3 only.
		_wheelColliders[0].motorTorque = _motorTorqueVal * _carData._frontWheelsTorque;
		_wheelColliders[1].motorTorque = _motorTorqueVal * _carData._frontWheelsTorque;
		_wheelColliders[2].motorTorque = _motorTorqueVal;
		_wheelColliders[3].motorTorque = _motorTorqueVal;
		// In the air, body torque about x lets input pitch the car, and extra downward force
		// shortens jumps.
		if (!_isGrounded)
		{
			_rigidbody.AddTorque(-_carTorqueVal, 0f, 0f);
			_rigidbody.AddForce(Vector3.down * _downForce);
		}
		// Sized by the collider array, so _wheelMeshes must have at least as many entries.
		for (int i = 0; i < _wheelColliders.Length; i++)
		{
			_wheelColliders[i].GetWorldPose(out var position, out var rotation);
			_wheelMeshes[i].position = position;
			_wheelMeshes[i].rotation = rotation;
		}
		// Hysteresis: with a threshold of 50, the splash fires above 50 and rearms only below 40.
		if (!_highSpeed)
		{
			if (-_rigidbody.velocity.z > StateManager._instance_._highSpeedThreshold)
			{
				StateManager._instance_.SetState(StateManager.GameState.gs_highSpeed, StateManager.StateType.s_permanentState, -1);
				_highSpeed = true;
				_inGameScore.ShowHighSpeedSplash();
			}
		}
		if (-_rigidbody.velocity.z < StateManager._instance_._highSpeedThreshold - 10f)
		{
			_highSpeed = false;
		}
		if (-_rigidbody.velocity.z > __maxSpeed)
		{
			__maxSpeed = -_rigidbody.velocity.z;
		}
	}

	private void HandlePoliceCar()
	{
		if (__policeCar)
		{
			// Positive means the police car is behind, because the player moves toward negative z.
			__policeDist = __policeCar.transform.position.z - _transform.position.z;
			if (!_policeApproaching && __policeDist < StateManager._instance_._policeApproachingThreashold)
			{
				__policeCar.GetComponent<PoliceCarController>().PlayPoliceAproachingAudio();
				StateManager._instance_.SetState(StateManager.GameState.gs_policeApproching, StateManager.StateType.s_superState, -1);
				_policeApproaching = true;
				PoliceCarController._startPoliceTimer = true;
			}
			if (__policeDist > StateManager._instance_._policeApproachingThreashold)
			{
				_policeApproaching = false;
			}
			// Below −4 the police car is ahead of the player, which counts as caught and ends the
			// run with type 2.
			if (__policeDist < -4f)
			{
				StateManager._instance_.SetState(StateManager.GameState.gs_policeCatched, StateManager.StateType.s_superState, -1);
				GameOver(2);
			}
			// __hasPolice is cleared by DestroyPoliceCar, so escape fires once while the destroy
			// coroutine is still waiting.
			if (__hasPolice && __policeDist > __policeDestroyDist)
			{
				DestroyPoliceCar(PoliceGoneType.t_farAway);
				StateManager._instance_.SetState(StateManager.GameState.gs_policeGone, StateManager.StateType.s_superState, -1);
			}
		}
		else if (__distance - _policeInitZ > _policeSpawnDistThreshold)
		{
			_policeInitZ = __distance;
			StartCoroutine(SpawnPoliceCar());
		}
	}

	private IEnumerator SpawnPoliceCar()
	{
		// Captures the current pose, waits until the player is 18 units further on, then places
		// the police car at the captured spot behind them.
		Vector3 pCarPos = _transform.position;
		Quaternion pCarRot = _transform.rotation;
		yield return new WaitUntil(() => pCarPos.z - _transform.position.z > 18f);
		__policeCar = Instantiate(GameController._instance_.__policeCar, pCarPos, pCarRot);
		__hasPolice = true;
		StateManager._instance_.SetState(StateManager.GameState.gs_policeApearing, StateManager.StateType.s_superState, -1);
	}

	public void DestroyPoliceCar(PoliceGoneType pgTyp)
	{
		_inGameScore.ShowPoliceScapeSplash();
		// Resets the spawn baseline so the next police car needs another 1100 of distance.
		_policeInitZ = __distance;
		__hasPolice = false;
		StartCoroutine(DestroyPoliceCarCo(pgTyp));
	}

	/// <summary>
	/// Deactivates the car, waits until the gap exceeds 15 and then half a second, and checks the
	/// reference again since Unity objects compare as null once destroyed. Clearing __policeCar
	/// returns HandlePoliceCar to its spawn branch.
	/// </summary>
	private IEnumerator DestroyPoliceCarCo(PoliceGoneType pgTyp)
	{
		if (__policeCar)
		{
			__policeCar.GetComponent<PoliceCarController>().Deactivate();
			yield return new WaitUntil(() => __policeDist > 15f);
			yield return new WaitForSeconds(0.5f);
			if (__policeCar)
			{
				Destroy(__policeCar);
			}
			__policeCar = null;
		}
	}
}
