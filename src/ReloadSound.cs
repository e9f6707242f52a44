/*
 * Mutes the reload sound for its owner and, each frame, moves it to that owner's "player" object,
 * named by client id plus one.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class ReloadSound : NetworkBehaviour
{
    int playerNumber;
    void Start()
    {
        if(IsOwner){
            Debug.Log("is owner");
            GetComponent<AudioSource>().mute = true;
        }
        playerNumber = System.Convert.ToInt32(OwnerClientId) + 1;
    }

    void Update()
    {
        if(GameObject.Find("player" + (OwnerClientId + 1)) != null){
            transform.position = GameObject.Find("player" + playerNumber).transform.position;
        }
    }
}
