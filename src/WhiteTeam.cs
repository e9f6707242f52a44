/*
 * Picks team 2 for the local client: it asks the server to spawn the player, hides the team
 * canvas, and sends the name with team 2. It then marks the team as chosen and shows the player
 * canvas.
 */
using Unity.Collections;
using UnityEngine;

public class WhiteTeam : MonoBehaviour
{
    public GameObject m_Canvas;
    public GameObject m_ServerEngine;
    public GameObject playerCanvas;

    public void OnClick()
    {
        PublicVariables.team = 2;
        SpawnPlayer();
        m_Canvas.SetActive(false);
        // The name is sent as a FixedString32Bytes, the fixed-size string type that server RPCs
        // can serialize.
        m_ServerEngine.GetComponent<PublicVariables>().UpdateNameServerRpc(Unity.Netcode.NetworkManager.Singleton.LocalClientId, new FixedString32Bytes(PublicVariables.m_name), 2);
        PublicVariables.teamChosen = true;
        playerCanvas.SetActive(true);
    }

    void SpawnPlayer()
    {
        m_ServerEngine.GetComponent<PublicVariables>().SpawnPlayerServerRpc(Unity.Netcode.NetworkManager.Singleton.LocalClientId);
    }
}
