/*
 * Follows the player's car each frame and pulls the camera back as the police car closes in. It
 * also moves the camera along its local z with the car's height and blurs the view once the game
 * is over.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraController : MonoBehaviour {

	Transform _transform;
	Camera _camera;
	Transform _cameraTrs;
	BlurOptimized _cameraBlur;

	public Transform _car;
	GameObject _policeCar;

	public Vector3 _noPolicecameraOffset = new Vector3(-10f,4f,5f);
	public Vector3 _policeCameraOffset = new Vector3(-17f,4f,10f);
	public Vector3 _cameraOffset;
	float _policeCameraDamp = 5f;
	float _minPoliceDist = 0f;
	float _maxPoliceDist = 25f;

	float _motionDamp = 20f;

	float _minHeight = -10f;
	float _maxHeight = 8f;
	float _minFlare = 0.1f;
	float _maxFlare = 0.5f;
	float _flareOffset = -0.2f;


	float _minDist = 2f;
	float _maxDist = -3f;
	float _distOffset = 1.5f;
	bool _carSet;
	float _carHeight;

	void Start () {
		_transform = GetComponent<Transform>();
		_camera = Camera.main;
		_cameraTrs = _camera.transform;
		_cameraBlur = Camera.main.GetComponent<BlurOptimized>();
		_cameraBlur.enabled = false;
		_cameraBlur.blurSize = 0f;
	}

	void LateUpdate () {

		if(_car){
			_policeCar = CarController.__policeCar;

			if(_policeCar){
				float policeDist = _policeCar.transform.position.z - _car.position.z;
				// A police car 25 or more ahead in z gives alpha 0, the normal offset; 0 or behind
				// gives 1, the police offset; 12.5 gives halfway.
				float offsetAlpha = 1 - Mathf.InverseLerp(_minPoliceDist,_maxPoliceDist,policeDist);
				_cameraOffset = Vector3.Lerp(_noPolicecameraOffset,_policeCameraOffset,offsetAlpha);
			}else{
				// Without a police car, the offset eases back to normal at rate 5 per second.
				_cameraOffset = Vector3.Lerp(_cameraOffset,_noPolicecameraOffset,Time.deltaTime * _policeCameraDamp);
			}

			_transform.position = Vector3.Lerp(_transform.position,_car.position+_cameraOffset,Time.deltaTime * _motionDamp);

			_carHeight = _transform.position.y;
			// Height -10 or lower gives local z 2 + 1.5 = 3.5; height 8 or more gives -3 + 1.5 =
			// -1.5.
			_cameraTrs.localPosition = new Vector3(0,0,Mathf.Lerp(_minDist,_maxDist,Mathf.InverseLerp(_minHeight,_maxHeight,_carHeight))+_distOffset);
		}

		if(GameController._instance_.__gameIsOver){
			_cameraBlur.enabled = true;
			// Blur grows by 3 per second up to 4, reaching full strength in about 1.3 seconds.
			_cameraBlur.blurSize += Time.deltaTime*3f;
			_cameraBlur.blurSize = Mathf.Clamp(_cameraBlur.blurSize,0f,4f);
		}
	}

}
