/*
 * Runs one expense claim end to end. It resolves the clerks and Carol's two leaders, saves a
 * definition whose review is counter-signed by the clerks and whose approval is jointly signed by
 * the leaders, and prints its route. It then starts an instance for Carol with amount 2500 and
 * approves open items until none remain. Finally it prints the instance's Flag and Result.
 */
using IxvoLio.Abp.Workflow;
using IxvoLio.Abp.Workflow.Example;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using static IxvoLio.Abp.Workflow.Example.DirectoryParticipantProvider;

// The example host: saves a new version of a definition, starts an instance from it and has each
// participant approve in turn. Each call runs in a scope of its own, as a request would.
using var application = await AbpApplicationFactory.CreateAsync<ExampleModule>(options => options.Configuration.BasePath = AppContext.BaseDirectory);
await application.InitializeAsync();
// Every call makes a new scope, so services got in different calls never share a DbContext.
T Get<T>() => application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

var directory = Get<IParticipantProvider>();
// From the directory: Carol and Dave.
var clerks = await directory.GetUsersByRoleAsync(ClerkRole);
// Carol's leaders nearest first: [Bob, Alice].
var leaders = await directory.GetLeaderAsync(Carol, 2);

const string code = "expense";
var definitions = Get<IDefinitionRepository>();
// GetLastVersionAsync gives 0 for a code never saved, so the first run saves version 1 and each
// rerun on the same database adds one.
var version = await definitions.GetLastVersionAsync(code) + 1;
// Cleared before the insert, so the new revision is the only one of this code marked IsLatest.
await definitions.UpdateIsLatestFalseAsync(code);
await definitions.InsertAsync(new Definition
{
    Code = code,
    Name = "Expense claim",
    Version = version,
    IsLatest = true,
    IsPublished = true,
    Steps =
    [
        new Step { Code = "start", Label = "Start", Shape = StepType.Start },
        new Step { Code = "review", Label = "Review", Participant = new WorkflowParticipant { SignType = SignType.CounterSign, Users = clerks } },
        new Step { Code = "approve", Label = "Approve", Participant = new WorkflowParticipant { SignType = SignType.JointlySign, Users = leaders } },
        new Step { Code = "end", Label = "End", Shape = StepType.End }
    ],
    Lines =
    [
        new Line { Code = "start-review", Source = "start", Target = "review", Condition = """[{"items":[{"field":"amount","operator":">","value":1000}]}]""" },
        new Line { Code = "review-approve", Source = "review", Target = "approve" },
        new Line { Code = "approve-end", Source = "approve", Target = "end" }
    ]
});

var definition = await Get<IWorkflowManage>().LoadDefinitionAsync(code, version);
var route = new List<string>();
// Follows only the first child of each step, through the Children links of the loaded definition,
// printing Start -> Review -> Approve -> End.
for (var step = definition.Steps.Find(s => s.Shape == StepType.Start); step != null; step = step.Children.FirstOrDefault()?.TargetStep)
{
    route.Add(step.Label);
}
Console.WriteLine($"Definition {code} version {version}: {string.Join(" -> ", route)}");
// amount 2500 against the start-review condition "> 1000" compares as numbers and holds, so the
// instance goes on to the review.
var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, Carol, new Dictionary<string, object> { ["amount"] = 2500 });

List<ExecutionPointerItem> open;
// Queried again after each round, because deciding items can open new ones, at the next step or
// for the next signer in turn.
while ((open = await Get<IExecutionPointerItemRepository>().GetListAsync(p => p.InstanceId == instance.Id && p.Flag == 0)).Count > 0)
{
    foreach (var item in open)
    {
        // Single needs exactly one name; item.To is a directory user here, while an unknown one
        // would give an empty list and throw.
        var name = (await directory.GetParticipantDisplayNamesAsync(new WorkflowParticipant { Users = [item.To] })).Single();
        Console.WriteLine($"{name} approves");
        await Get<IWorkflowManage>().ExecutePointerItemAsync(item.Id, new ApprovalResult { UserId = item.To, Result = 1, Speech = "Agreed" });
    }
}

// Reloaded in a fresh scope to read the final Flag and Result that the approvals left.
instance = await Get<IInstanceRepository>().GetAsync(instance.Id);
Console.WriteLine($"Instance {instance.Id}: Flag {instance.Flag}, Result {instance.Result}");
await application.ShutdownAsync();
