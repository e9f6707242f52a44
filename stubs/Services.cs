// Stand-in for Unity Gaming Services: Core (UnityServices), Authentication (anonymous sign-in
// that always succeeds) and Relay, which keeps its allocations in this process: each gets a random
// join code, and a code it doesn't know is refused as the service refuses it.
using System;
using System.Collections.Generic;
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
        Dictionary<string, Allocation> byJoinCode = new Dictionary<string, Allocation>();
        List<Allocation> allocations = new List<Allocation>();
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
            var allocation = new Allocation { AllocationId = Guid.NewGuid() };
            allocations.Add(allocation);
            return Task.FromResult(allocation);
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            CheckSignedIn();
            Allocation allocation = allocations.FirstOrDefault(a => a.AllocationId == allocationId) ?? throw new RelayServiceException("Allocation not found: " + allocationId);
            string code = new string(Enumerable.Range(0, 6).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[random.Next(32)]).ToArray());
            byJoinCode[code] = allocation;
            return Task.FromResult(code);
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            CheckSignedIn();
            if (joinCode == null || !byJoinCode.TryGetValue(joinCode.Trim().ToUpperInvariant(), out Allocation allocation))
            {
                throw new RelayServiceException("Join code not found: " + joinCode);
            }
            return Task.FromResult(new JoinAllocation { AllocationId = allocation.AllocationId });
        }
    }
}
