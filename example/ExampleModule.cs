/*
 * Sets up the example host. It registers the workflow DbContext on SQLite and creates the schema
 * at start-up. It also supplies a handler that writes every workflow event to the console.
 * DependsOn makes ABP configure the workflow domain module before this one.
 */
using System.Text.Json;
using IxvoLio.Abp.Workflow.EntityFrameworkCore;
using IxvoLio.Abp.Workflow.Etos;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Workflow.Example;

/// <summary>
/// The host: loads the workflow module and stores it on SQLite, with the connection string of
/// appsettings.json named WorkflowDbProperties.ConnectionStringName.
/// </summary>
[DependsOn(typeof(WorkflowDomainModule))]
public class ExampleModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Read during ConfigureServices, so appsettings.json must be found under the base path
        // that Program sets.
        var connectionString = context.Services.GetConfiguration().GetConnectionString(WorkflowDbProperties.ConnectionStringName);
        context.Services.AddDbContext<WorkflowDbContext>(options => options.UseSqlite(connectionString));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        // The DbContext is a scoped service, so it is resolved from a scope made here and disposed
        // once the schema exists.
        using var scope = context.ServiceProvider.CreateScope();
        // EnsureCreated builds the tables from the model only when the database does not exist
        // yet. An existing database is left unchanged even if the model has changed.
        scope.ServiceProvider.GetRequiredService<WorkflowDbContext>().Database.EnsureCreated();
    }
}

/// <summary>
/// Prints each event that the workflow publishes.
/// </summary>
public class ConsoleEventHandler : ITransientDependency,
    IDistributedEventHandler<WorkflowStartedEto>, IDistributedEventHandler<WorkflowCompletedEto>,
    IDistributedEventHandler<ActivityStartedEto>, IDistributedEventHandler<ActivityCompletedEto>,
    IDistributedEventHandler<ActivityItemStartedEto>, IDistributedEventHandler<ActivityItemCompletedEto>
{
    /// <summary>
    /// Each overload forwards to the generic Print, so T is the event's own type and its name
    /// labels the printed line.
    /// </summary>
    public Task HandleEventAsync(WorkflowStartedEto eventData) => Print(eventData);
    public Task HandleEventAsync(WorkflowCompletedEto eventData) => Print(eventData);
    public Task HandleEventAsync(ActivityStartedEto eventData) => Print(eventData);
    public Task HandleEventAsync(ActivityCompletedEto eventData) => Print(eventData);
    public Task HandleEventAsync(ActivityItemStartedEto eventData) => Print(eventData);
    public Task HandleEventAsync(ActivityItemCompletedEto eventData) => Print(eventData);

    private static Task Print<T>(T eventData)
    {
        // Serialized with the default options, so every public property is printed, for example "
        // event WorkflowStartedEto {"InstanceId":...}".
        Console.WriteLine($"  event {typeof(T).Name} {JsonSerializer.Serialize(eventData)}");
        return Task.CompletedTask;
    }
}
