/*
 * Runs a pre-round countdown while the static flag is set, passing whole seconds to ServerRpcs and
 * hiding the bomb timer text. At zero it plays the bomb sound, starts the bomb timer, marks the
 * round as started and clears the flag.
 */
using UnityEngine;
using TMPro;
using Unity.Netcode;
public class RoundStartTimer : MonoBehaviour
{
    public static float timeRemaining = 5;
    public static bool RoundStartTimerIsRunning = false;

    float seconds;
    public GameObject roundStartTimer;
    public AudioSource bombAudio;

    void Update()
    {
        if (RoundStartTimerIsRunning)
        {
            if (timeRemaining > 0)
            {
                roundStartTimer.SetActive(true);
                timeRemaining -= Time.deltaTime;
                // Floors the remainder to whole seconds, so 4.3 seconds left shows as 4.
                seconds = Mathf.FloorToInt(timeRemaining % 60);
                GetComponent<ServerRpcs>().UpdateRoundStartTimer(seconds);
                GetComponent<NetworkBomb>().timerText.gameObject.SetActive(false);
            }
            else
            {
                bombAudio.Play();
                roundStartTimer.SetActive(false);
                BombScript.timerIsRunning = true;
                ServerRpcs.roundStarted = true;
                GetComponent<NetworkBomb>().timerText.gameObject.SetActive(true);
                Debug.Log("Round started!");
                // Any overshoot below zero is reset to 0. A later run that keeps this value goes
                // straight to the finishing branch unless timeRemaining is set again first.
                timeRemaining = 0;
                RoundStartTimerIsRunning = false;
            }

        }else{
            roundStartTimer.SetActive(false);
        }
    }
}
