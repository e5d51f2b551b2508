/*
 * A persistent singleton that plays sound effects through the object's AudioSources. Coin pickups
 * use a separate source whose pitch climbs while pickups come quickly and resets after a pause.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public static AudioController _instance_;

	AudioSource _soundFxAudioSource;
	AudioSource _coinPickupAudioSource;

	public AudioClip _clickAudio;
	public AudioClip _buttonAudio;
	public AudioClip _swipItemAudio;
	public AudioClip _unlockItemAudio;
	public AudioClip _startGameAudio;
	public AudioClip _GasolinePickupAudio;
	public AudioClip _magixBoxFxAudio;
	public AudioClip _gemPickupAudio;
	public AudioClip _ScoreSplashAudio;
	public AudioClip[] _hornsAudio;
	public AudioClip _carCrashedAudio;
	public AudioClip[] _carHitGroundAudio;
	public AudioClip _policeCrashedAudio;
	public AudioClip _coinPickupAudio;

	float _coinAudioParam = 0f;
	float _coinAudioPitch = 1f;
	float _coinAudioRate = 0.2f;


	void Awake()
	{
		if (_instance_ == null) { 	
			DontDestroyOnLoad(gameObject);
			_instance_ = this;
		}
		else if (_instance_ != this) {
			Destroy(gameObject);
		}
	}

	void Start () {
		// Relies on component order: index 1 is the effects source and index 2 the coin source, so
		// the object needs at least three AudioSources; the first is not used here.
		AudioSource [] mySources = GetComponents<AudioSource>();
		_soundFxAudioSource = mySources[1];
		_coinPickupAudioSource = mySources[2];
	}

	public void PlayScoreSplashAudio(){
		_soundFxAudioSource.PlayOneShot(_ScoreSplashAudio);
	}

	public void PlayPoliceCrashedAudio(){
		_soundFxAudioSource.PlayOneShot(_policeCrashedAudio);
	}

	public void PlayCarHitGroundAudio(int idx){
		_soundFxAudioSource.PlayOneShot(_carHitGroundAudio[idx]);
	}	

	public void PlayCarCrashedAudio(){
		_soundFxAudioSource.PlayOneShot(_carCrashedAudio);
	}

	public void PlayGemPickUpAudio(){
		_soundFxAudioSource.PlayOneShot(_gemPickupAudio);
	}	

	public void PlayMagicBoxFxAudio(){
		_soundFxAudioSource.PlayOneShot(_magixBoxFxAudio);
	}	

	public void PlayGasolinePickupAudio(){
		_soundFxAudioSource.PlayOneShot(_GasolinePickupAudio);
	}

	public void PlayClickAudio(){
		_soundFxAudioSource.PlayOneShot(_clickAudio);
	}

	public void PlayButtonAudio(){
		_soundFxAudioSource.PlayOneShot(_buttonAudio);
	}	

	public void PlaySwipItemAudio(int carIdx){
		// Picks the horn clip by car index, so carIdx must be within _hornsAudio.
		_soundFxAudioSource.PlayOneShot(_hornsAudio[carIdx]);
	}

	public void PlayUnlockItemAudio(){
		_soundFxAudioSource.PlayOneShot(_unlockItemAudio);
	}

	public void PlayStartGameAudio(){
		_soundFxAudioSource.PlayOneShot(_startGameAudio);
	}

	public void SetSoundFxVolume(float volume){
		_soundFxAudioSource.volume = volume;
		// Coin pickups play at half the effects volume.
		_coinPickupAudioSource.volume = volume*0.5f;
	}

	public void PlayCoinPickupAudio(){

		// Each pickup restarts the one-second timer and raises the pitch by 0.2 before playing, so
		// three quick pickups play at 1.2, 1.4 and 1.6.
		_coinAudioParam=0f;
		_coinAudioPitch += _coinAudioRate;
		_coinPickupAudioSource.pitch = _coinAudioPitch;
		_coinPickupAudioSource.PlayOneShot(_coinPickupAudio);

	}

	void Update () {
		_coinAudioParam += Time.deltaTime;
		// After more than a second without a pickup, the pitch drops back to 1.
		if(_coinAudioParam > 1f ){
			_coinAudioParam =0f;
			_coinAudioPitch =1f;
		}	
	}

}
