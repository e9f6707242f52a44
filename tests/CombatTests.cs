/*
 * Plays matches through GameTest's commands and checks combat by what the HUD, the scene and the
 * log show afterwards: firing, damage, kills and the kill feed, round ends, scoping, reloads,
 * sounds and movement. Most tests host as ana on white with Host, bring in bob with Join and have
 * bob's machine fire at the host with Shoot. The waits between commands run the game's timers, and
 * many assertions sit just before or just after a timer ends.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    [Fact]
    public void FiringSpendsAmmoAtTheFireRateWithRecoilAndFlash()
    {
        Host();
        Play("hold Mouse0", "wait 0.5", "release Mouse0");
        // Half a second of holding fires five rounds, the five bullets counted below, so 30 - 5 =
        // 25, where 30 is the magazine the reload test refills to.
        Assert.Equal("25", Text(Ammo));
        Assert.Equal(25, Find(Rifle + "/Socket/MuzzleFlash(Clone)").GetComponent<ParticleSystem>().particleCount);
        Assert.True(Find(Rifle + "/FlashLight").activeSelf);
        Assert.NotEqual(Quaternion.identity.eulerAngles, Find("/player1/CameraRoot/PlayerCamera").transform.localEulerAngles);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("bullet").Length);
    }

    [Fact]
    public void RifleBulletTakes22AndShowsTheHit()
    {
        Host();
        Join(1);
        Shoot(1);
        // One bullet from bob on the other team takes 22, so 100 - 22 = 78, which the slider shows
        // as 78 / 100 = 0.78.
        Assert.Equal("78", Text("/Canvas/Health/Label"));
        Assert.Equal(0.78f, Find("/Canvas/Health").GetComponent<Slider>().value, 3);
        Assert.Equal(0.6f, Find("/Canvas/HitScreen").GetComponent<Image>().color.a, 2);
    }

    [Fact]
    public void TeammateBulletTakesHalf()
    {
        Host();
        // Team 2 puts bob on white with the host, so the 22 halves to 11 and 100 - 11 = 89.
        Join(2);
        Shoot(1);
        Assert.Equal("89", Text("/Canvas/Health/Label"));
    }

    [Fact]
    public void AwpBulletKillsAndTheFeedShowsTheAwp()
    {
        Host(weapon: "AWP");
        Join(1);
        Shoot(1);
        Assert.Contains("killclient Server rpc", log);
        Assert.Equal("AwpIcon", Find("/Canvas/KillImage(Clone)/Weapon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void DeathInArenaFeedsTheKillAndRespawns()
    {
        Host();
        Play("press P", "wait 11");
        Join(1);
        // Five is the fewest rifle bullets that kill: four leave 100 - 88 = 12, and five deal 110.
        Shoot(5);
        Assert.Equal(("bob", "RifleIcon", "ana"), (Text("/Canvas/KillImage(Clone)/Killer"),
            Find("/Canvas/KillImage(Clone)/Weapon").GetComponent<Image>().sprite.name, Text("/Canvas/KillImage(Clone)/Victim")));
        Assert.Equal(("1", "0"), (Text("/Canvas/p2Points"), Text("/Canvas/WhiteAlive")));
        Assert.Equal("100", Text("/Canvas/Health/Label"));
        Assert.False(Find("/Canvas/RoundEnd").activeSelf);
        Vector3 position = Find("/player1").transform.position;
        Assert.Contains(Engine.AllObjects(), g => g.name.StartsWith("SpawnPoint_") && g.transform.position == position);

        Play("wait 2");
        Assert.Null(GameObject.Find("KillImage(Clone)"));
    }

    [Fact]
    public void LastWhiteDeathInBombModeWinsForBlackAndTheHostPlaysNextRound()
    {
        Host(mode: "Bomb");
        StartRound();
        Play("press P");
        Join(1);
        Shoot(5);
        // The host was the only white player, so in bomb mode its death removes player1 instead of
        // respawning it, and black wins the round.
        Assert.Null(GameObject.Find("player1"));
        Assert.True(Find("/Cameras/BombCamera").activeSelf);
        Assert.Equal("Black team won!", Text("/Canvas/RoundEnd"));
        Assert.Equal("1", Text("/Canvas/BlackRounds"));

        Play("wait 6.1");
        Assert.Equal(Find("/WhiteSpawnPoints/SpawnPoint_1").transform.position, Find("/player1").transform.position);
        Assert.False(Find("/Cameras/BombCamera").activeSelf);
        Assert.True(Find("/player1").GetComponent<FirstPersonController>().enabled);
        Assert.True(Find(Rifle).activeInHierarchy);
        Assert.Equal("1", Text("/Canvas/WhiteAlive"));
        Assert.False(Find("/Canvas/WarmupTimer").activeSelf);
    }

    [Fact]
    public void HostsKillOfAnotherPlayerCountsForTheHost()
    {
        Host();
        Join(1);
        // The bullet name makes player1, the host, the shooter and bob the victim, so the point
        // goes to p1Points and black, bob's team, has no one left.
        Play("rpc 1 /ServerEngine ServerRpcs KillClientServerRpc 1 \"player1 Rifle bullet\" 1 0 bob");
        Assert.Equal(("ana", "bob"), (Text("/Canvas/KillImage(Clone)/Killer"), Text("/Canvas/KillImage(Clone)/Victim")));
        Assert.Equal(("1", "0"), (Text("/Canvas/p1Points"), Text("/Canvas/BlackAlive")));
        Assert.True(Find("KillSound(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void KillBetweenOtherPlayersCountsWhileTheHostPicksATeam()
    {
        // The host never picks a team; two clients spawn, then client 2 reports a kill by "player3
        // Rifle bullet", and the point must still reach p3Points.
        Play("type /MenuCanvas/NamePanel/NameInput ana", "click /MenuCanvas/NamePanel/Continue", "click /MenuCanvas/MainMenu/Host", "wait 0.1",
            "connect", "connect", "rpc 1 /ServerEngine PublicVariables SpawnPlayerServerRpc 1", "rpc 2 /ServerEngine PublicVariables SpawnPlayerServerRpc 2",
            "wait 0.1", "rpc 2 /ServerEngine ServerRpcs KillClientServerRpc 1 \"player3 Rifle bullet\" 1 2 bob");
        Assert.Equal("1", Text("/Canvas/p3Points"));
    }

    [Fact]
    public void AwpScopeZoomsAfterThreeQuartersOfASecondUntilLetGo()
    {
        Host(weapon: "AWP");
        // The zoom lands between 0.7 and 0.8 seconds of holding Mouse1, and the HUD canvas hides
        // within a further 0.05 seconds.
        Play("hold Mouse1", "wait 0.7");
        Assert.Equal(90, Camera.main.fieldOfView);
        Play("wait 0.1");
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.True(Find("/player1/CameraRoot/PlayerCamera/Crosshair/Scope").activeSelf);
        Play("wait 0.05");
        Assert.False(Find("/Canvas").activeSelf);

        Play("release Mouse1", "wait 0.05");
        Assert.Equal(90, Camera.main.fieldOfView);
        Assert.False(Find("/player1/CameraRoot/PlayerCamera/Crosshair/Scope").activeSelf);
        Assert.True(Find("/Canvas").activeSelf);
    }

    [Fact]
    public void FiringTheScopedAwpUndoesTheScope()
    {
        Host(weapon: "AWP");
        Play("hold Mouse1", "wait 0.8", "press Mouse0");
        Assert.Equal(90, Camera.main.fieldOfView);
        Assert.False(Find("/player1/CameraRoot/PlayerCamera/Crosshair/Scope").activeSelf);
        // One shot leaves 4, so the AWP started with 5; the shot fired while zoomed is marked
        // scoped and goes straight.
        Assert.Equal("4", Text(Ammo));
        Assert.True(GameObject.FindGameObjectsWithTag("bullet").Last().GetComponent<Projectile>().scoped && Spread() < 0.0001f);

        // Fired unzoomed 1.5 seconds later, the next AWP bullet is off the aim.
        Play("release Mouse1", "wait 1.5", "press Mouse0");
        Assert.True(Spread() > 0.001f);
    }

    [Fact]
    public void RifleFiresStraightHalfASecondIntoScoping()
    {
        Host();
        Play("hold Mouse1", "wait 0.2", "press Mouse0");
        Assert.True(Spread() > 0.001f);
        // At 0.2 seconds into the hold the rifle still spreads; by 0.2 + 0.35 = 0.55 seconds its
        // shot goes straight.
        Play("wait 0.35", "press Mouse0");
        Assert.True(Spread() < 0.0001f);
    }

    // How far the last bullet flies from where the camera aims.
    float Spread()
    {
        Transform camera = Find("/player1/CameraRoot/PlayerCamera").transform;
        // Pitch comes from the camera and yaw from the player object, the two parts the mouse
        // turns; pitch 0 and yaw 90 give an aim of (1, 0, 0).
        Vector3 aim = Quaternion.Euler(camera.eulerAngles.x, Find("/player1").transform.eulerAngles.y, 0) * Vector3.forward;
        // Both vectors are unit length, so this ranges from 0 for a straight shot to 2 for a
        // reversed one; the tests read under 0.0001 as straight and over 0.001 as spread.
        return (GameObject.FindGameObjectsWithTag("bullet").Last().transform.forward - aim).magnitude;
    }

    [Fact]
    public void ReloadRefillsAfterItsTimeWithASoundOthersHear()
    {
        Host();
        Play("press Mouse0", "press R");
        Assert.Contains("Reloading", log);
        GameObject sound = Find("RifleReload(Clone)");
        // The reload sound is a spawned network object, so it reaches the other players too.
        Assert.True(sound.GetComponent<NetworkObject>().IsSpawned);
        Play("wait 1");
        Assert.True(sound.GetComponent<AudioSource>().mute);
        // The refill lands between 3.4 and 3.5 seconds after R: still 29 at 1 + 2.4, then 30.
        Play("wait 2.4");
        Assert.Equal("29", Text(Ammo));
        Play("wait 0.1");
        Assert.Equal("30", Text(Ammo));
    }

    [Fact]
    public void FiringDuringAReloadCancelsIt()
    {
        Host();
        Play("press Mouse0", "wait 0.2", "press R", "wait 1", "press Mouse0");
        Assert.Contains("Stopped reloading", log);
        Assert.False(Find("RifleReload(Clone)").GetComponent<AudioSource>().isPlaying);
        Play("wait 3");
        // Both shots count and no refill comes, so the count is 30 - 2 = 28 well past the reload
        // time.
        Assert.Equal("28", Text(Ammo));
    }

    [Fact]
    public void EmptyRifleClicks()
    {
        Host();
        // At five rounds per half second, 30 rounds last about three seconds, so 3.6 seconds of
        // holding empties the rifle and the next pull clicks.
        Play("hold Mouse0", "wait 3.6");
        Assert.Equal("0", Text(Ammo));
        Assert.True(Find("EmptyClip(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void OwnShotAndReloadSoundsAreMutedAndGoAfterTheirDelay()
    {
        Host(weapon: "AWP");
        Play("press Mouse0", "press R", "wait 0.05");
        GameObject shot = Find("AwpShot(Clone)");
        GameObject reload = Find("AwpReload(Clone)");
        Assert.True(shot.GetComponent<AudioSource>().mute && reload.GetComponent<AudioSource>().mute);
        Play("wait 3");
        // Unity's == null is true for a destroyed object, so the references taken earlier show
        // that both sounds were destroyed within 3.05 seconds.
        Assert.True(shot == null && reload == null);
    }

    [Fact]
    public void AnotherPlayersReloadSoundIsHeardAndFollowsThemAndGoesWithTheirBulletAfterTheirDelays()
    {
        Host();
        Join(1);
        Play("rpc 1 /ServerEngine ServerRpcs PlayReloadSoundServerRpc false 1", "rpc 1 /ServerEngine ServerRpcs SpawnBulletServerRpc 0,0,0 0,1.6,18 1 false",
            "wait 0.05", "move /player2 5 1 10", "wait 0.05");
        GameObject reload = Find("RifleReload(Clone)");
        GameObject bullet = Find("player2 Rifle bullet");
        Assert.False(reload.GetComponent<AudioSource>().mute);
        Near(new Vector3(5, 1, 10), reload.transform.position);
        // Counting from the rpcs, the sound is gone by 0.1 + 3.45 = 3.55 seconds and the bullet by
        // 6.05.
        Play("wait 3.45");
        Assert.True(reload == null);
        Play("wait 2.5");
        Assert.True(bullet == null);
    }

    [Fact]
    public void KeysMoveThePlayerAndTheMouseTurnsIt()
    {
        Host();
        Play("hold W", "wait 1", "release W");
        Near(new Vector3(0, 1, -15), Find("/player1").transform.position);
        Play("look 45 10");
        // The look command turns the body to yaw 90 and the camera root to 340, which is -20, and
        // in Unity that tilts the view 20 degrees up.
        Assert.Equal(90, Find("/player1").transform.eulerAngles.y, 3);
        Assert.Equal(340, Find("/player1/CameraRoot").transform.localEulerAngles.x, 3);
        Play("hold D", "wait 1", "release D");
        // Now facing +x, the player's right is -z, so a second of D moves it from z -15 to -20.
        Near(new Vector3(0, 1, -20), Find("/player1").transform.position);
    }
}
