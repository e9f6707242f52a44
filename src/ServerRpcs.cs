/*
 * Relays gameplay events between clients and the server through paired Netcode RPCs: kill-feed
 * entries, round wins by kills, bomb explosion or defuse, warmup and round-start timers, damage,
 * bullet and sound spawning, and despawning. Most flows follow one pattern: any client may call a
 * ServerRpc (ownership is not required), the server broadcasts a matching ClientRpc, and each
 * client updates the static round state in PublicVariables, BombScript, RoundStartTimer and
 * Defuse, plus its own UI. The round-ending ServerRpcs also start EndRound, which waits six
 * seconds and then calls EndTurnClientRpc to reset timers, respawn the local player and recount
 * team sizes. The changeText flag and WaitFor1Second throttle timer broadcasts to at most one per
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;
using TMPro;
using Unity.Collections;
using UnityEngine.UI;
using System;
using System.Linq;

public class ServerRpcs : NetworkBehaviour
{
    public float bulletSpeed = 100f;
    public GameObject awpShootSoundObject;
    public GameObject reloadSoundObject;
    public GameObject rifleReloadSound;
    public GameObject rifleBulletSound;
    public GameObject rifleBullet;
    public GameObject awpBullet;

    /// <summary>
    /// Static, so every ServerRpcs instance shares it; the static constructor starts it at false.
    /// </summary>
    public static bool gotWeapon;
    public AudioSource bombAudio;
    public Transform bombTransform;

    public GameObject explosionSound;

    public TextMeshProUGUI timerText;
    public TextMeshProUGUI warmupTimerText;
    /// <summary>
    /// Static and shared; the static constructor sets it to true, and both round resets set it back
    /// to false.
    /// </summary>
    public static bool roundStarted;

    /// <summary>
    /// Gate for the timer broadcasts: while true, the next update is sent and the flag drops to
    /// false for one second. The warmup and round-start paths share it, so an update on one path
    /// also blocks the other for that second.
    /// </summary>
    private bool changeText = true;
    /// <summary>
    /// Seconds a kill-feed entry stays on screen before DestroyImage removes it.
    /// </summary>
    public float delay = 2f;

    /// <summary>
    /// A new kill-feed entry is shifted down by this distance times killImageCount, the number of
    /// entries currently shown.
    /// </summary>
    public float killImageDistance = 30f;
    public int killImageCount;
    public string killerName = "killer";
    public string corpseName = "corpse";
    public Transform canvas;
    public Sprite awpImage;
    public Sprite rifleImage;
    public GameObject killImage;
    public GameObject Slider;
    public Slider slider;
    public GameObject label;
    public GameObject hitScreen;

    /// <summary>
    /// Recomputed from playersList on each reset; any player whose team is not 1 is counted in
    /// team2Count.
    /// </summary>
    int team1Count;
    int team2Count;
    /// <summary>
    /// Alpha given to the hitScreen overlay when the local player is hit; it is cleared to 0 on
    /// death.
    /// </summary>
    public float hitMultiplier = .6f;

    /// <summary>
    /// Sets the health display to full: label "100" and slider 1. The slider tracks health divided
    /// by 100, as the damage amounts below show.
    /// </summary>
    private void Start()
    {
        label.GetComponent<TextMeshProUGUI>().text = "100";
        slider.value = 1;
        
    }

    ///WinScript
    [ServerRpc(RequireOwnership = false)]
    public void UpdateNamesServerRpc() { UpdateNamesClientRpc(); }
    /// <summary>
    /// Each client answers by sending its own client id, its static name and its team to
    /// PublicVariables.UpdateNameServerRpc, so one request gathers every client's name on the
    /// server.
    /// </summary>
    [ClientRpc]
    public void UpdateNamesClientRpc() { GetComponent<PublicVariables>().UpdateNameServerRpc(NetworkManager.Singleton.LocalClientId, PublicVariables.m_name, PublicVariables.team); }

    /// <summary>
    /// On the server, takes the killer's display name from the playersList entry whose clientId
    /// equals bulletId. The name stays "error" if none matches, and the last match wins if several
    /// do. A bullet name containing "AWP" gives weapon type 0; every other name gives 1.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void ShowKillImageServerRpc(ulong bulletId, string corpseName, string bulletName)
    {
        Debug.Log("server rpc");
        string playerName = "error";
        int weaponType = 1;
        if (bulletName.Contains("AWP"))
            weaponType = 0;
        else if (bulletName.Contains("Rifle"))
            weaponType = 1;
        foreach (var client in PublicVariables.playersList)
        {
            if(client.clientId == bulletId)
                playerName = client.name;
        }

        ShowKillImageClientRpc(playerName, corpseName,weaponType);
    }

    /// <summary>
    /// Builds a kill-feed entry under canvas. The prefab's children must be ordered as killer name
    /// (0), weapon image (1) and corpse name (2). A weaponType other than 0 or 1 keeps the prefab's
    /// own sprite.
    /// </summary>
    [ClientRpc]
    public void ShowKillImageClientRpc(string killerName, string corpseName, int weaponType)
    {
        GameObject killImg = Instantiate(killImage, canvas);
        TextMeshProUGUI p1Name = killImg.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI p2Name = killImg.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
        Image weaponImage = killImg.transform.GetChild(1).GetComponent<Image>();
        p1Name.text = killerName;
        p2Name.text = corpseName;
        if (weaponType == 0)
        {
            weaponImage.sprite = awpImage;
        }
        else if (weaponType == 1)
        {
            weaponImage.sprite = rifleImage;
        }
        // Entries stack downward from the prefab's position: with killImageDistance 30 and two
        // entries already shown, the new one sits 60 units lower.
        killImg.transform.position = new Vector3(killImg.transform.position.x, killImg.transform.position.y - killImageDistance * killImageCount, killImg.transform.position.z);
        killImageCount++;
        StartCoroutine(DestroyImage(delay, killImg));
    }

    /// <summary>
    /// Decrementing the count after the destroy lets new entries start higher again; entries
    /// already on screen are not moved.
    /// </summary>
    IEnumerator DestroyImage(float delay, GameObject killImage)
    {
        yield return new WaitForSeconds(delay);
        Destroy(killImage);
        killImageCount--;
    }

    /// <summary>
    /// Broadcasts the winner, then runs EndRound on the server, so all clients reset six seconds
    /// later. Team 1 is the black team and team 2 is the white team; any other value only stops the
    /// bomb audio.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void WonByKillsServerRpc(int team)
    {
        WonByKillsClientRpc(team);
        StartCoroutine(EndRound());
    }
    /// <summary>
    /// Each client increments its own copy of the static round counters, so the scores agree only
    /// while every client receives the same RPCs.
    /// </summary>
    [ClientRpc]
    void WonByKillsClientRpc(int team)
    {
        bombAudio.Stop();
        if (team == 1)
        {
            PublicVariables.team1Rounds += 1;
            BombScript.timerIsRunning = false;
            PublicVariables.team1RoundCountText.text = PublicVariables.team1Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "Black team won!";
        }
        else if (team == 2)
        {
            PublicVariables.team2Rounds += 1;
            BombScript.timerIsRunning = false;
            PublicVariables.team2RoundCountText.text = PublicVariables.team2Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "White team won!";
        }

    }

    ///NetworkBomb
    [ServerRpc(RequireOwnership = false)]


    public void BombExplodedServerRpc(int team)
    {
        BombExplodedClientRpc(team);
        StartCoroutine(EndRound());
    }

    /// <summary>
    /// Plays the explosion sound at the bomb's position and stops the bomb timer whatever the team
    /// value; the round counter only changes for team 1 or 2.
    /// </summary>
    [ClientRpc]
    void BombExplodedClientRpc(int team)
    {
        bombAudio.Stop();
        Instantiate(explosionSound, bombTransform.position, new Quaternion());
        BombScript.timerIsRunning = false;

        if (team == 1)
        {
            PublicVariables.team1Rounds += 1;
            PublicVariables.team1RoundCountText.text = PublicVariables.team1Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "Bomb exploded, black team won!";
        }
        else if (team == 2)
        {
            PublicVariables.team2Rounds += 1;
            PublicVariables.team2RoundCountText.text = PublicVariables.team2Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "Bomb exploded, white team won!";
        }
       
       
    }


    ///Defuse
    [ServerRpc(RequireOwnership = false)]

    public void BombDefusedServerRpc(int team)
    {
        BombDefusedClientRpc(team);
        StartCoroutine(EndRound());
    }

    /// <summary>
    /// Stops the bomb timer and its audio before the team check, so a defuse ends the countdown
    /// even for an unknown team value.
    /// </summary>
    [ClientRpc]
    void BombDefusedClientRpc(int team)
    {
        BombScript.timerIsRunning = false;
        bombAudio.Stop();

        if (team == 1)
        {
            PublicVariables.team1Rounds += 1;
            PublicVariables.team1RoundCountText.text = PublicVariables.team1Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "Bomb defused, black team won!";
        }
        else if (team == 2)
        {
            PublicVariables.team2Rounds += 1;
            PublicVariables.team2RoundCountText.text = PublicVariables.team2Rounds.ToString();
            PublicVariables.roundEndTextObject.SetActive(true);
            PublicVariables.roundEndTextObject.GetComponent<TextMeshProUGUI>().text = "Bomb defused, white team won!";
        }
    }

    /// <summary>
    /// Lets any client reset the round at once, without the six-second delay that EndRound adds.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void EndTurnServerRpc()
    {
        EndTurnClientRpc();
    }

    /// <summary>
    /// Resets the round on each client. It hides both timers, resets the bomb timer to 60 seconds,
    /// clears the defused flag, hides the round-end text and the bomb camera, starts the 5-second
    /// start countdown, moves the local player to spawn and recounts the teams.
    /// </summary>
    [ClientRpc]
    public void EndTurnClientRpc()
    {
        warmupTimerText.gameObject.SetActive(false);
        GetComponent<NetworkBomb>().timerText.gameObject.SetActive(false);

        BombScript.timeRemaining = 60f;
        Defuse.defused = false;

        /////GameScript

        PublicVariables.roundEndTextObject.SetActive(false);

        roundStarted = false;

        PublicVariables.bombCamera.SetActive(false);

        StartStartingTimerClientRpc();

        /////Respawniranje

        MovePlayersToSpawn();
/////UIManager

        team1Count = 0;
        team2Count = 0;
        // Counts every listed player, whether or not alive, so both alive counters start a round
        // at full team size.
        foreach (var player in PublicVariables.playersList)
        {
            if (player.team == 1)
                team1Count++;
            else
                team2Count++;
        }
        PublicVariables.blackAliveCountText.text = team1Count.ToString();
        PublicVariables.whiteAliveCountText.text = team2Count.ToString();
    }

    /// <summary>
    /// Stops and resets the bomb timer to 60 seconds, then arms RoundStartTimer for a 5-second
    /// countdown.
    /// </summary>
    [ClientRpc]
    void StartStartingTimerClientRpc()
    {
        BombScript.timerIsRunning = false;
        BombScript.timeRemaining = 60f;
        RoundStartTimer.timeRemaining = 5f;
        RoundStartTimer.RoundStartTimerIsRunning = true;
    }
    /// <summary>
    /// First checks whether the local client owns any Player-tagged object and, if not, asks the
    /// server to spawn one. It then places the local player on its team's SpawnPoint_1. A player
    /// requested here is created later through the server, so the second loop only moves players
    /// that already exist.
    /// </summary>
    void MovePlayersToSpawn()
    {
        bool jeSpaven = false;
        foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (player.GetComponent<NetworkObject>().OwnerClientId == NetworkManager.Singleton.LocalClientId)
                jeSpaven = true;
        }
        if(!jeSpaven)
            GetComponent<PublicVariables>().SpawnPlayerServerRpc(NetworkManager.Singleton.LocalClientId);
        foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (player.GetComponent<NetworkObject>().OwnerClientId == NetworkManager.Singleton.LocalClientId)
            {
                // Players whose team is neither 1 nor 2 are left where they are.
                if (player.GetComponent<PlayerVariables>().player_Team == 1)
                    player.transform.position = GameObject.Find("/BlackSpawnPoints/SpawnPoint_1").transform.position;
                else if (player.GetComponent<PlayerVariables>().player_Team == 2)
                    player.transform.position = GameObject.Find("/WhiteSpawnPoints/SpawnPoint_1").transform.position;
            }
        }

    }

    ///////PlayerVariables
    [ServerRpc(RequireOwnership = false)]

    public void DespawnClientServerRpc(ulong clientId)
    {
        // Acts only on the instance that is both server and owner. It despawns and destroys every
        // Player object owned by clientId, provided the object named "player" + (clientId + 1) is
        // spawned; client 0, for example, maps to "player1".
        if (!IsServer || !IsOwner) { return; }
        foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (player.GetComponent<NetworkObject>().OwnerClientId == clientId)
            {
                // Convert.ToInt32 throws OverflowException for a client id above int.MaxValue.
                int id = Convert.ToInt32(clientId) + 1;

                if(GameObject.Find("player"+id).GetComponent<NetworkObject>().IsSpawned)
                    player.GetComponent<NetworkObject>().Despawn(true);
            }
        }
    }

    /// <summary>
    /// Scans every loaded GameObject for an active, spawned NetworkObject with the given id and
    /// despawns it. Only the instance that is both server and owner does this.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void DeSpawnObjectServerRpc(ulong objectId)
    {
        if (IsServer && IsOwner)
        {
            GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
            // Loop through each object and despawn them
            foreach (GameObject obj in objects)
            {
                // Check if the object is active and not null and is networked
                if (obj.activeInHierarchy && obj.GetComponent<NetworkObject>() != null && obj.GetComponent<NetworkObject>().NetworkObjectId == objectId && obj.GetComponent<NetworkObject>().IsSpawned)
                {
                    obj.GetComponent<NetworkObject>().Despawn();
                }

            }
        }
    }

    /// <summary>
    /// Runs on the server; after six seconds it broadcasts the round reset to every client.
    /// </summary>
    IEnumerator EndRound()
    {
        yield return new WaitForSeconds(6);
        EndTurnClientRpc();

    }
    /// <summary>
    /// Changes only the server's static warmup time; clients see the new value through later
    /// UpdateWarmupTimerServerRpc broadcasts.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void ChangeWarmupTimerServerRpc(float time)
    {
        Warmup.timeRemaining = time;
    }

    /// <summary>
    /// The display update is throttled to once per second, but the game-start broadcast is not:
    /// every call with time at or below zero sends StartGameClientRpc again.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void UpdateWarmupTimerServerRpc(float time)
    {
        if (changeText)
        {
            UpdateWarmupTimerClientRpc(time);
            changeText = false;
            StartCoroutine(WaitFor1Second());
        }
        if (time <= 0)
        {
            StartGameClientRpc();
        }

    }

    /// <summary>
    /// Switches GameMode to 1, which changes how deaths are handled in DamageClientRpc, then
    /// performs the same reset as EndTurnClientRpc.
    /// </summary>
    [ClientRpc]
    void StartGameClientRpc()
    {
        PublicVariables.GameMode = 1;
        warmupTimerText.gameObject.SetActive(false);
        GetComponent<NetworkBomb>().timerText.gameObject.SetActive(false);

        BombScript.timeRemaining = 60f;
        Defuse.defused = false;

        /////GameScript

        PublicVariables.roundEndTextObject.SetActive(false);

        roundStarted = false;

        PublicVariables.bombCamera.SetActive(false);

        StartStartingTimerClientRpc();

        /////Respawniranje

        MovePlayersToSpawn();
        /////UIManager

        team1Count = 0;
        team2Count = 0;
        foreach (var player in PublicVariables.playersList)
        {
            if (player.team == 1)
                team1Count++;
            else
                team2Count++;
        }
        PublicVariables.blackAliveCountText.text = team1Count.ToString();
        PublicVariables.whiteAliveCountText.text = team2Count.ToString();
    }

    /// <summary>
    /// Formats the time as mm:ss. For 65.2 this gives 1 minute and 5 seconds, shown as "01:05". For
    /// 119.6 the seconds round up to 60, which carries into the minutes to show "02:00".
    /// </summary>
    [ClientRpc]
    void UpdateWarmupTimerClientRpc(float time)
    {
        // Update the timer text display
        float dminutes = Mathf.Floor(time / 60);
        float dseconds = Mathf.RoundToInt(time % 60);
        if (dseconds == 60)
        {
            dminutes++;
            dseconds = 0;
        }
        string minutes = dminutes.ToString();
        string seconds = dseconds.ToString();
        if (dminutes < 10)
        {
            minutes = "0" + dminutes.ToString();
        }
        if (dseconds < 10)
        {
            seconds = "0" + Convert.ToInt32(dseconds).ToString();
        }
        warmupTimerText.text = "Warmup: " + minutes + ":" + seconds;
        warmupTimerText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Not an RPC itself: it broadcasts the countdown through UpdateRoundStartTimerClientRpc and
    /// shares the changeText throttle with the warmup timer.
    /// </summary>
    public void UpdateRoundStartTimer(float time)
    {
        if (changeText)
        {
            Debug.Log(time);
            UpdateRoundStartTimerClientRpc(time);
            changeText = false;
            StartCoroutine(WaitFor1Second());
        }
    }

    /// <summary>
    /// Shows the raw float text, so a fractional time is displayed with its decimals; it also keeps
    /// the bomb timer stopped during the countdown.
    /// </summary>
    [ClientRpc]
    void UpdateRoundStartTimerClientRpc(float time)
    {
        // Update the timer text display
        timerText.gameObject.SetActive(true);
        timerText.text = time.ToString();
        BombScript.timerIsRunning = false;

    }

        /// <summary>
        /// Reopens the changeText gate one second after a broadcast.
        /// </summary>
        IEnumerator WaitFor1Second()
    {
        yield return new WaitForSeconds(1);
        changeText = true;
    }
    
    /// <summary>
    /// Every client receives this call, but only the one that owns a playersList entry with this
    /// clientId applies the damage. An AWP hit deals 100 damage (the whole slider); any other
    /// bullet type deals 22 (0.22 of the slider).
    /// </summary>
    [ClientRpc]
    public void DamageClientRpc(ulong clientId, string bulletName,ulong bulletObjectId,string bulletType,int player_Team,ulong bulletId, string corpseName)
    {
        bool found = false;
        foreach (var player in PublicVariables.playersList)
        {
            if (clientId == player.clientId && player.IsOwner) //player s e od igrachot
            {
                found = true;
            }
        }
        if (found)
        {

            Debug.Log("I took damage");
            Color color = hitScreen.GetComponent<Image>().color;
            color.a = hitMultiplier;
            hitScreen.GetComponent<Image>().color = color;
            int damage = 0;
            float damageAfter = 0;

            if (bulletType == "AWP")
            {
                Debug.Log("damage calculated");
                damage = 100;
                damageAfter = 1;
            }
            else
            {
                Debug.Log("damage calculated");
                damage = 22;
                damageAfter = .22f;
            }
            // Damage is halved once for each playersList entry whose clientId equals the shooter's
            // id and whose team equals the victim's. Integer division halves 22 to 11 and 100 to
            // 50.
            foreach (var plr in PublicVariables.playersList)
            {
                int id = Convert.ToInt32(clientId) + 1;
                // The victim's team is read from the scene object named "player" + (clientId + 1),
                // once per loop pass.
                var corpseTeam = GameObject.Find("player" + id.ToString()).GetComponent<PlayerVariables>().player_Team;
                    if (bulletId == plr.clientId && corpseTeam == plr.team)
                {
                    damage /= 2;
                    damageAfter /= 2;
                }
            }
            // Health and the slider are lowered separately: a rifle hit from full health leaves 78
            // and 0.78, and a friendly rifle hit leaves 89 and 0.89.
            PlayerVariables.myHealth = PlayerVariables.myHealth - damage;
            slider.value = slider.value - damageAfter;
            label.GetComponent<TextMeshProUGUI>().text = PlayerVariables.myHealth.ToString();

            // On death the overlay is cleared, the kill is reported to the server, and the player
            // is then respawned or despawned depending on GameMode.
            if (PlayerVariables.myHealth <= 0) //playerot e mrtov
            {
                hitScreen.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0);

                Debug.Log("killclient Server rpc");
                KillClientServerRpc(clientId, bulletName, player_Team, bulletId,corpseName);

                // The upper bound of the int overload is exclusive, so this picks 0, 1 or 2, one
                // value for each spawn point.
                int randomNumber = UnityEngine.Random.Range(0, 3);
                GameObject spawnPoint;
                // In GameMode 0 the player is moved to a random spawn point at full health; in
                // GameMode 1 the bomb camera is shown and the player's object is despawned. Any
                // other mode does neither.
                if (PublicVariables.GameMode == 0)
                {
                    //ova e mrtov
                    if (randomNumber == 0)
                    {
                        Debug.Log("spawnPoint 1");
                        spawnPoint = GameObject.Find("SpawnPoint_1");
                    }

                    else if (randomNumber == 1)
                    {
                        Debug.Log("spawnPoint 2");
                        spawnPoint = GameObject.Find("SpawnPoint_2");
                    }

                    else
                    {
                        Debug.Log("spawnPoint 3");
                        spawnPoint = GameObject.Find("SpawnPoint_3");
                    }
                    GameObject.Find(PlayerVariables.myPlayerName).transform.position = spawnPoint.transform.position;

                    label.GetComponent<TextMeshProUGUI>().text = "100";
                    slider.value = 1;
                    PlayerVariables.myHealth = 100;
                }
                else if (PublicVariables.GameMode == 1)
                {
                    PublicVariables.bombCamera.SetActive(true);
                    DespawnClientServerRpc(clientId);
                    label.GetComponent<TextMeshProUGUI>().text = "100";
                    slider.value = 1;
                    PlayerVariables.myHealth = 100;
                }
            }
            
        }
    }
    /// <summary>
    /// The server relays the kill through the four-argument ShowKillImageClientRpc and tells the
    /// victim's OnBulletHit to update the kill counts. The victim is found by the name "player" +
    /// (clientId + 1).
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    void KillClientServerRpc(ulong clientId, string bulletName, int player_Team,ulong bulletId,string corpseName)
    {
        if (!IsServer) { return; }
            ShowKillImageClientRpc(bulletId, clientId, bulletName, corpseName);
        GameObject.Find("player" + (clientId + 1)).GetComponent<OnBulletHit>().UpdateKillsClientRpc(clientId, bulletName, player_Team);
    }
    /// <summary>
    /// Only the owner instance forwards the call to ServerEngine's ShowKillImageServerRpc, which
    /// resolves the killer's name. The kill feed therefore travels server, then client, then
    /// server, then all clients.
    /// </summary>
    [ClientRpc]
    void ShowKillImageClientRpc(ulong bulletId, ulong corpseId, string bulletName, string corpseName)
    {
        if(IsOwner)
            GameObject.Find("ServerEngine").GetComponent<ServerRpcs>().ShowKillImageServerRpc(bulletId, corpseName, bulletName);
    }

    /// <summary>
    /// The prefab is chosen by the server's static PublicVariables.WeaponType, not by the caller.
    /// The bullet is named after the shooter (client 0 gives "player1 bullet"), carries the owner
    /// id and the scoped flag, and is spawned owned by the caller and tied to the scene's lifetime.
    /// The two branches differ only in the prefab.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void SpawnBulletServerRpc(Vector3 rotation, Vector3 position, ulong clientId,bool scoped)
    {
        if (IsServer)
        {
            if (PublicVariables.WeaponType == "AWP")
            {
                var clone = Instantiate(awpBullet, position, Quaternion.Euler(rotation));
                clone.GetComponent<Projectile>().scoped = scoped;
                int id = Convert.ToInt32(clientId)+1;
                clone.name = "player"+id+" bullet";
                clone.GetComponent<Projectile>().ownerClientId = clientId;
                clone.GetComponent<NetworkObject>().SpawnWithOwnership(clientId,true);
            }
            else
            {
                var clone = Instantiate(rifleBullet, position, Quaternion.Euler(rotation));
                clone.GetComponent<Projectile>().scoped = scoped;
                int id = Convert.ToInt32(clientId) + 1;
                clone.name = "player" + id + " bullet";
                clone.GetComponent<Projectile>().ownerClientId = clientId;
                clone.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, true);
            }

        }
    }

    /// <summary>
    /// Pushes the server's current weapon type to each Player-tagged object through that object's
    /// own ClientRpc.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void GetWeaponTypeServerRpc()
    {
        if (IsServer)
        {
            foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
            {
                player.GetComponent<PlayerVariables>().GetWeaponTypeClientRpc(PublicVariables.WeaponType);
            }
        }
    }

    /// <summary>
    /// Runs once, before the type is first used, and sets the shared static flags to their starting
    /// values.
    /// </summary>
    static ServerRpcs()
    {
        gotWeapon = false;
        roundStarted = true;
    }


    /// <summary>
    /// Spawns a networked sound object at the shot's position, owned by the shooter and destroyed
    /// with the scene; the AWP flag picks the prefab.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void PlayShootingSoundServerRpc(Vector3 position,bool AWP,ulong clientId)
    {
        if (!IsServer) { return; }
        if (AWP)
        {
            GameObject sound = Instantiate(awpShootSoundObject, position, new Quaternion());
            sound.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, true);
        }
            
        else
        {
            GameObject sound = Instantiate(rifleBulletSound, position, new Quaternion());
            sound.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, true);
        }
            
    }

    /// <summary>
    /// Unlike the shot sound, the reload sound is spawned at the prefab's own position, since no
    /// position is passed.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]

    public void PlayReloadSoundServerRpc(bool AWP, ulong clientId)
    {
        if (!IsServer) { return; }

        if (AWP)
        {
            GameObject sound = Instantiate(reloadSoundObject);
            sound.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, true);
        }
            
        else
        {
            GameObject sound = Instantiate(rifleReloadSound);
            sound.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, true);
        }
            
    }
}
