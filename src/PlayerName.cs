/*
 * Shows a player's name above their model once a player has spawned and a camera is known.
 * ShowName turns the tag to match the camera's orientation. It then looks up the tag's owner in
 * PublicVariables.playersList and sets the text, blue for the camera player's teammates and red
 * otherwise. Update keeps calling ShowName until a matching entry sets nameShown, so the facing is
 * fixed once and not updated each frame afterwards.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;

public class PlayerName : MonoBehaviour
{
    public GameObject player;
    Transform cameraTransform;
    bool nameShown;

    void Start()
    {
        
    }

    void ShowName()
    {
        cameraTransform = PublicVariables.currentCamera.transform;
        // The look target is the tag's own position plus the camera's forward, so the tag lies
        // parallel to the view rather than pointing at the camera's position.
        transform.LookAt(transform.position + cameraTransform.rotation * Vector3.forward, cameraTransform.rotation * Vector3.up);
       
        foreach (PublicVariables.PlayerData pd in PublicVariables.playersList)
        {
            if (transform.root.gameObject.GetComponent<NetworkObject>().OwnerClientId == pd.clientId)
            {
                // The camera belongs to the local player, so its root's PlayerVariables gives the
                // viewer's team to compare against.
                if (cameraTransform.root.gameObject.GetComponent<PlayerVariables>().player_Team == transform.root.gameObject.GetComponent<PlayerVariables>().player_Team)
                {
                    GetComponent<TextMeshProUGUI>().color = Color.blue;
                }
                else
                {
                    GetComponent<TextMeshProUGUI>().color = Color.red;
                }

                GetComponent<TextMeshProUGUI>().text = pd.name;
                nameShown = true;

                
            }
        }
    }

    void Update()
    {
        if (PublicVariables.playerSpawned)
        {
            if (PublicVariables.currentCamera != null)
            {
                if (!nameShown)
                ShowName();
            }
        }
    }
}
