/*
 * Counts the warmup down while WarmupTimerIsRunning is set, showing the round start timer and
 * hiding the bomb timer text. When the count reaches zero, it hides the timer, marks the game as
 * started, pins the time at 0, stops itself and starts RoundStartTimer.
 */
using UnityEngine;

public class Warmup : MonoBehaviour
{
    private float seconds;
    public static float timeRemaining = 600f ;
    public static bool WarmupTimerIsRunning = false;
    public GameObject roundStartTimer;

    void Update()
    {
        if (WarmupTimerIsRunning)
        {
            if (timeRemaining > 0)
            {
                roundStartTimer.SetActive(true);
                timeRemaining -= Time.deltaTime;
                seconds = Mathf.FloorToInt(timeRemaining % 60);

                // This runs every frame of the countdown, so the server receives the remaining
                // time once per frame.
                GetComponent<ServerRpcs>().UpdateWarmupTimerServerRpc(timeRemaining);
                GetComponent<NetworkBomb>().timerText.gameObject.SetActive(false);
            }
            else
            {
                roundStartTimer.SetActive(false);
                RoundStartTimer.RoundStartTimerIsRunning = true;

                PublicVariables.gamestarted = true;
                Debug.Log("Game started!");
                timeRemaining = 0f;
                WarmupTimerIsRunning = false;
            }
        }
    }
}
