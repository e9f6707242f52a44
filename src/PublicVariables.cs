/*
 * Keeps match state in static fields that other scripts read, copying inspector-assigned
 * references into them in Start, and keeps each peer's list of player names and teams. A client
 * sends its name and team to UpdateNameServerRpc. The server writes them into one shared network
 * variable, and each peer's change handler names and colours the matching player object, adds the
 * player to playersList once per client id, and recounts the teams into the alive texts. When a
 * client connects, the callback set in Start replays every stored player to that client through
 * GetPlayerNamesClientRpc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;
using Unity.Collections;
using Unity.Services.Relay;
using TMPro;
public class PublicVariables : NetworkBehaviour
{
    public TextMeshProUGUI gameCode;
    public static string joinCode;

    /// <summary>
    /// Wire format for one player update. The same method both reads and writes, so name, team and
    /// clientId always travel in this order.
    /// </summary>
    public struct PlayerStruct : INetworkSerializable
    {
        public FixedString32Bytes name;
        public int team;
        public ulong clientId;

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref name);
            serializer.SerializeValue(ref team);
            serializer.SerializeValue(ref clientId);
        }
    }

    /// <summary>
    /// Holds only the latest update, so each write replaces the previous player's data. Peers see
    /// each change through the handler set in OnNetworkSpawn. It starts as an empty name, team 0
    /// and client 0.
    /// </summary>
    private NetworkVariable<PlayerStruct> playerNetworkVariable = new NetworkVariable<PlayerStruct>(
        new PlayerStruct
        {
            name = "",
            team = 0,
            clientId = 0
        }, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    

    public static bool gamePaused = false;

    public static GameObject defaultCamera;

    public static GameObject menuCanvas;
    public GameObject m_MenuCanvas;

    public static bool isServer = false;
    public static int team1Count;
    public static int team2Count;
    public static bool playerSpawned = false;

    public static Camera currentCamera;

    public static bool gamestarted = false;
    public static int team1Rounds = 0;
    public static int team2Rounds = 0;
    public static int team1Alive = 0;
    public static int team2Alive = 0;

    public Material team1Material;
    public Material team2Material;

    public static int GameMode= 0;

    public static GameObject canvas;
    public GameObject m_canvas;

    [SerializeField]
    public TextMeshProUGUI blackTeamCountText;
    [SerializeField]
    public TextMeshProUGUI whiteTeamCountText;

    public static TextMeshProUGUI blackAliveCountText;
    public static TextMeshProUGUI whiteAliveCountText;
    public TextMeshProUGUI m_blackAliveCountText;
    public TextMeshProUGUI m_whiteAliveCountText;

    public static TextMeshProUGUI team1RoundCountText;
    public static TextMeshProUGUI team2RoundCountText;
    public TextMeshProUGUI m_team1RoundCountText;
    public TextMeshProUGUI m_team2RoundCountText;

    public static int blacksAlive;
    public static int whitesAlive;

    public static string sceneToLoad = "ArenaScene";
    public static string WeaponType;
    static public int a;
    static public int team;
    static public string m_name = "error";
    static public bool teamChosen = false;

    /// <summary>
    /// Holds at most one entry per clientId. A later change to an existing client's name or team is
    /// not written back into this list.
    /// </summary>
    static public List<PlayerData> playersList = new List<PlayerData>();

    /// <summary>
    /// List.Contains compares these by value across all four fields. IsOwner is never set in this
    /// class, so entries added here keep false.
    /// </summary>
    public struct PlayerData
    {
        public string name;
        public int team;
        public ulong clientId;
        public bool IsOwner;
    }

    static public List<ulong> m_blackTeamPlayers;
    static public List<ulong> m_whiteTeamPlayers;

    public bool teamchosen;

    public GameObject m_Player;

    public static GameObject roundEndTextObject;
    public GameObject m_roundEndTextObject;

    public static bool gameStarted = false;


    public List<ulong> m_players;

    public static GameObject bombCamera;

    public override void OnNetworkSpawn()
    {
        playerNetworkVariable.OnValueChanged = (PlayerStruct prevVal, PlayerStruct newValue) =>
        {
            // Player objects are named by client id plus one, so client 0 maps to "player1" and
            // client 3 to "player4".
            var i = Convert.ToInt32(newValue.clientId + 1);
            GameObject playerGameObject = GameObject.Find("player" + i);
            // If that object does not exist yet, the whole update is dropped, including its
            // playersList entry.
            if (playerGameObject == null)
            {
                return;
            }
            var playerVariables = playerGameObject.GetComponent<PlayerVariables>();
            playerVariables.player_Name = newValue.name.ToString();
            playerVariables.player_Team = newValue.team;
            // Team 1 gets team1Material; any other team, including 0, gets team2Material.
            if (newValue.team == 1)
            {
                playerGameObject.GetComponent<MeshRenderer>().material = team1Material;
            }
            else
            {
                playerGameObject.GetComponent<MeshRenderer>().material = team2Material;
            }

            Debug.Log("added to list: " + playerVariables.player_Team);

            PlayerData p = new PlayerData
            {
                clientId = newValue.clientId,
                name = newValue.name.ToString(),
                team = newValue.team
            };
            // otherCount reaches playersList.Count only when no entry shares this clientId.
            // Example: with ids 0 and 1 stored, an update for id 2 counts 2 of 2 and is added,
            // while an update for id 1 counts 1 of 2 and is skipped. An empty list gives 0 of 0,
            // so the player is added.
            int otherCount = 0;
            foreach (var c in playersList)
            {
                if (c.clientId != newValue.clientId && !playersList.Contains(p))
                {
                    otherCount += 1;
                }
            }

            if (otherCount == playersList.Count)
            {
                playersList.Add(new PlayerData
                {
                    clientId = newValue.clientId,
                    name = newValue.name.ToString(),
                    team = newValue.team
                });
                // Team 1 counts as black and every other team as white. This uses the static texts
                // assigned in Start, so Start must have run first.
                int blackCount = 0;
                int whiteCount = 0;
                foreach (var c in playersList)
                {
                    if(c.team == 1){
                        blackCount ++;
                    }else{
                        whiteCount ++;
                    }
                }
                blackAliveCountText.text = blackCount.ToString();
                whiteAliveCountText.text = whiteCount.ToString();
            }
        };
    }

    /// <summary>
    /// Any client can call this, not just the owner. Writing the value fires the change handler on
    /// each peer.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void UpdateNameServerRpc(ulong clientId, FixedString32Bytes name, int team)
    {
        if (!IsServer) return;
        playerNetworkVariable.Value = new PlayerStruct
        {
            clientId = clientId,
            team = team,
            name = name
        };
    }

    /// <summary>
    /// Every client receives this call, but only the one whose LocalClientId equals joinerId acts
    /// on it, filling in one existing player for the newcomer.
    /// </summary>
    [ClientRpc]
    void GetPlayerNamesClientRpc(ulong clientId, string name, int team, ulong joinerId)
    {
        bool playerFound = false;
        if (NetworkManager.Singleton.LocalClientId != joinerId) return;
        // Looks for an active networked object with PlayerVariables owned by clientId. If none
        // exists locally, this player is skipped on the joiner.
        var objects = FindObjectsOfType<GameObject>();
        foreach (var obj in objects)
        {
            if (obj.activeInHierarchy && obj.GetComponent<NetworkObject>() != null)
            {
                if (obj.GetComponent<NetworkObject>().OwnerClientId == clientId && obj.GetComponent<PlayerVariables>() != null)
                {
                    playerFound = true;
                }
            }
        }

        if (!playerFound) return;

        var players = GameObject.FindGameObjectsWithTag("Player");
        foreach (var obj in players)
        {
            if (obj.GetComponent<NetworkObject>().OwnerClientId == clientId)
            {
                var playerVariables = obj.GetComponent<PlayerVariables>();
                playerVariables.player_Name = name;
                playerVariables.player_Team = team;
                // A null or empty name still sets the player's fields but skips the colouring, the
                // list and the counts.
                if (name != null)
                {
                    if (!name.Equals(""))
                    {
                        if (team == 1)
                        {
                            obj.GetComponent<MeshRenderer>().material = team1Material;
                        }
                        else
                        {
                            obj.GetComponent<MeshRenderer>().material = team2Material;
                        }

                        PlayerData p = new PlayerData
                        {
                            clientId = clientId,
                            name = name,
                            team = team
                        };
                        // TrueForAll is true on an empty list, so the entry is added only when no
                        // stored entry already has this clientId.
                        if (playersList.TrueForAll(c => c.clientId != clientId))
                        {
                            if (!playersList.Contains(p))
                            {
                                playersList.Add(new PlayerData
                                {
                                    clientId = clientId,
                                    name = name,
                                    team = team
                                });
                            }
                        }
                        // The counts are rebuilt from the whole list on each call, so they match
                        // playersList.
                        team1Count = 0;
                        team2Count = 0;
                        foreach (var c in playersList)
                        {
                            if(c.team == 1){
                                team1Count ++;
                            }else{
                                team2Count ++;
                            }
                        }
                        blackAliveCountText.text = team1Count.ToString();
                        whiteAliveCountText.text = team2Count.ToString();
                    }
                }
            }
        }
    }
    [ServerRpc(RequireOwnership = false)]
    public void SpawnPlayerServerRpc(ulong clientId)
    {
        if (IsServer)
        {
            Debug.Log("spawning player: " + clientId.ToString());
            var playerSpawn = Instantiate(m_Player);
            // Makes clientId the owner of the new instance as its player object; the true argument
            // destroys the object with the scene.
            playerSpawn.GetComponent<NetworkObject>().SpawnAsPlayerObject(clientId, true);
        }
    }

    void Start()
    {
        gameCode.text = joinCode;
        defaultCamera = GameObject.Find("Camera");

        menuCanvas = m_MenuCanvas;
        canvas = m_canvas;
        roundEndTextObject = m_roundEndTextObject;

        m_blackTeamPlayers = new List<ulong>();
        m_whiteTeamPlayers = new List<ulong>();

        blackAliveCountText = m_blackAliveCountText;
        whiteAliveCountText = m_whiteAliveCountText;

        team1RoundCountText = m_team1RoundCountText;
        team2RoundCountText = m_team2RoundCountText;


        // Static fields outlive this component, so the list starts empty each time Start runs.
        playersList = new List<PlayerData>();

        // GameObject.Find returns only active objects, so BombCamera must be active at this point
        // for the next line to work.
        bombCamera = GameObject.Find("/Cameras/BombCamera");
        bombCamera.SetActive(false);
        // For each new connection, sends every stored player to the newcomer with one ClientRpc
        // per entry.
        NetworkManager.Singleton.OnClientConnectedCallback += (ulong clientId) =>
        {
        	foreach (var p in playersList)
        	{
                GetPlayerNamesClientRpc(p.clientId, p.name, p.team, clientId);
            }

        };
    }

    void Update()
    {
        teamchosen = teamChosen;

       // A fresh list each frame makes the next check true whenever players exist, so m_players
       // always ends up holding the ids of playersList. With three players, it holds their three
       // ids.
       m_players = new List<ulong>();

       if(m_players.Count < playersList.Count){
            foreach (var c in playersList)
            {
                m_players.Add(c.clientId);
            }
       }
        if (Input.GetKeyDown(KeyCode.P) && IsServer)
        {
            // Pressing P on the server sets the warmup timer to 10 through ServerRpcs.
            GetComponent<ServerRpcs>().ChangeWarmupTimerServerRpc(10f);
        }

        // Ctrl+C copies the join code to the system clipboard, but only once a code has been set.
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.C) && joinCode != null){
            GUIUtility.systemCopyBuffer = joinCode;
        }

    }



}
