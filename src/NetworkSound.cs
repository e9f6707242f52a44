/*
 * Mutes this object's audio source on the owner's own instance only.
 */
using Unity.Netcode;
using UnityEngine;

public class NetworkSound : NetworkBehaviour
{
    void Start()
    {
        if (IsOwner)
        {
            GetComponent<AudioSource>().mute = true;
        }
    }

    void Update()
    {
    }
}
