using UnityEngine;

public class PoliceCarTrigger : MonoBehaviour {

  public PoliceCarController _carController;

	void OnTriggerEnter( Collider col)
	{
		if(CarController.__hasPolice && !GameController._instance_.__gameIsOver && col.tag == "FloorCollider")
		{
            GameController._instance_.__current_car.GetComponent<CarController>().DestroyPoliceCar(CarController.PoliceGoneType.t_crached);

            StateManager._instance_.SetState(StateManager.GameState.gs_policeCrashed, StateManager.StateType.s_superState);

            float terget = 1.0f - Mathf.InverseLerp(0.0f, 120.0f, CarController.__policeDist);
            CarController.__policeCar.GetComponent<PoliceCarController>().StopPoliceAudio();

            AudioController._instance_.PlayPoliceCrashedAudio();
		}
	}
}
