/*
 * Drives IWorkflowManage from start to end on the test host. Definitions are saved through the
 * base helpers, instances are started, users decide their open items through DecideAsync, and
 * state is read back from the repositories. In the assertions, Flag 0 marks a running instance,
 * pointer or item, 1 a finished one and -1 a cancelled one. Result 1 is passed and -1 is rejected.
 */
using IxvoLio.Abp.Workflow.Etos;
using Volo.Abp;

namespace IxvoLio.Abp.Workflow.Tests;

public class WorkflowManageTests : WorkflowTestBase
{
    [Fact]
    public void The_host_resolves_IWorkflowManage_with_its_real_classes()
    {
        // Checks the concrete class, so a substitute registration would fail the test.
        Assert.IsType<WorkflowManage>(Get<IWorkflowManage>());
    }

    [Fact]
    public async Task LoadDefinition_by_id_and_by_code_and_version_links_steps_and_lines()
    {
        var saved = await SaveChainAsync("load", Step("A", SignType.JointlySign, U1));
        var manage = Get<IWorkflowManage>();
        // Both overloads must give the same linked graph. Version 1 exists because this is the
        // first save of "load" in this test's fresh database.
        foreach (var definition in new[] { await manage.LoadDefinitionAsync(saved.Id), await manage.LoadDefinitionAsync("load", 1) })
        {
            var step = definition.Steps.Single(s => s.Code == "A");
            Assert.Equal("Start", Assert.Single(step.Parents).SourceStep.Code);
            // Assert.Same requires the child line to point back at the very same step object, not
            // an equal copy.
            Assert.Same(step, Assert.Single(step.Children).SourceStep);
            Assert.Equal("End", step.Children[0].TargetStep.Code);
            Assert.Equal(U1, Assert.Single(step.Participant.Users));
        }

        // The A -> B -> A cycle checks that linking copes with loops and gives A both parents.
        var loop = await SaveDefinitionAsync("loop", [Step("Start"), Step("A"), Step("B"), Step("End")],
            Line("Start", "A"), Line("A", "B"), Line("B", "A"), Line("B", "End"));
        var linked = (await manage.LoadDefinitionAsync(loop.Id)).Steps.Single(s => s.Code == "A");
        // Sorted before comparing, so the order of Parents does not matter.
        Assert.Equal(["B", "Start"], linked.Parents.Select(l => l.SourceStep.Code).Order());
    }

    [Fact]
    public async Task StartInstance_stores_the_inputs_and_opens_a_pointer_for_each_step_reached()
    {
        // Start branches to N and J, and N leads on to C. N has no participant, so the asserts
        // expect it to be finished at once with Flag 1 and Result 1, and C to be opened after it.
        var definition = await SaveDefinitionAsync("start",
            [Step("Start"), Step("N"), Step("C", SignType.CounterSign, U1, U2), Step("J", SignType.JointlySign, U2, U3), Step("End")],
            Line("Start", "N"), Line("N", "C"), Line("Start", "J"), Line("C", "End"), Line("J", "End"));
        var manage = Get<IWorkflowManage>();
        var byId = await manage.StartInstanceAsync(definition.Id, U3, new Dictionary<string, object> { ["amount"] = 5 });
        // Started by code and version, with no inputs.
        var byCode = await manage.StartInstanceAsync("start", 1, U3);

        foreach (var instance in new[] { await LoadInstanceAsync(byId.Id), await LoadInstanceAsync(byCode.Id) })
        {
            var pointers = instance.ExecutionPointers.ToDictionary(p => definition.Steps.Single(s => s.Id == p.StepId).Code);
            Assert.Equal(["C", "J", "N"], pointers.Keys.Order());
            Assert.Equal((1, 1), (pointers["N"].Flag, pointers["N"].Result));
            // CounterSign opens one item per user, ordered U1 then U2 by SortIndex.
            Assert.Equal([U1, U2], pointers["C"].Items.OrderBy(i => i.SortIndex).Select(i => i.To));
            // JointlySign opens an item for its first user only, so U3 has none yet.
            Assert.Equal(U2, Assert.Single(pointers["J"].Items).To);
            Assert.Equal(0, instance.Flag);
        }
        // Compared as text, so the check does not depend on the type the stored value has after
        // reload.
        Assert.Equal("5", (await LoadInstanceAsync(byId.Id)).ExtraProperties["amount"].ToString());
        // One started event per instance.
        Assert.Equal(2, Events.OfType<WorkflowStartedEto>().Count());
    }

    [Fact]
    public async Task ExecutePointerItem_hands_JointlySign_on_and_waits_for_all_in_CounterSign()
    {
        var definition = await SaveChainAsync("approve", Step("J", SignType.JointlySign, U1, U2), Step("C", SignType.CounterSign, U1, U3));
        var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1);

        // U1 decides the first JointlySign item. Deciding that same item again must throw.
        var first = await DecideAsync(instance.Id, U1);
        await Assert.ThrowsAsync<BusinessException>(() => Get<IWorkflowManage>().ExecutePointerItemAsync(first.Id, new ApprovalResult { UserId = U1, Result = 1 }));
        var second = await Get<IExecutionPointerItemRepository>().GetAsync(p => p.InstanceId == instance.Id && p.To == U2);
        // This item is addressed to U2, so U1 may not decide it.
        await Assert.ThrowsAsync<BusinessException>(() => Get<IWorkflowManage>().ExecutePointerItemAsync(second.Id, new ApprovalResult { UserId = U1, Result = 1 }));
        await DecideAsync(instance.Id, U2);
        // After U2, J is done and C opens for U1 and U3. With only U1 decided, the instance keeps
        // running because CounterSign waits for U3.
        await DecideAsync(instance.Id, U1);
        Assert.Equal(0, (await LoadInstanceAsync(instance.Id)).Flag);
        await DecideAsync(instance.Id, U3);

        var finished = await LoadInstanceAsync(instance.Id);
        Assert.Equal((1, 1), (finished.Flag, finished.Result));
    }

    [Fact]
    public async Task A_chain_of_two_approved_JointlySign_steps_and_a_CounterSign_step_without_users_ends_passed()
    {
        // E is a CounterSign step with no users, so it gets no items and must not block the chain.
        var definition = await SaveChainAsync("chain", Step("A", SignType.JointlySign, U1), Step("E", SignType.CounterSign), Step("B", SignType.JointlySign, U2));
        var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1);
        await DecideAsync(instance.Id, U1);
        await DecideAsync(instance.Id, U2);

        var finished = await LoadInstanceAsync(instance.Id);
        Assert.Equal((1, 1), (finished.Flag, finished.Result));
    }

    /// <summary>
    /// U1 rejects and U2 approves, so 1 of 2 passes, which is 50%. 50 is below 100, so the result
    /// is rejected. 50 reaches 50, so the result is passed.
    /// </summary>
    [Theory]
    [InlineData(100, -1)]
    [InlineData(50, 1)]
    public async Task A_CounterSign_rejection_waits_for_the_others_then_PassPercentage_decides(double passPercentage, int result)
    {
        var step = Step("A", SignType.CounterSign, U1, U2);
        step.Participant.PassPercentage = passPercentage;
        var instance = await Get<IWorkflowManage>().StartInstanceAsync((await SaveChainAsync("counter", step)).Id, U1);

        await DecideAsync(instance.Id, U1, -1);
        var running = await LoadInstanceAsync(instance.Id);
        Assert.Equal(0, running.Flag);
        // U2's item is still open after U1's rejection.
        Assert.Contains(running.ExecutionPointers[0].Items, i => i.To == U2 && i.Flag == 0);
        await DecideAsync(instance.Id, U2);

        var finished = await LoadInstanceAsync(instance.Id);
        Assert.Equal((1, result), (finished.Flag, finished.Result));
    }

    [Fact]
    public async Task A_JointlySign_rejection_ends_the_instance_rejected_at_once()
    {
        var definition = await SaveChainAsync("jointly", Step("A", SignType.JointlySign, U1, U2));
        var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1);
        // The first rejection ends the instance, so U2 never receives an item.
        await DecideAsync(instance.Id, U1, -1);

        var finished = await LoadInstanceAsync(instance.Id);
        Assert.Equal((1, -1), (finished.Flag, finished.Result));
        Assert.Single(finished.ExecutionPointers[0].Items);
    }

    [Fact]
    public async Task CancelInstance_closes_the_open_pointers_and_items_and_refuses_an_ended_instance()
    {
        var definition = await SaveChainAsync("cancel", Step("C", SignType.CounterSign, U1, U2));
        var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1);
        await DecideAsync(instance.Id, U1);
        // Cleared so that only the events raised by the cancellation are checked.
        Events.Clear();

        await Get<IWorkflowManage>().CancelInstanceAsync(instance.Id);

        var cancelled = await LoadInstanceAsync(instance.Id);
        var pointer = Assert.Single(cancelled.ExecutionPointers);
        Assert.Equal((-1, -1), (cancelled.Flag, pointer.Flag));
        // U1's decided item keeps Flag 1. U2's open item becomes -1.
        Assert.Equal([1, -1], pointer.Items.OrderBy(i => i.SortIndex).Select(i => i.Flag));
        Assert.Equal([typeof(ActivityItemCompletedEto), typeof(ActivityCompletedEto), typeof(WorkflowCompletedEto)], Events.Select(e => e.GetType()));
        // A second cancel throws UserFriendlyException. Deciding an item that was cancelled throws
        // BusinessException.
        await Assert.ThrowsAsync<UserFriendlyException>(() => Get<IWorkflowManage>().CancelInstanceAsync(instance.Id));
        var cancelledItem = pointer.Items.Single(i => i.To == U2);
        await Assert.ThrowsAsync<BusinessException>(() => Get<IWorkflowManage>().ExecutePointerItemAsync(cancelledItem.Id, new ApprovalResult { UserId = U2, Result = 1 }));
    }

    [Fact]
    public async Task Each_change_of_state_reaches_the_hosts_event_handlers_in_order()
    {
        var definition = await SaveChainAsync("events", Step("J", SignType.JointlySign, U1));
        var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1);
        await DecideAsync(instance.Id, U1);

        // For a single-user step the events nest: start of workflow, activity and item, then
        // completion of item, activity and workflow.
        Assert.Equal([typeof(WorkflowStartedEto), typeof(ActivityStartedEto), typeof(ActivityItemStartedEto),
            typeof(ActivityItemCompletedEto), typeof(ActivityCompletedEto), typeof(WorkflowCompletedEto)], Events.Select(e => e.GetType()));
        Assert.Equal(instance.Id, Events.OfType<WorkflowCompletedEto>().Single().InstanceId);
    }
}
