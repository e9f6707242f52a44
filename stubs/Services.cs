// Stand-in for Unity Gaming Services: Core (UnityServices), Authentication (anonymous sign-in
// that always succeeds) and Relay: each allocation gets a random join code, kept with its allocation
// id in one file in the system's temp folder (a line a code), so that every console on this machine
// reaches the same codes; a code it doesn't know is refused as the service refuses it.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Relay.Models;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; } = new AuthenticationService();
        public bool IsSignedIn { get; private set; }

        public Task SignInAnonymouslyAsync()
        {
            IsSignedIn = true;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Relay.Models
{
    public class Allocation
    {
        public Guid AllocationId;
    }

    public class JoinAllocation
    {
        public Guid AllocationId;
    }
}

namespace Unity.Services.Relay
{
    public class RelayServiceException : Exception
    {
        public RelayServiceException(string message) : base(message)
        {
        }
    }

    public class RelayService
    {
        public static RelayService Instance { get; } = new RelayService();
        static readonly string joinCodesFile = Path.Combine(Path.GetTempPath(), "relay-join-codes.txt");
        System.Random random = new System.Random();

        void CheckSignedIn()
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                throw new RelayServiceException("Unauthorized: the player is not signed in");
            }
        }

        public Task<Allocation> CreateAllocationAsync(int maxConnections, string region = null)
        {
            CheckSignedIn();
            return Task.FromResult(new Allocation { AllocationId = Guid.NewGuid() });
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            CheckSignedIn();
            string code = new string(Enumerable.Range(0, 6).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[random.Next(32)]).ToArray());
            File.AppendAllLines(joinCodesFile, new[] { code + " " + allocationId });
            return Task.FromResult(code);
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            CheckSignedIn();
            string[] line = File.Exists(joinCodesFile) ? File.ReadLines(joinCodesFile).Select(l => l.Split(' ')).FirstOrDefault(l => l[0] == joinCode?.Trim().ToUpperInvariant()) : null;
            if (line == null)
            {
                throw new RelayServiceException("Join code not found: " + joinCode);
            }
            return Task.FromResult(new JoinAllocation { AllocationId = Guid.Parse(line[1]) });
        }
    }
}
