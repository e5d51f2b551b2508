/*
 * Ends the run when this trigger touches a collider tagged FloorCollider while the game is not yet
 * over. It plays the crash sound, sets the crashed super state, turns off control and calls the
 * car controller's GameOver with 1.
 */
using UnityEngine;

public class GameOverCol : MonoBehaviour {

    public CarController _carController;

    void OnTriggerEnter(Collider col)
    {
        if (!GameController._instance_.__gameIsOver && col.tag == "FloorCollider")
        {
            AudioController._instance_.PlayCarCrashedAudio();
            StateManager._instance_.SetState(StateManager.GameState.gs_carCrashed, StateManager.StateType.s_superState);
            _carController.DeactivateControl();
            _carController.GameOver(1);
        }
    }
}
