/*
 * Picks team 1 for the local client, as WhiteTeam picks team 2: it asks the server to spawn the
 * player, hides the team canvas, sends the name with team 1, marks the team as chosen and shows
 * the player canvas.
 */
using Unity.Collections;
using UnityEngine;

public class BlackTeam : MonoBehaviour
{
    public GameObject m_Canvas;
    public GameObject m_ServerEngine;
    public GameObject playerCanvas;

    public void OnClick()
    {
        PublicVariables.team = 1;
        m_ServerEngine.GetComponent<PublicVariables>().SpawnPlayerServerRpc(Unity.Netcode.NetworkManager.Singleton.LocalClientId);
        m_Canvas.SetActive(false);
        m_ServerEngine.GetComponent<PublicVariables>().UpdateNameServerRpc(Unity.Netcode.NetworkManager.Singleton.LocalClientId, new FixedString32Bytes(PublicVariables.m_name), 1);
        PublicVariables.teamChosen = true;
        playerCanvas.SetActive(true);
    }
}
