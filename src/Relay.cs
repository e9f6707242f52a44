/*
 * Starts a game from the menu. Hosting signs in, makes a relay allocation for up to 4 players,
 * keeps its join code in PublicVariables, starts the host and loads the chosen scene for everyone.
 * Joining takes the code typed into the join field and starts a client on that allocation.
 */
using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Networking.Transport.Relay;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Relay : MonoBehaviour
{
    public Text joinCodeText;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    async Task SignIn()
    {
        await UnityServices.InitializeAsync();
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
        }
    }

    public async void CreateRelay()
    {
        try
        {
            await SignIn();
            Allocation allocation = await RelayService.Instance.CreateAllocationAsync(3);
            PublicVariables.joinCode = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);
            Debug.Log("Join code: " + PublicVariables.joinCode);
            NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(new RelayServerData(allocation, "dtls"));
            NetworkManager.Singleton.StartHost();
            NetworkManager.Singleton.SceneManager.LoadScene(PublicVariables.sceneToLoad, LoadSceneMode.Single);
        }
        catch (RelayServiceException e)
        {
            Debug.Log(e.Message);
        }
    }

    public async void JoinRelay()
    {
        try
        {
            await SignIn();
            JoinAllocation joinAllocation = await RelayService.Instance.JoinAllocationAsync(joinCodeText.text);
            NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(new RelayServerData(joinAllocation, "dtls"));
            NetworkManager.Singleton.StartClient();
            Debug.Log("Joined " + joinCodeText.text);
        }
        catch (RelayServiceException e)
        {
            Debug.Log(e.Message);
        }
    }
}
