/*
 * Wires the test host. It runs WorkflowDomainModule over an in-memory SQLite database whose schema
 * is created at startup. A participant provider takes a participant's users literally, and a
 * recorder collects every workflow event for the tests to inspect. The role, leader and secretary
 * lookups return empty lists or null, so only a participant's own users ever receive items.
 */
using IxvoLio.Abp.Workflow.EntityFrameworkCore;
using IxvoLio.Abp.Workflow.Etos;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Workflow.Tests;

/// <summary>
/// The test host: WorkflowDomainModule over SQLite in memory.
/// </summary>
[DependsOn(typeof(WorkflowDomainModule))]
public class WorkflowTestModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // An in-memory SQLite database exists only while its connection is open. Opening it once
        // and registering it as a singleton lets every DbContext in the application share one
        // database.
        var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        context.Services.AddSingleton(connection);
        context.Services.AddDbContext<WorkflowDbContext>(options => options.UseSqlite(connection));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using var scope = context.ServiceProvider.CreateScope();
        // EnsureCreated builds the schema from the model without migrations. The scope is needed
        // because the DbContext is registered as scoped.
        scope.ServiceProvider.GetRequiredService<WorkflowDbContext>().Database.EnsureCreated();
    }
}

/// <summary>
/// The host's part: a participant's users are the ones it names.
/// </summary>
public class TestParticipantProvider : IParticipantProvider, ISingletonDependency
{
    /// <summary>
    /// ToList returns a new list, so callers cannot change the participant's own Users.
    /// </summary>
    public Task<List<Guid>> GetParticipantUsersAsync(WorkflowParticipant participant, Instance instance) => Task.FromResult(participant.Users.ToList());
    /// <summary>
    /// Display names are just the ids as text.
    /// </summary>
    public Task<List<string>> GetParticipantDisplayNamesAsync(WorkflowParticipant participant) => Task.FromResult(participant.Users.Select(u => u.ToString()).ToList());
    /// <summary>
    /// These lookups find nobody, so participants defined by role or leader resolve to no users.
    /// </summary>
    public Task<List<Guid>> GetUsersByRoleAsync(Guid roleId) => Task.FromResult(new List<Guid>());
    public Task<Guid?> GetOuLeaderAsync(Guid ouId) => Task.FromResult<Guid?>(null);
    public Task<Guid?> GetOuSecretaryAsync(Guid ouId) => Task.FromResult<Guid?>(null);
    public Task<List<Guid>> GetLeaderAsync(Guid userId, int layerIndex = 1) => Task.FromResult(new List<Guid>());
    public Task<Guid?> GetUserOuLeaderAsync(Guid userId) => Task.FromResult<Guid?>(null);
    public Task<Guid?> GetUserOuSecretaryAsync(Guid userId) => Task.FromResult<Guid?>(null);
}

/// <summary>
/// Records every event the workflow publishes, in order.
/// </summary>
public class EventRecorder : ISingletonDependency,
    IDistributedEventHandler<WorkflowStartedEto>, IDistributedEventHandler<WorkflowCompletedEto>,
    IDistributedEventHandler<ActivityStartedEto>, IDistributedEventHandler<ActivityCompletedEto>,
    IDistributedEventHandler<ActivityItemStartedEto>, IDistributedEventHandler<ActivityItemCompletedEto>
{
    /// <summary>
    /// One list for the whole application, shared across scopes. Tests clear it when they want only
    /// later events.
    /// </summary>
    public List<object> Events { get; } = [];

    public Task HandleEventAsync(WorkflowStartedEto eventData) => Record(eventData);
    public Task HandleEventAsync(WorkflowCompletedEto eventData) => Record(eventData);
    public Task HandleEventAsync(ActivityStartedEto eventData) => Record(eventData);
    public Task HandleEventAsync(ActivityCompletedEto eventData) => Record(eventData);
    public Task HandleEventAsync(ActivityItemStartedEto eventData) => Record(eventData);
    public Task HandleEventAsync(ActivityItemCompletedEto eventData) => Record(eventData);

    private Task Record(object eventData)
    {
        // Entries are kept in the order the handlers are called.
        Events.Add(eventData);
        return Task.CompletedTask;
    }
}
