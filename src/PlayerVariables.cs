/*
 * Holds per-player settings and sets up a networked player object in Start. The server host's
 * owner may start the warmup timer and enables its first-person weapon by
 * PublicVariables.WeaponType. Any other owner without a known WeaponType asks the server and is
 * answered through GetWeaponTypeClientRpc. Every copy is renamed "playerN" from its client id. The
 * owner takes the camera, controller, listener and spawn point and adds itself to playersList,
 * while remote copies show their model and weapons and read name and team from that list. Start
 * then tints by team, refreshes the alive-count labels and requests UpdateNamesServerRpc.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;


public class PlayerVariables : NetworkBehaviour
{

    public Material team1Material;
    public Material team2Material;


    public float jumpDistance = 4f;
    public float bulletSpeed = 100f;

    public GameObject rifle;
    public GameObject awp;

    public int player_Team;
    public string player_Name;

    /// <summary>
    /// Static and set by the locally owned instance, so each client holds one id and one object
    /// name for its own player.
    /// </summary>
    public static ulong myPlayerId;

    public GameObject awpPrefab;
    public Transform WeaponPlace;

    public bool grounded;

    public GameObject rifleBulletSound;
    public static int myHealth = 100;

    public static string myPlayerName;

    public static float climbSpeed = 1f;

    public GameObject awpShootSoundObject;

    public GameObject reloadSoundObject;

    public GameObject socket;

    public GameObject rifleReloadSound;

    public bool weaponSpawned;

    /// <summary>
    /// Filled in Start by counting playersList entries per team.
    /// </summary>
    int team1Count;
    int team2Count;

   public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
    }




    /// <summary>
    /// Runs only if started as a coroutine: after 15 seconds it calls EndTurnClientRpc on the
    /// ServerEngine's ServerRpcs.
    /// </summary>
    IEnumerator EndWarmup()
    {
        yield return new WaitForSeconds(15);

        GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().EndTurnClientRpc();
    }


   
    void Start()
    {
        if (IsServer)
        {
            PublicVariables.isServer = true;
        }

        if (IsServer && IsOwner)
        {
            if (PublicVariables.gamestarted == false)
            Warmup.WarmupTimerIsRunning = true;

            if (PublicVariables.WeaponType == "AWP")
            {
                // Child 2 of the camera's weapon holder is enabled for AWP and child 1 otherwise.
                // Moving the AWP to sibling index 1 makes the active weapon child 1 in both cases.
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).SetSiblingIndex(1);
            }

            else
            {
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
            }
        }
        else if (IsOwner)
        {
            // An empty type means this client has not yet learned the weapon. The server's reply
            // through GetWeaponTypeClientRpc enables it later.
            if (PublicVariables.WeaponType == null || PublicVariables.WeaponType == "")
            {
               
                GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().GetWeaponTypeServerRpc();
            }
            else if (PublicVariables.WeaponType == "AWP")
            {
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).SetSiblingIndex(1);
            }

            else
            {
                transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
            }
        }


        // Every copy applies this, so all clients agree on names. For example, OwnerClientId 0
        // becomes "player1" and 1 becomes "player2". Projectile and OnBulletHit find players by
        // these names.
        gameObject.name = "player" + (OwnerClientId + 1).ToString();

        if (IsOwner)
        {

            GameObject.Find("Main Camera")?.SetActive(false);
            myPlayerId = OwnerClientId;
            player_Name = PublicVariables.m_name;
            player_Team = PublicVariables.team;

            // The entry is added only if playersList holds no entry equal to one built from the
            // same four values.
            PublicVariables.PlayerData playerData = default(PublicVariables.PlayerData);
            playerData.clientId = OwnerClientId;
            playerData.name = player_Name;
            playerData.team = player_Team;
            playerData.IsOwner = true;

            if (!PublicVariables.playersList.Contains(playerData))
            {
                PublicVariables.playersList.Add(new PublicVariables.PlayerData
                {
                    clientId = OwnerClientId,
                    name = player_Name,
                    team = player_Team,
                    IsOwner = true

                });
            }


            if (player_Team == 2)
            {
                Defuse.allowedTodefuse = true;
            }

            GetComponent<FirstPersonController>().enabled = true;


            // Sets currentCamera, which PlayerName needs before it can show names.
            transform.GetChild(0).GetChild(0).gameObject.GetComponent<Camera>().enabled = true;
            PublicVariables.currentCamera = transform.GetChild(0).GetChild(0).gameObject.GetComponent<Camera>();
            transform.GetChild(0).GetChild(0).gameObject.GetComponent<AudioListener>().enabled = true;
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

            transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);

            myPlayerName = gameObject.name;

            // Each team always spawns at its SpawnPoint_1. A team value other than 1 or 2 leaves
            // the position unchanged.
            if (PublicVariables.team == 1)
            {
                transform.position = GameObject.Find("/BlackSpawnPoints/SpawnPoint_1").transform.position;
            }
            else if (PublicVariables.team == 2)
            {
                transform.position = GameObject.Find("/WhiteSpawnPoints/SpawnPoint_1").transform.position;
            }

            // Lets PlayerName instances start resolving names.
            PublicVariables.playerSpawned = true;

        }
        else
        {
            transform.GetChild(2).gameObject.SetActive(true);

            // Checks every Player-tagged object, not just this one, and gives each unowned player
            // without a weapon the rifle or AWP. weaponSpawned prevents a second activation. A
            // null or empty WeaponType falls to the rifle branch.
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
            {
                if (!p.GetComponent<NetworkObject>().IsOwner)
                {
                    if (!p.GetComponent<PlayerVariables>().weaponSpawned)
                    {

                        if (PublicVariables.WeaponType == "AWP")
                        {
                            p.GetComponent<PlayerVariables>().awp.SetActive(true);
                            p.GetComponent<PlayerVariables>().weaponSpawned = true;
                        }
                        else
                        {
                            p.GetComponent<PlayerVariables>().rifle.SetActive(true);
                            p.GetComponent<PlayerVariables>().weaponSpawned = true;
                        }
                    }
                    
                }
            }


            // If playersList has no entry for this owner yet, name and team keep their current
            // values.
            foreach (PublicVariables.PlayerData pd in PublicVariables.playersList)
            {
                if (pd.clientId == OwnerClientId)
                {
                    player_Name = pd.name;
                    player_Team = pd.team;
                }
            }
        }

       

        // Team values other than 1 or 2 keep the default material.
        if (player_Team == 1)
        {
            GetComponent<MeshRenderer>().material = team1Material;
        }
        else if (player_Team == 2)
        {
            GetComponent<MeshRenderer>().material = team2Material;
        }

        // Any team other than 1 counts toward team 2. For example, teams 1, 2, 2 give labels "1"
        // and "2".
        foreach (PublicVariables.PlayerData pd in PublicVariables.playersList)
        {
            if (pd.team == 1)
            {
                team1Count += 1;
            }
            else
            {
                team2Count += 1;
            }
        }

        GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().UpdateNamesServerRpc();

        PublicVariables.blackAliveCountText.text = team1Count.ToString();
        PublicVariables.whiteAliveCountText.text = team2Count.ToString();

    }

    /// <summary>
    /// Runs on every client. Unowned players get their third-person weapon as in Start. On the
    /// owned instance, while the local WeaponType is still empty, the first-person weapon is
    /// enabled under each Player-tagged object in the loop. WeaponType is stored only after the
    /// loop, so the check stays true for the whole loop.
    /// </summary>
    [ClientRpc]
    public void GetWeaponTypeClientRpc(string weaponType)
    {
        foreach (var p in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (!p.GetComponent<NetworkObject>().IsOwner)
            {
                if (!p.GetComponent<PlayerVariables>().weaponSpawned)
                {

                    if (weaponType == "AWP")
                    {
                        p.GetComponent<PlayerVariables>().awp.SetActive(true);
                        p.GetComponent<PlayerVariables>().weaponSpawned = true;
                    }
                    else
                    {
                        p.GetComponent<PlayerVariables>().rifle.SetActive(true);
                        p.GetComponent<PlayerVariables>().weaponSpawned = true;
                    }
                }
            }

            if (!IsOwner || !string.IsNullOrEmpty(PublicVariables.WeaponType)) continue;


            if (weaponType == "AWP")
            {
                p.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);
                p.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).SetSiblingIndex(1);


            }
            else 
            {
                p.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
            }


        }

        PublicVariables.WeaponType = weaponType;
    }


}
