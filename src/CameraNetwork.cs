/*
 * Keeps only the local player's own copy of this object active, hides the scene object named
 * Camera in its place, and stores the owner's client id in a shared static.
 */
using UnityEngine;
using Unity.Netcode;

public class CameraNetwork : NetworkBehaviour
{
    public static ulong clientId;
    public GameObject ServerEngine;
    public GameObject m_camera;

    void Start()
    {
        if (IsSpawned)
        {
            if (!IsOwner)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                m_camera = GameObject.Find("Camera");
                m_camera.SetActive(false);
                clientId = OwnerClientId;
            }
        }
    }
    /// <summary>
    /// Once a team is chosen, the owner deactivates its copy, which also stops this Update from
    /// running.
    /// </summary>
    void Update()
    {
        if (PublicVariables.teamChosen)
        {
            if (IsOwner)
            {
                if (IsSpawned)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
