/*
 * Sends the bomb countdown to all clients at most once a second and shows it as text. When it
 * reaches zero, it plays the explosion sound, resets the bomb's static timer and reports the
 * explosion through a ServerRpcs call.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class NetworkBomb : NetworkBehaviour
{
    bool changeText = true;
    public TMPro.TextMeshProUGUI timerText;
    public AudioSource bombAudio;
    public void UpdateBombTimer(float time)
    {
        if (changeText)
        {
            UpdateBombTimerClientRpc(time);
            // Calls that arrive within a second of the last broadcast are dropped until
            // WaitFor1Second clears this flag.
            changeText = false;
            StartCoroutine(WaitFor1Second());
        }
    }

    [ClientRpc]
    private void UpdateBombTimerClientRpc(float time)
    {
        timerText.gameObject.SetActive(true);
        if (time == 60)
        {
            timerText.text = "1:00";
        }
        else if (time < 10)
        {
            // For whole seconds, 7 shows as 00:07 and 25 as 00:25.
            timerText.text = "00:0" + time.ToString();
        }
        else
        {
            timerText.text = "00:" + time.ToString();
        }
        if (time <= 0)
        {
            bombAudio.Play();
            BombScript.timerIsRunning = false;
            BombScript.timeRemaining = 60;
            Debug.Log("Bomb exploded!");
            GetComponent<ServerRpcs>().BombExplodedServerRpc(1);
            BombScript.timerIsRunning = false;
        }
    }

    IEnumerator WaitFor1Second()
    {
        yield return new WaitForSeconds(1);
        changeText = true;
    }
}
