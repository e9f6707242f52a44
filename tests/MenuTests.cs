using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NameShowsTheMainMenuAndIsKeptForTheNextMenu()
    {
        Play("type /MenuCanvas/NamePanel/NameInput ana", "press Return");
        Assert.True(Find("/MenuCanvas/MainMenu").activeSelf);
        Assert.False(Find("/MenuCanvas/NamePanel").activeSelf);
        // The name is kept in PublicVariables.m_name, a static field that outlives the scene.
        Assert.Equal("ana", PublicVariables.m_name);

        // Loading the menu again with the name set opens on the main menu after one frame, without
        // asking for the name again.
        SceneManager.LoadScene("MenuScene");
        Engine.Frame();
        Assert.True(Find("/MenuCanvas/MainMenu").activeSelf);
        Assert.False(Find("/MenuCanvas/NamePanel").activeSelf);
    }

    [Fact]
    public void BlankNameAsksForAName()
    {
        // The quotes keep the two spaces as one argument, giving a name made only of blanks.
        Play("type /MenuCanvas/NamePanel/NameInput \"  \"", "click /MenuCanvas/NamePanel/Continue");
        Assert.Equal("Enter name!", Find("/MenuCanvas/NamePanel/Placeholder").GetComponent<Text>().text);
        Assert.False(Find("/MenuCanvas/MainMenu").activeSelf);
    }

    [Fact]
    public void GameModeSetsTheSceneAndHighlightsItsImage()
    {
        Play("type /MenuCanvas/NamePanel/NameInput ana", "click /MenuCanvas/NamePanel/Continue", "click /MenuCanvas/MainMenu/Bomb");
        // Bomb selects BombDefuseScene as mode 1 and Arena selects ArenaScene as mode 0; the
        // chosen mode's image turns white and the other gray.
        Assert.Equal(("BombDefuseScene", 1), (PublicVariables.sceneToLoad, PublicVariables.GameMode));
        Assert.Equal(Color.white, Find("/MenuCanvas/MainMenu/Bomb").GetComponent<Image>().color);
        Assert.Equal(Color.gray, Find("/MenuCanvas/MainMenu/Arena").GetComponent<Image>().color);

        Play("click /MenuCanvas/MainMenu/Arena");
        Assert.Equal(("ArenaScene", 0), (PublicVariables.sceneToLoad, PublicVariables.GameMode));
        Assert.Equal(Color.gray, Find("/MenuCanvas/MainMenu/Bomb").GetComponent<Image>().color);
    }

    [Fact]
    public void DropdownShowsBothSelections()
    {
        Play("choose /DropdownSample/DropdownWithoutPlaceholder 1", "choose /DropdownSample/DropdownWithPlaceholder 2", "click /DropdownSample/Button");
        // The text shows both chosen indices, the first dropdown's before the dash.
        Assert.Equal("Selected values:\n1 - 2", Text("/DropdownSample/Text"));
    }

    [Fact]
    public void DropdownWithNothingSelectedShowsTheError()
    {
        Play("click /DropdownSample/Button");
        Assert.Equal("Error: Please make a selection", Text("/DropdownSample/Text"));
    }

    [Fact]
    public void CursorIsDrawnWhereTheMouseIsAndChangesOverControls()
    {
        // The system cursor is hidden from the start; an image under CursorChanger is drawn at the
        // mouse instead, in screen coordinates.
        Assert.False(Cursor.visible);
        Play("mouse 120 340");
        Assert.Equal(new Vector3(120, 340, 0), Find("/CursorChanger/Cursor").transform.position);

        Play("hover /MenuCanvas/NamePanel/Continue");
        Assert.Equal("HandCursor", Find("/CursorChanger/Cursor").GetComponent<Image>().sprite.name);
        Play("hover /MenuCanvas/NamePanel");
        Assert.Equal("ArrowCursor", Find("/CursorChanger/Cursor").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void HostStartsTheGameSceneWithAJoinCodeThatCtrlCCopies()
    {
        Play("type /MenuCanvas/NamePanel/NameInput ana", "click /MenuCanvas/NamePanel/Continue", "click /MenuCanvas/MainMenu/Host", "wait 0.1");
        Assert.True(NetworkManager.Singleton.IsHost);
        // The menu canvas is gone because hosting has loaded the game scene.
        Assert.Null(Engine.Find("/MenuCanvas"));
        Assert.Matches("^[A-Z0-9]{6}$", Text("/Canvas/GameCode"));
        Assert.Equal(PublicVariables.joinCode, Text("/Canvas/GameCode"));
        Assert.True(Find("/ServerEngine").GetComponent<NetworkObject>().IsSpawned);

        Play("hold LeftControl", "press C", "release LeftControl");
        Assert.Equal(PublicVariables.joinCode, GUIUtility.systemCopyBuffer);
    }

    [Fact]
    public async Task JoinCodeJoinsThatAllocation()
    {
        // The host's machine makes the allocation and tells its code.
        await AuthenticationService.Instance.SignInAnonymouslyAsync();
        // Signing in comes first because every Relay call refuses a signed-out player.
        Allocation allocation = await RelayService.Instance.CreateAllocationAsync(3);
        string code = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);

        Play("type /MenuCanvas/NamePanel/NameInput bob", "click /MenuCanvas/NamePanel/Continue",
            "type /MenuCanvas/MainMenu/JoinCode " + code, "click /MenuCanvas/MainMenu/Join");
        Assert.True(NetworkManager.Singleton.IsClient);
        Assert.False(NetworkManager.Singleton.IsServer);
        // The transport's relay data carries the allocation id stored with the code, so the client
        // joined that allocation.
        Assert.Equal(allocation.AllocationId, NetworkManager.Singleton.GetComponent<UnityTransport>().relayServerData.AllocationId);
    }

    [Fact]
    public void UnknownJoinCodeIsReported()
    {
        Play("type /MenuCanvas/NamePanel/NameInput bob", "click /MenuCanvas/NamePanel/Continue",
            "type /MenuCanvas/MainMenu/JoinCode NOPE42", "click /MenuCanvas/MainMenu/Join");
        // The join fails with the message the Relay service throws for an unknown code, and no
        // client is started.
        Assert.Contains("Join code not found: NOPE42", log);
        Assert.False(NetworkManager.Singleton.IsClient);
    }
}
