/*
 * Builds the workflow graphs the tests run and the calls they repeat. Step and Line make unsaved
 * objects keyed by code. SaveDefinitionAsync and SaveChainAsync store them as a new version.
 * DecideAsync finds a user's open item and submits a decision, and LoadInstanceAsync reads an
 * instance again from the database rather than from a copy tracked by an earlier call.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;

namespace IxvoLio.Abp.Workflow.Tests;

/// <summary>
/// Starts the test host for each test; each Get resolves from a new scope, so with a new DbContext,
/// as each request of a host would.
/// </summary>
public abstract class WorkflowTestBase : IDisposable
{
    /// <summary>
    /// Static, so every test in a run shares these random ids. Tests only compare them and never
    /// rely on their values.
    /// </summary>
    protected static readonly Guid U1 = Guid.NewGuid(), U2 = Guid.NewGuid(), U3 = Guid.NewGuid();

    private readonly IAbpApplicationWithInternalServiceProvider _application;

    protected WorkflowTestBase()
    {
        // Replaces the host configuration with an in-memory one that turns ABP telemetry off.
        _application = AbpApplicationFactory.Create<WorkflowTestModule>(options => options.Services.ReplaceConfiguration(
            new ConfigurationBuilder().AddInMemoryCollection([new("Abp:Telemetry:IsEnabled", "false")]).Build()));
        _application.Initialize();
    }

    protected T Get<T>() => _application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// EventRecorder is a singleton, so every scope returns the same list.
    /// </summary>
    protected List<object> Events => Get<EventRecorder>().Events;

    /// <summary>
    /// Shape is chosen from the code, so only "Start" and "End" are special. Leaving out signType
    /// gives a step with no participant.
    /// </summary>
    protected static Step Step(string code, SignType? signType = null, params Guid[] users) => new()
    {
        Code = code,
        Label = code,
        Shape = code switch { "Start" => StepType.Start, "End" => StepType.End, _ => StepType.Task },
        Participant = signType == null ? null : new WorkflowParticipant { SignType = signType.Value, Users = [.. users] }
    };

    /// <summary>
    /// The line's code joins the two step codes, so "Start" and "Big" give "StartBig". Lines refer
    /// to steps by code.
    /// </summary>
    protected static Line Line(string source, string target, string condition = null) =>
        new() { Code = source + target, Source = source, Target = target, Condition = condition };

    /// <summary>
    /// Saves a new version of the code, as a host does: the last version plus one, marked latest.
    /// </summary>
    protected async Task<Definition> SaveDefinitionAsync(string code, Step[] steps, params Line[] lines)
    {
        var repository = Get<IDefinitionRepository>();
        // For a code that was never saved, the tests rely on this giving version 1.
        var version = await repository.GetLastVersionAsync(code) + 1;
        // Clears the flag before inserting, so only the new version is marked latest.
        await repository.UpdateIsLatestFalseAsync(code);
        return await repository.InsertAsync(new Definition
        {
            Code = code, Name = code, Version = version, IsLatest = true, Steps = [.. steps], Lines = [.. lines]
        });
    }

    /// <summary>
    /// Start -> each given step in turn -> End.
    /// </summary>
    protected Task<Definition> SaveChainAsync(string code, params Step[] steps)
    {
        // For steps A and B this gives Start, A, B, End, and Zip pairs them into Start -> A, A ->
        // B and B -> End.
        var codes = steps.Select(s => s.Code).Prepend("Start").Append("End").ToList();
        return SaveDefinitionAsync(code, [Step("Start"), .. steps, Step("End")],
            codes.Zip(codes.Skip(1), (source, target) => Line(source, target)).ToArray());
    }

    protected async Task<ExecutionPointerItem> DecideAsync(Guid instanceId, Guid user, int result = 1)
    {
        // Flag 0 picks the user's open item, so repeated calls for the same user reach the item of
        // whichever step is open now.
        var item = await Get<IExecutionPointerItemRepository>().GetAsync(p => p.InstanceId == instanceId && p.To == user && p.Flag == 0);
        await Get<IWorkflowManage>().ExecutePointerItemAsync(item.Id, new ApprovalResult { UserId = user, Result = result });
        // Returns the item as it was read before the decision.
        return item;
    }

    protected Task<Instance> LoadInstanceAsync(Guid instanceId) => Get<IInstanceRepository>().GetAsync(instanceId);

    public void Dispose()
    {
        _application.Dispose();
    }
}
