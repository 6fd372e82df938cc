/*
 * Answers the module's participant questions from a fixed directory of four users, where Alice
 * leads Bob, Bob leads Carol and Dave, and Carol and Dave hold the clerk role. Every lookup goes
 * through FindUser. An id the directory does not hold is dropped or gives null rather than
 * throwing. The lists are static and never change after start-up, so the singleton shares no
 * mutable state between calls.
 */
using Volo.Abp.DependencyInjection;

namespace IxvoLio.Abp.Workflow.Example;

/// <summary>
/// The host's part, which the module leaves to it: participants answered from a small in-memory
/// directory of users, with one role and one organisation unit.
/// </summary>
public class DirectoryParticipantProvider : IParticipantProvider, ISingletonDependency
{
    /// <summary>
    /// Public so that the host program can name the same role, unit and users that the directory
    /// answers for.
    /// </summary>
    public static readonly Guid ClerkRole = Guid.Parse("5f0c7d8e-0000-4000-8000-000000000001");
    public static readonly Guid FinanceOu = Guid.Parse("5f0c7d8e-0000-4000-8000-000000000002");
    public static readonly Guid Alice = Guid.Parse("5f0c7d8e-0000-4000-8000-00000000000a");
    public static readonly Guid Bob = Guid.Parse("5f0c7d8e-0000-4000-8000-00000000000b");
    public static readonly Guid Carol = Guid.Parse("5f0c7d8e-0000-4000-8000-00000000000c");
    public static readonly Guid Dave = Guid.Parse("5f0c7d8e-0000-4000-8000-00000000000d");

    /// <summary>
    /// A null RoleId means the user has no role; a null LeaderId ends the leader chain, as for
    /// Alice.
    /// </summary>
    private record User(Guid Id, string Name, Guid? RoleId, Guid OuId, Guid? LeaderId);

    private record Ou(Guid Id, Guid LeaderId, Guid SecretaryId);

    private static readonly List<User> Users =
    [
        new(Alice, "Alice", null, FinanceOu, null),
        new(Bob, "Bob", null, FinanceOu, Alice),
        new(Carol, "Carol", ClerkRole, FinanceOu, Bob),
        new(Dave, "Dave", ClerkRole, FinanceOu, Bob)
    ];

    private static readonly List<Ou> Ous = [new(FinanceOu, Alice, Bob)];

    /// <summary>
    /// List.Find gives null for an unknown id, which each caller checks.
    /// </summary>
    private static User FindUser(Guid id) => Users.Find(u => u.Id == id);

    public Task<List<string>> GetParticipantDisplayNamesAsync(WorkflowParticipant participant)
    {
        // Unknown ids are skipped, so the list of names can be shorter than participant.Users; the
        // order follows Users.
        return Task.FromResult(participant.Users.Select(FindUser).Where(u => u != null).Select(u => u.Name).ToList());
    }

    public Task<List<Guid>> GetParticipantUsersAsync(WorkflowParticipant participant, Instance instance)
    {
        // The instance is not read: the listed users come back as given, minus any the directory
        // does not know.
        return Task.FromResult(participant.Users.Where(id => FindUser(id) != null).ToList());
    }

    public Task<List<Guid>> GetUsersByRoleAsync(Guid roleId)
    {
        // ClerkRole gives Carol and Dave in list order; an unknown role gives an empty list.
        return Task.FromResult(Users.Where(u => u.RoleId == roleId).Select(u => u.Id).ToList());
    }

    public Task<Guid?> GetOuLeaderAsync(Guid ouId)
    {
        return Task.FromResult(Ous.Find(o => o.Id == ouId)?.LeaderId);
    }

    public Task<Guid?> GetOuSecretaryAsync(Guid ouId)
    {
        return Task.FromResult(Ous.Find(o => o.Id == ouId)?.SecretaryId);
    }

    /// <summary>
    /// The user's leaders, nearest first, up to layerIndex layers.
    /// </summary>
    public Task<List<Guid>> GetLeaderAsync(Guid userId, int layerIndex = 1)
    {
        var leaders = new List<Guid>();
        // Walks up LeaderId links until layerIndex leaders are collected or the chain ends. For
        // Carol with 2: Bob, then Alice, giving [Bob, Alice]; with 3 Alice has no leader, so still
        // two; with 0 or less the list stays empty.
        for (var leader = FindUser(userId)?.LeaderId; leader != null && leaders.Count < layerIndex; leader = FindUser(leader.Value)?.LeaderId)
        {
            leaders.Add(leader.Value);
        }
        return Task.FromResult(leaders);
    }

    public async Task<Guid?> GetUserOuLeaderAsync(Guid userId)
    {
        var user = FindUser(userId);
        // An unknown user gives null without looking up any unit.
        return user == null ? null : await GetOuLeaderAsync(user.OuId);
    }

    /// <summary>
    /// The secretary of the organisation unit of the user with the given id.
    /// </summary>
    public async Task<Guid?> GetUserOuSecretaryAsync(Guid userId)
    {
        var user = FindUser(userId);
        return user == null ? null : await GetOuSecretaryAsync(user.OuId);
    }
}
