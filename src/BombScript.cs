/*
 * Counts the bomb down while timerIsRunning is set and hands NetworkBomb the whole seconds left,
 * so the text runs from 1:00 to 00:00 and the bomb explodes when the time is up.
 */
using UnityEngine;

public class BombScript : MonoBehaviour
{
    public static bool timerIsRunning = false;
    public static float timeRemaining = 60;
    public NetworkBomb networkBomb;

    void Update()
    {
        if (timerIsRunning)
        {
            timeRemaining = Mathf.Clamp(timeRemaining - Time.deltaTime, 0, 60);
            networkBomb.UpdateBombTimer(Mathf.CeilToInt(timeRemaining));
        }
    }
}
