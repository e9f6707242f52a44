/*
 * Integration tests that drive a running scene with scripted input steps, then check scene
 * objects, static game state and HUD text. Each test starts a hosted session, sometimes with a
 * chosen team, weapon or mode, may add joining clients, and moves time forward with waits before
 * it asserts. The tests cover team spawning, weapon choice, name-tag colours and the bomb mode's
 * warmup, round start, explosion and defuse flow. Timing assertions depend on the waits between
 * steps, so changing a countdown length means changing these waits too.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void WhiteTeamSpawnsTheHostAtTheWhiteSpawnPoint()
    {
        Host();
        GameObject player = Find("/player1");
        // With no team given, the host lands on the first white spawn point, and the material name
        // is checked as the team marker.
        Assert.Equal(Find("/WhiteSpawnPoints/SpawnPoint_1").transform.position, player.transform.position);
        Assert.Equal("White", player.GetComponent<MeshRenderer>().material.name);
        Assert.True(player.GetComponent<FirstPersonController>().enabled);
        Assert.Same(Camera.main, PublicVariables.currentCamera);
        // The main camera's root must be the player, so the active camera sits inside the player's
        // own hierarchy.
        Assert.Equal(player, Camera.main.transform.root.gameObject);
        Assert.True(Find(Rifle).activeInHierarchy);
        // Once the player has spawned, the scene camera and the team-selection canvas must both be
        // turned off.
        Assert.False(Find("/Main Camera").activeSelf);
        Assert.False(Find("/TeamCanvas").activeSelf);
        Assert.Equal("1", Text("/Canvas/WhiteAlive"));
    }

    [Fact]
    public void BlackTeamSpawnsTheHostAtTheBlackSpawnPoint()
    {
        Host(team: "Black");
        Assert.Equal(Find("/BlackSpawnPoints/SpawnPoint_1").transform.position, Find("/player1").transform.position);
        Assert.Equal("Black", Find("/player1").GetComponent<MeshRenderer>().material.name);
        // The tuple checks both alive counters at once: one black player and no white player.
        Assert.Equal(("1", "0"), (Text("/Canvas/BlackAlive"), Text("/Canvas/WhiteAlive")));
    }

    [Fact]
    public void ChosenAwpIsTheHostsWeapon()
    {
        Play("type /MenuCanvas/NamePanel/NameInput ana", "click /MenuCanvas/NamePanel/Continue", "click /MenuCanvas/MainMenu/AWP");
        Assert.Equal("AWP", PublicVariables.WeaponType);
        // Choosing AWP marks its button white and greys out the rifle button.
        Assert.Equal(Color.white, Find("/MenuCanvas/MainMenu/AWP").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Color.gray, Find("/MenuCanvas/MainMenu/Rifle").GetComponent<UnityEngine.UI.Image>().color);

        Play("click /MenuCanvas/MainMenu/Host", "wait 0.1", "click /TeamCanvas/White", "wait 0.1");
        Assert.True(Find("/player1/CameraRoot/PlayerCamera/Weapons/AWP").activeInHierarchy);
        Assert.False(Find(Rifle).activeInHierarchy);
        // The AWP shows 5 rounds, while a rifle starts with 30 in the round tests below.
        Assert.Equal("5", Text(Ammo));
    }

    [Fact]
    public void JoiningPlayerShowsItsNameTagInItsTeamColour()
    {
        Host();
        Join(1);
        Assert.Equal("bob", Find("/player2").GetComponent<PlayerVariables>().player_Name);
        Assert.Equal("Black", Find("/player2").GetComponent<MeshRenderer>().material.name);
        TextMeshProUGUI tag = Find("/player2/NameTag").GetComponent<TextMeshProUGUI>();
        // Against the white host, the joiner from Join(1) is on the black team, and its tag is
        // red.
        Assert.Equal(("bob", Color.red), (tag.text, tag.color));
        Assert.Equal(("1", "1"), (Text("/Canvas/BlackAlive"), Text("/Canvas/WhiteAlive")));
    }

    [Fact]
    public void PlayersJoiningTogetherEachShowTheirWeapon()
    {
        Host();
        // Two clients connect and each sends SpawnPlayerServerRpc with its own argument; both
        // spawned players must then show a rifle.
        Play("connect", "connect", "rpc 1 /ServerEngine PublicVariables SpawnPlayerServerRpc 1", "rpc 2 /ServerEngine PublicVariables SpawnPlayerServerRpc 2", "wait 0.05");
        Assert.True(Find("/player2/rifle").activeSelf && Find("/player3/rifle").activeSelf);
    }

    [Fact]
    public void AwpHostKeepsOneWeaponWhenAJoinerAsksForTheWeaponType()
    {
        Host(weapon: "AWP");
        Join(1);
        Play("rpc 1 /ServerEngine ServerRpcs GetWeaponTypeServerRpc", "wait 0.05");
        // The host's rifle must stay inactive after the weapon-type request, so the AWP host ends
        // up holding only one weapon.
        Assert.False(Find(Rifle).activeSelf);
    }

    [Fact]
    public void TeammateNameTagIsBlue()
    {
        Host();
        Join(2);
        Assert.Equal(Color.blue, Find("/player2/NameTag").GetComponent<TextMeshProUGUI>().color);
    }

    [Fact]
    public void WarmupCountsDownAndPCutsItToTenSeconds()
    {
        Host(mode: "Bomb");
        Assert.Equal("Warmup: 10:00", Text("/Canvas/WarmupTimer"));
        // After two seconds of warmup, pressing P cuts it short; WaitForText then allows up to two
        // seconds for "00:09" to appear.
        Play("wait 2", "press P");
        WaitForText("/Canvas/WarmupTimer", "Warmup: 00:09", 2);
        Play("wait 10");
        Assert.Contains("Game started!", log);
        Assert.False(Find("/Canvas/WarmupTimer").activeSelf);
        Assert.True(Find("/Canvas/RoundStartTimer").activeSelf);
    }

    [Fact]
    public void RoundStartsAfterItsCountdownAndWeaponsFireThen()
    {
        Host(mode: "Bomb");
        // Firing during the round-start countdown must not use ammo, so the count stays at 30.
        Play("press P", "wait 11", "press Mouse0");
        Assert.Equal("4", Text("/Canvas/RoundStartTimer"));
        Assert.Equal("30", Text(Ammo));

        // The bomb timer showing "1:00" is the sign that the countdown has ended and the round has
        // begun.
        WaitForText("/Canvas/BombTimer", "1:00", 5.5f);
        Assert.Contains("Round started!", log);
        Assert.False(Find("/Canvas/RoundStartTimer").activeSelf);
        Play("press Mouse0");
        Assert.Equal("29", Text(Ammo));
    }

    [Fact]
    public void BombExplodesAtZeroAndANewRoundFollows()
    {
        Host(mode: "Bomb");
        Play("hold W", "wait 1", "release W", "press P", "wait 11");
        var texts = WaitForText("/Canvas/BombTimer", "00:00", 66);
        // The first reading is "1:00", and the next one switches to the "00:59" format.
        Assert.Equal(new[] { "1:00", "00:59" }, texts.GetRange(0, 2));
        Assert.Contains("00:25", texts);
        Assert.Contains("00:07", texts);
        Play("wait 0.1");
        Assert.Equal("Bomb exploded, black team won!", Text("/Canvas/RoundEnd"));
        Assert.Equal("1", Text("/Canvas/BlackRounds"));
        Assert.True(Find("Explosion(Clone)").GetComponent<AudioSource>().isPlaying);

        // Six seconds after the explosion, the banner hides, the host respawns at the white spawn
        // point and a new round countdown starts.
        Play("wait 6");
        Assert.False(Find("/Canvas/RoundEnd").activeSelf);
        Assert.Equal(Find("/WhiteSpawnPoints/SpawnPoint_1").transform.position, Find("/player1").transform.position);
        Assert.True(RoundStartTimer.RoundStartTimerIsRunning);
    }

    [Fact]
    public void HoldingEFacingTheBombDefusesIt()
    {
        Host(mode: "Bomb");
        StartRound();
        Play("hold E", "wait 2.5");
        // Holding E for 2.5 seconds fills about half the bar, so a full defuse takes about five
        // seconds; the check allows one decimal of tolerance.
        Assert.Equal(0.5f, Find("/Canvas/DefuseBarBackground/DefuseBar").transform.localScale.x, 1);
        Play("wait 2.6");
        Assert.Equal("Bomb defused, white team won!", Text("/Canvas/RoundEnd"));
        Assert.Equal("1", Text("/Canvas/WhiteRounds"));
        Assert.False(BombScript.timerIsRunning);
    }

    [Fact]
    public void LettingGoOfEResetsTheDefuse()
    {
        Host(mode: "Bomb");
        StartRound();
        Play("hold E", "wait 4", "release E", "wait 1");
        Assert.False(Find("/Canvas/DefuseBarBackground").activeSelf);
        // After letting go, a second four-second hold is still short, so releasing E must reset
        // the defuse progress.
        Play("hold E", "wait 4");
        Assert.False(Defuse.defused);
        Play("wait 1.1");
        Assert.True(Defuse.defused);
    }

    [Fact]
    public void DefuseNeedsToFaceTheBomb()
    {
        Host(mode: "Bomb");
        StartRound();
        // After turning 90 degrees away from the bomb, six seconds of holding E still does not
        // defuse it.
        Play("look 90 0", "hold E", "wait 6");
        Assert.False(Defuse.defused);
    }
}
