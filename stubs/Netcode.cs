// Stand-in for Netcode for GameObjects (Unity.Netcode), its Unity Transport (Unity.Netcode.Transports.UTP,
// Unity.Networking.Transport.Relay) and Unity.Collections' FixedString32Bytes. One process is the
// host (client 0) or a client: an RPC runs its body at once in this process, as on a host, and the
// other players' machines are the host side's ConnectClient and ReceiveServerRpc.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Collections
{
    public struct FixedString32Bytes
    {
        string value;

        /// <summary>
        /// Keeps a string of any length here, while the real type holds at most 29 bytes of UTF-8
        /// text.
        /// </summary>
        public FixedString32Bytes(string source)
        {
            value = source;
        }

        public static implicit operator FixedString32Bytes(string source)
        {
            return new FixedString32Bytes(source);
        }

        public override string ToString()
        {
            return value ?? "";
        }
    }
}

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public interface IReaderWriter
    {
    }

    // Nothing crosses a wire in one process, so values are left as they are.
    public class BufferSerializer<T> where T : IReaderWriter
    {
        public void SerializeValue<TValue>(ref TValue value)
        {
        }
    }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public enum NetworkVariableReadPermission
    {
        Everyone,
        Owner
    }

    public enum NetworkVariableWritePermission
    {
        Server,
        Owner
    }

    public class NetworkVariable<T>
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        public OnValueChangedDelegate OnValueChanged;
        T current;

        /// <summary>
        /// The read and write permissions are ignored here, while in Netcode a client that writes a
        /// variable with server write permission gets an exception.
        /// </summary>
        public NetworkVariable(T value = default(T), NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            current = value;
        }

        public T Value
        {
            get { return current; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(current, value))
                {
                    T previous = current;
                    current = value;
                    OnValueChanged?.Invoke(previous, value);
                }
            }
        }
    }

    public class NetworkSceneManager
    {
        // Loads the scene for everyone; its NetworkObjects spawn, owned by the server.
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            // Returns no status here, while Netcode's LoadScene returns a SceneEventProgressStatus
            // and finishes loading over later frames.
            if (!NetworkManager.Singleton.IsServer)
            {
                throw new InvalidOperationException("Only the server can load a network scene");
            }
            SceneManager.LoadScene(sceneName, loadSceneMode);
            foreach (NetworkObject o in UnityEngine.Object.FindObjectsOfType<NetworkObject>().Where(o => !o.IsSpawned))
            {
                o.Spawn(true);
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();
        public bool IsServer { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsClient { get; private set; }
        public ulong LocalClientId { get; private set; }
        public event Action<ulong> OnClientConnectedCallback;
        [NonSerialized] ulong lastClientId;
        [NonSerialized] internal ulong lastObjectId;

        void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool StartHost()
        {
            IsServer = IsHost = IsClient = true;
            OnClientConnectedCallback?.Invoke(LocalClientId);
            return true;
        }

        public bool StartClient()
        {
            // Connects nowhere and leaves LocalClientId at 0, the host's id, so IsOwner is true
            // here for objects the host owns; in Netcode the server gives each client its own id
            // on connecting.
            IsClient = true;
            return true;
        }

        // Host side: another player's machine connects and gets the next client id.
        public ulong ConnectClient()
        {
            if (!IsServer)
            {
                throw new InvalidOperationException("Not hosting a game");
            }
            OnClientConnectedCallback?.Invoke(++lastClientId);
            return lastClientId;
        }

        // Host side: a client's ServerRpc call arrives and runs on the server's copy of the object.
        public void ReceiveServerRpc(ulong senderClientId, NetworkBehaviour target, MethodInfo method, object[] args)
        {
            ServerRpcAttribute rpc = method.GetCustomAttribute<ServerRpcAttribute>();
            if (rpc == null || senderClientId > lastClientId)
            {
                throw new InvalidOperationException(method.Name + " is not a ServerRpc, or client " + senderClientId + " is not connected");
            }
            if (rpc.RequireOwnership && target.OwnerClientId != senderClientId)
            {
                Debug.LogError("Only the owner can invoke a ServerRpc that requires ownership!");
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        [NonSerialized] ulong objectId;
        [NonSerialized] ulong ownerId;
        [NonSerialized] bool spawned;

        public ulong NetworkObjectId { get { return objectId; } }
        public ulong OwnerClientId { get { return ownerId; } }
        public bool IsSpawned { get { return spawned; } }

        public bool IsOwner
        {
            get { return NetworkManager.Singleton != null && ownerId == NetworkManager.Singleton.LocalClientId; }
        }

        public void Spawn(bool destroyWithScene = false)
        {
            SpawnWithOwnership(0, destroyWithScene);
        }

        // No player object is kept per client: nothing here reads it.
        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
        {
            SpawnWithOwnership(clientId, destroyWithScene);
        }

        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
        {
            if (!NetworkManager.Singleton.IsServer || spawned)
            {
                throw new InvalidOperationException("Only the server can spawn, and only once: " + name);
            }
            spawned = true;
            ownerId = clientId;
            objectId = ++NetworkManager.Singleton.lastObjectId;
            foreach (GameObject g in gameObject.Hierarchy().ToList())
            {
                foreach (NetworkBehaviour b in g.components.OfType<NetworkBehaviour>().ToList())
                {
                    b.OnNetworkSpawn();
                }
            }
        }

        public void Despawn(bool destroy = true)
        {
            // Makes no server check and calls no despawn callback here, while Netcode lets only
            // the server despawn and calls OnNetworkDespawn on the object's behaviours.
            spawned = false;
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    NetworkObject o = t.GetComponent<NetworkObject>();
                    if (o != null)
                    {
                        return o;
                    }
                }
                return null;
            }
        }

        public bool IsSpawned { get { return NetworkObject != null && NetworkObject.IsSpawned; } }
        public bool IsOwner { get { return IsSpawned && NetworkObject.IsOwner; } }
        public bool IsServer { get { return NetworkManager.Singleton != null && NetworkManager.Singleton.IsServer; } }
        public ulong OwnerClientId { get { return NetworkObject != null ? NetworkObject.OwnerClientId : 0; } }

        public virtual void OnNetworkSpawn()
        {
        }
    }
}

namespace Unity.Networking.Transport.Relay
{
    public struct RelayServerData
    {
        public Guid AllocationId;

        public RelayServerData(Unity.Services.Relay.Models.Allocation allocation, string connectionType)
        {
            // Only the allocation id is kept and connectionType is ignored, while the real type
            // also holds the relay endpoint, keys and connection data chosen for that connection
            // type.
            AllocationId = allocation.AllocationId;
        }

        public RelayServerData(Unity.Services.Relay.Models.JoinAllocation allocation, string connectionType)
        {
            AllocationId = allocation.AllocationId;
        }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : MonoBehaviour
    {
        public Unity.Networking.Transport.Relay.RelayServerData relayServerData;

        public void SetRelayServerData(Unity.Networking.Transport.Relay.RelayServerData serverData)
        {
            relayServerData = serverData;
        }
    }
}
