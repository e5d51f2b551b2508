/*
 * When the police car's trigger touches a FloorCollider during a live game, the player's car
 * removes it as crashed, the crash super state is entered, and the siren stops while a crash sound
 * plays.
 */
using UnityEngine;

public class PoliceCarTrigger : MonoBehaviour {

  public PoliceCarController _carController;

	void OnTriggerEnter( Collider col)
	{
		if(CarController.__hasPolice && !GameController._instance_.__gameIsOver && col.tag == "FloorCollider")
		{
            GameController._instance_.__current_car.GetComponent<CarController>().DestroyPoliceCar(CarController.PoliceGoneType.t_crached);

            StateManager._instance_.SetState(StateManager.GameState.gs_policeCrashed, StateManager.StateType.s_superState);

            CarController.__policeCar.GetComponent<PoliceCarController>().StopPoliceAudio();

            AudioController._instance_.PlayPoliceCrashedAudio();
		}
	}
}
