/*
 * Removes this networked object from the network a set delay after it starts. Only the server
 * despawns it, whoever owns it.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class DespawnObject : NetworkBehaviour
{
    public float delay = 3;
    void Start()
    {
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(delay);
        if (IsSpawned && IsServer)
        {
            this.GetComponent<NetworkObject>().Despawn();
        }
    }

    void Update()
    {
        
    }
}
