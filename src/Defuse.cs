/*
 * Lets the local player defuse the bomb by facing it within range and holding E until a countdown
 * runs out. Progress is drawn on a bar, and on completion the code tells the server through a
 * ServerRpcs call which team defused it. Progress and the defused flag live in static fields, and
 * the bomb's static timer is stopped when defusing finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class Defuse : MonoBehaviour
{
    public GameObject bomb;
    public float offset;
    public float distance;
    public bool readyToDefuse;
    public static bool defusing;
    public float defuseTimeRemaining = 5;
    float originalDefuseTime;
    float seconds;
    public float defuseInterval = .5f;
    bool defuseIntervalReady = true;

    public BombScript bombScript;
    public GameObject defuseBar;
    public GameObject defuseBarBackground;
    public static bool defused;

    public Transform player;
    public static bool allowedTodefuse;
    public ServerRpcs serverRpcs;

    void Start()
    {
        // Kept so progress can be reset to the full time and the bar scaled as a fraction of it.
        originalDefuseTime = defuseTimeRemaining;
        defuseBarBackground.SetActive(false);
    }

    IEnumerator DefuseInterval()
    {
        yield return new WaitForSeconds(defuseInterval);
        defuseIntervalReady = true;
    }

    void Update()
    {
        if (!allowedTodefuse)
        {
            return;
        }
        // Finds the local player by name: client 0 looks for player1.
        int id = System.Convert.ToInt32(NetworkManager.Singleton.LocalClientId) + 1;
        if (GameObject.Find("player" + id.ToString()) != null)
        {
            player = GameObject.Find("player" + id.ToString()).transform;
        }
        else
        {
            return;
        }
        // The dot product of the unit direction to the bomb and the player's forward is 1 when
        // facing the bomb squarely and falls as the player turns away, so offset sets how closely
        // they must face it.
        float dot = Vector3.Dot((bomb.transform.position - player.position).normalized, player.forward);
        float dis = (bomb.transform.position - player.position).magnitude;
        if (dot > offset && dis <= distance)
        {
            readyToDefuse = true;
            if (Input.GetKey(KeyCode.E) && defuseIntervalReady && !defused)
            {
                defusing = true;
                StopAllCoroutines();
                Defusing();
            }
            else
            {
                // Releasing E resets progress and blocks a restart until defuseInterval seconds
                // pass; the StopAllCoroutines above cancels pending waits once defusing resumes.
                defuseIntervalReady = false;
                StartCoroutine(DefuseInterval());
                defuseBarBackground.SetActive(false);
                readyToDefuse = false;
                defusing = false;
                defuseTimeRemaining = originalDefuseTime;
            }
        }
        else
        {
            defuseBarBackground.SetActive(false);
            readyToDefuse = false;
            defusing = false;
            defuseTimeRemaining = originalDefuseTime;
        }
    }
    private void Defusing()
    {
        if (defusing)
        {
            defuseBarBackground.SetActive(true);
            if (defuseTimeRemaining > 0)
            {
                defuseTimeRemaining -= Time.deltaTime;
                // With 5 seconds in total and 2.5 left, the bar is drawn at half width.
                defuseBar.transform.localScale = new Vector3(defuseTimeRemaining / originalDefuseTime, 1, 1);
                seconds = Mathf.FloorToInt(defuseTimeRemaining % 60);
            }
            else
            {
                BombScript.timerIsRunning = false;
                BombScript.timeRemaining = 60;
                Debug.Log("Defused!");
                serverRpcs.BombDefusedServerRpc(PublicVariables.team);
                defused = true;
                defusing = false;
                BombScript.timerIsRunning = false;
                defuseTimeRemaining = 0;
            }
        }
        else
        {
            defuseBarBackground.SetActive(false);
        }
    }
}
