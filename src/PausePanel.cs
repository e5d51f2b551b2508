/*
 * Handles the buttons of the in-game pause panel. Each handler first sets Time.timeScale back to 1
 * and clears GameController's pause flag, so game time runs again whether the player resumes,
 * restarts or leaves. Restart and main menu both pass the run's CarController figures to
 * UpdateLevelData before the run ends, then reset two VoiceController parameters to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : MonoBehaviour {

    public void OnResume()
    {
        Time.timeScale = 1;
        GameController._instance_.__gamePaused = false;
        AudioController._instance_.PlayButtonAudio();
        gameObject.SetActive(false);

        // Restarts the police car's approach sound only when a police car is present.
        if(CarController.__policeCar)
        {
            CarController.__policeCar.GetComponent<PoliceCarController>().PlayPoliceAproachingAudio();
        }
    }

	public void OnRestart()
    {
        Time.timeScale = 1;
        CarController.SetGameTime();
        GameController._instance_.__gamePaused = false;
        AudioController._instance_.PlayButtonAudio();

        GameController._instance_.UpdateLevelData(CarController.__coins,
                                                    CarController.__distance,
                                                    CarController.__maxHeight,
                                                    CarController.__maxSpeed,
                                                    CarController.__score);

        // This is the same call MainMenu.StartGame uses to begin play, so the restart goes through
        // the normal start path.
        GameController._instance_.OnGo();

        VoiceController._instance_._idleParam = 0;
        VoiceController._instance_._mainMenuStopTalkingParam = 0;
    }

    public void OnGotoMainMenu()
    {
        Time.timeScale = 1;
        CarController.SetGameTime();
        GameController._instance_.__gamePaused = false;
        AudioController._instance_.PlayButtonAudio();

        GameController._instance_.UpdateLevelData(CarController.__coins,
                                                    CarController.__distance,
                                                    CarController.__maxHeight,
                                                    CarController.__maxSpeed,
                                                    CarController.__score);

        // LoadScene finishes on a later frame, so __current_scene is already MainMenu_Scn before
        // the menu scene is actually up.
        SceneManager.LoadScene(1);
        GameController._instance_.__current_scene = GameController.ScenesEnum.MainMenu_Scn;

        VoiceController._instance_._idleParam = 0;
        VoiceController._instance_._mainMenuStopTalkingParam = 0;
    }
}
