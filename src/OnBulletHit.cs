/*
 * Tracks kill scores and local hit feedback for a networked player. On spawn it subscribes to four
 * owner-written network integers. When either death counter changes, instances this client does
 * not own add a kill to the opposing player's static total and play the local player's KillSound;
 * headshot counter changes play HeadShotSound. On the owner only, Start binds the canvas health
 * slider and hit overlay, and Update fades that overlay while every instance finds the score
 * labels. UpdateKillsClientRpc, run on each client, lowers the victim team's alive count, can ask
 * the server to end the round, and credits the shooter named in the bullet name.
 */
using UnityEngine;
using TMPro;
using Unity.Netcode;
using System;
using UnityEngine.UI;

public class OnBulletHit : NetworkBehaviour
{

    public GameObject Slider;
    public Slider slider;
    public GameObject label;
    public GameObject hitScreen;

    /// <summary>
    /// Only the owning client may write these values; every client can read them and react through
    /// OnValueChanged.
    /// </summary>
    NetworkVariable<int> Player1DeadNetwork = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    NetworkVariable<int> Player2DeadNetwork = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    NetworkVariable<int> Player1HS = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    NetworkVariable<int> Player2HS = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    public float hitMultiplier = 0.6f;



    /// <summary>
    /// Static, so one set of kill totals is shared by every OnBulletHit instance on this client,
    /// whichever player object credits the kill.
    /// </summary>
    public static int p1Kills;
    public static int p2Kills;
    public static int p3Kills;
    public static int p4Kills;

    public TextMeshProUGUI p1KillsText;
    public TextMeshProUGUI p2KillsText;
    public TextMeshProUGUI p3KillsText;
    public TextMeshProUGUI p4KillsText;

    public GameObject KillSound;

    public override void OnNetworkSpawn()
    {

        // Assigning with = replaces any earlier handler. The prev and newVal values are ignored,
        // so each change of the value counts as exactly one kill.
        Player1DeadNetwork.OnValueChanged = (int prev, int newVal) =>
        {
           
                 if(!IsOwner)
            {
                p2Kills += 1;
                p2KillsText.text = p2Kills.ToString();

                Debug.Log("p1 died");


                // Looks up KillSound under the local player's root by the name PlayerVariables
                // stores, e.g. "/player1/KillSound", so myPlayerName must already be set by the
                // owner's PlayerVariables.Start.
                GameObject.Find("/" + PlayerVariables.myPlayerName + "/KillSound").GetComponent<AudioSource>().Play();

            }
            
           
        };

        Player2DeadNetwork.OnValueChanged = (int prev, int newVal) =>
        {
            
                 if (!IsOwner)
            {
               p1Kills += 1;
                p1KillsText.text = p1Kills.ToString();


                Debug.Log("p2 died");

                GameObject.Find("/" + PlayerVariables.myPlayerName + "/KillSound").GetComponent<AudioSource>().Play();
            }
        };

        Player1HS.OnValueChanged = (int prev, int newVal) =>
        {
            

            if (!IsOwner)
            {
                GameObject.Find("/" + PlayerVariables.myPlayerName + "/HeadShotSound").GetComponent<AudioSource>().Play();
            }
        };

        Player2HS.OnValueChanged = (int prev, int newVal) =>
        {
            

            if (!IsOwner)
            {
               GameObject.Find("/" + PlayerVariables.myPlayerName + "/HeadShotSound").GetComponent<AudioSource>().Play();
            }
        };
    }

    void Start()
    {
        // Copies this client does not own keep their inspector references and never touch the
        // shared canvas.
        if (!IsOwner) return;

        // GameObject.Find only returns active objects, so the canvas is enabled before the lookups
        // below.
        PublicVariables.canvas.SetActive(true);

        hitScreen = GameObject.Find("/Canvas/HitScreen");
        Slider = GameObject.Find("/Canvas/Health");
        label = GameObject.Find("/Canvas/Health/Label");

        slider = Slider.GetComponent<Slider>();
        // Health display starts full: label "100" and slider value 1.
        label.GetComponent<TextMeshProUGUI>().text = "100";
        slider.value = 1;
    }



   
    void Update()
    {

        // Runs before the owner check so that non-owned copies also get the label references used
        // by the callbacks and the RPC. It retries every frame until a Canvas exists, and only
        // p1KillsText is tested, so all four labels are expected to appear together.
        if (p1KillsText == null && GameObject.Find("Canvas") != null)
        {
            p1KillsText = GameObject.Find("/Canvas/p1Points").GetComponent<TextMeshProUGUI>();
            p2KillsText = GameObject.Find("/Canvas/p2Points").GetComponent<TextMeshProUGUI>();
            p3KillsText = GameObject.Find("/Canvas/p3Points").GetComponent<TextMeshProUGUI>();
            p4KillsText = GameObject.Find("/Canvas/p4Points").GetComponent<TextMeshProUGUI>();
        }

        if (!IsOwner) return;

        // Alpha drops by 0.001 per frame, so a fully opaque overlay (1.0) takes 1000 frames to
        // clear, about 17 seconds at 60 fps.
        if (hitScreen.GetComponent<Image>().color.a > 0)
        {
            // Color is a struct, so it is copied, changed and assigned back for the change to take
            // effect.
            Color hitColor;
            hitColor = hitScreen.GetComponent<Image>().color;
            hitColor.a -= 0.001f;
            hitScreen.GetComponent<Image>().color = hitColor;
        }
    }

 



    [ClientRpc]
    public void UpdateKillsClientRpc(ulong clientId, string bulletName, int player_Team)
    {
        // Reduces Projectile names to a shooter key, e.g. "player2 Rifle bullet" becomes "player2
        // bullet".
        bulletName = bulletName.Replace(" Rifle", "").Replace(" AWP", "");
        if (player_Team == 1) 
        {
            // The displayed text is the running count: "3" is parsed, lowered to 2 and written
            // back. Convert.ToInt32 throws if the label does not hold a number.
            PublicVariables.team1Alive = Convert.ToInt32(PublicVariables.blackAliveCountText.text);
            PublicVariables.team1Alive -= 1;
            PublicVariables.blackAliveCountText.text = PublicVariables.team1Alive.ToString();
        }
        else if (player_Team == 2)
        {
            PublicVariables.team2Alive = Convert.ToInt32(PublicVariables.whiteAliveCountText.text);
            PublicVariables.team2Alive -= 1;
            PublicVariables.whiteAliveCountText.text = PublicVariables.team2Alive.ToString();

            // Only the instance owned by this client, in GameMode 1, and only once team 2 has none
            // left, asks the server to award the win to team 1.
            if (IsOwner && PublicVariables.GameMode == 1 && PublicVariables.team2Alive <= 0)
            {
                GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().WonByKillsServerRpc(1);
            }
        }


            


        // Each block credits one shooter on every client. The KillSound prefab is spawned only
        // where that shooter's "playerN" object is owned locally. If no object has that name, Find
        // returns null and the GetComponent call throws.
        if (bulletName == "player1 bullet")
        {
            if (GameObject.Find("player1").GetComponent<NetworkObject>().IsOwner)
            Instantiate(KillSound);

            p1Kills += 1;
            p1KillsText.text = p1Kills.ToString();

        }

        if (bulletName == "player2 bullet")
        {
            if (GameObject.Find("player2").GetComponent<NetworkObject>().IsOwner)
                Instantiate(KillSound);

            p2Kills += 1;
            p2KillsText.text = p2Kills.ToString();
        }

        if (bulletName == "player3 bullet")
        {
            if (GameObject.Find("player3").GetComponent<NetworkObject>().IsOwner)
                Instantiate(KillSound);

            p3Kills += 1;
            p3KillsText.text = p3Kills.ToString();
        }


        if (bulletName == "player4 bullet")
        {
            if (GameObject.Find("player4").GetComponent<NetworkObject>().IsOwner)
                Instantiate(KillSound);

            p4Kills += 1;
            p4KillsText.text = p4Kills.ToString();
        }


    }

}
