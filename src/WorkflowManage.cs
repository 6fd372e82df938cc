/*
 * Runs workflow instances over a step graph. It loads a definition and links its lines to steps,
 * then creates an instance and walks on from the Start step. Each step that is reached gets an
 * execution pointer, and a step with participants also gets one or more approval items.
 * ExecutePointerItemAsync records each approver's decision and may open the next item or close the
 * pointer. Closing a pointer calls StepFinishAsync, which scores the step in
 * CheckOrFinishStepAsync and then either runs its outgoing lines again through StepStartAsync or
 * finishes the instance. Every state change is saved through the repositories and published on the
 * distributed event bus, and Flag 0 marks an open record throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Json;
using Volo.Abp.Timing;
using IxvoLio.Abp.LowCode;
using IxvoLio.Abp.Workflow.Etos;

namespace IxvoLio.Abp.Workflow;
public class WorkflowManage : IWorkflowManage, ITransientDependency
{
    private readonly IClock _clock;
    private readonly IDynamicEval _dynamicEval;
    private readonly IJsonSerializer _jsonSerializer;
    private readonly IWorkflowInputDataResolver _dataResolver;
    private readonly IParticipantProvider _participantProvider;
    private readonly IDistributedEventBus _eventBus;
    private readonly IDefinitionRepository _definitionRepository;
    private readonly IInstanceRepository _instanceRepository;
    private readonly IExecutionPointerRepository _executionPointerRepository;
    private readonly IExecutionPointerItemRepository _executionPointerItemRepository;

    public WorkflowManage(IClock clock, IDynamicEval dynamicEval, IJsonSerializer jsonSerializer, IWorkflowInputDataResolver dataResolver, IParticipantProvider participantProvider, IDistributedEventBus eventBus, IDefinitionRepository definitionRepository, IInstanceRepository instanceRepository, IExecutionPointerRepository executionPointerRepository, IExecutionPointerItemRepository executionPointerItemRepository)
    {
        _clock = clock;
        _dynamicEval = dynamicEval;
        _jsonSerializer = jsonSerializer;
        _dataResolver = dataResolver;
        _participantProvider = participantProvider;
        _eventBus = eventBus;
        _definitionRepository = definitionRepository;
        _instanceRepository = instanceRepository;
        _executionPointerRepository = executionPointerRepository;
        _executionPointerItemRepository = executionPointerItemRepository;
    }

    public async Task<Definition> LoadDefinitionAsync(Guid definitionId)
    {
        // Details are included so that Steps and Lines are present for FillDefinition; GetAsync
        // throws if no definition has this id.
        var definition = await _definitionRepository.GetAsync(definitionId, includeDetails: true).ConfigureAwait(false);
        FillDefinition(definition);
        return definition;
    }

    public async Task<Definition> LoadDefinitionAsync(string definitionCode, int version)
    {
        // Both code and version must match, and when nothing matches GetAsync throws rather than
        // returning null.
        var definition = await _definitionRepository.GetAsync(p => p.Code.Equals(definitionCode) && p.Version.Equals(version), includeDetails: true).ConfigureAwait(false);
        FillDefinition(definition);
        return definition;
    }

    public async Task<Instance> StartInstanceAsync(Guid definitionId, Guid from, Dictionary<string, object> inputs = null)
    {
        var definition = await LoadDefinitionAsync(definitionId).ConfigureAwait(false);
        // The returned instance has already been advanced through every step that could finish
        // without an approver.
        return await WorkflowStartAsync(definition, from, inputs).ConfigureAwait(false);
    }

    public async Task<Instance> StartInstanceAsync(string definitionCode, int version, Guid from, Dictionary<string, object> inputs = null)
    {
        var definition = await LoadDefinitionAsync(definitionCode, version).ConfigureAwait(false);
        return await WorkflowStartAsync(definition, from, inputs).ConfigureAwait(false);
    }

    public async Task<Instance> InstanceFinishAsync(Guid instanceId, int result = 1)
    {
        var instance = await _instanceRepository.GetAsync(instanceId).ConfigureAwait(false);
        instance.FinishOn = _clock.Now;
        // Flag 1 marks the instance finished whatever the outcome; Result carries the outcome, 1
        // by default and -1 when StepFinishAsync reports a rejection.
        instance.Flag = 1;
        instance.Result = result;
        await _instanceRepository.UpdateAsync(instance).ConfigureAwait(false);
        // The event is published after the update and carries the final Flag and Result.
        await _eventBus.PublishAsync(new WorkflowCompletedEto
        {
            InstanceId = instance.Id,
            Flag = instance.Flag,
            Result = instance.Result
        }).ConfigureAwait(false);

        return instance;
    }

    /// <summary>
    /// Fans out from a step: each outgoing line, taken in SortIndex order, may open a pointer on
    /// its target, and targets that need no approver are finished at once by recursing through
    /// StepFinishAsync. It returns true in every case.
    /// </summary>
    public async Task<bool> StepStartAsync(Guid instanceId, Step step)
    {
        var instance = await _instanceRepository.GetAsync(instanceId).ConfigureAwait(false);
        // A step with no outgoing lines ends the instance with the default pass result.
        if (step.Children.Count == 0)
        {
            await InstanceFinishAsync(instanceId).ConfigureAwait(false);
            return true;
        }
        // SortIndex decides which targets are created and published first.
        var children = step.Children.OrderBy(p => p.SortIndex);
        foreach (var line in children)
        {
            if (line.TargetStep != null)
            {
                var targetStep = line.TargetStep;
                // Reaching an End step finishes the instance, but the loop goes on, so the other
                // lines from the same step are still processed.
                if (targetStep.Shape == StepType.End)
                {
                    await InstanceFinishAsync(instanceId).ConfigureAwait(false);
                    continue;
                }
                // 判断该步骤的父步骤是否都完成
                int noComplete = 0;
                // A join waits here. If any parent step still has an open pointer (Flag 0), the
                // target is skipped for now, and it is reached again when that parent finishes and
                // StepStartAsync runs for it. A parent with no pointer yet does not count as open.
                foreach (var sourceStep in targetStep.Parents.Select(parent => parent.SourceStep))
                {
                    if (await _executionPointerRepository.AnyAsync(p => p.InstanceId.Equals(instanceId) && p.StepId.Equals(sourceStep.Id) && p.Flag == 0).ConfigureAwait(false))
                    {
                        noComplete++;
                    }
                }

                if (noComplete != 0)
                {
                    continue;
                }
                // 判断连线上的条件，如果满足条件则执行
                var condition = line.Condition;
                // An empty condition, or one that deserializes to null, lets the line through.
                // Otherwise the QueryGroup list is evaluated against data resolved from the
                // instance, and a false result skips the target.
                if (!condition.IsNullOrWhiteSpace())
                {
                    var queryGroups = _jsonSerializer.Deserialize<List<QueryGroup>>(condition);
                    if (queryGroups is not null)
                    {
                        var inputData = _dataResolver.Resolver(instance);
                        if (!_dynamicEval.FilterEval(queryGroups, inputData))
                        {
                            continue;
                        }
                    }
                }

                // One pointer is created per reached target step, and CheckOrFinishStepAsync later
                // finds it by instance id and step id.
                var pointer = new ExecutionPointer
                {
                    InstanceId = instanceId,
                    StepId = targetStep.Id,
                    StartOn = _clock.Now
                };
                var stepFinish = false;
                // No participant means no approval: the pointer gets no items and is finished
                // straight after insertion.
                if (targetStep.Participant == null)
                {
                    stepFinish = true;
                }
                else
                {
                    var participant = targetStep.Participant;
                    var users = await _participantProvider.GetParticipantUsersAsync(participant, instance).ConfigureAwait(false);
                    if (users.Count > 0)
                    {
                        // CounterSign gives every resolved user an item at once, with SortIndex 0,
                        // 1, 2 and so on in list order.
                        if (participant.SignType == SignType.CounterSign)
                        {
                            int i = 0;
                            foreach (var user in users)
                            {
                                var item = new ExecutionPointerItem
                                {
                                    InstanceId = pointer.InstanceId,
                                    ExecutionPointerId = pointer.Id,
                                    To = user,
                                    StartOn = _clock.Now,
                                    SortIndex = i
                                };
                                pointer.Items.Add(item);
                                i++;
                            }
                        }
                        else if (participant.SignType == SignType.JointlySign)
                        {
                            // JointlySign opens an item only for users[0]; ExecutePointerItemAsync
                            // opens the next user's item after each approval, so the users are
                            // asked one by one.
                            var item = new ExecutionPointerItem
                            {
                                InstanceId = pointer.InstanceId,
                                ExecutionPointerId = pointer.Id,
                                To = users[0],
                                StartOn = _clock.Now,
                                SortIndex = 0
                            };
                            pointer.Items.Add(item);
                        }

                    }
                    else
                    {
                        // If the provider returns no users, the step is finished at once, as with
                        // no participant. A SignType other than these two adds no items and leaves
                        // the step open.
                        stepFinish = true;
                    }
                }
                // The pointer is saved before any event is published, and the events carry its id.
                await _executionPointerRepository.InsertAsync(pointer).ConfigureAwait(false);
                await _eventBus.PublishAsync(new ActivityStartedEto
                {
                    ExecutionPointerId = pointer.Id,
                    StepId = pointer.StepId,
                    InstanceId = instanceId,
                    StepType = targetStep.Shape
                }).ConfigureAwait(false);
                // One ActivityItemStartedEto is published per created item, in creation order.
                if (pointer.Items.Count > 0)
                {
                    foreach (var item in pointer.Items)
                    {
                        await _eventBus.PublishAsync(new ActivityItemStartedEto
                        {
                            To = item.To,
                            ExecutionPointerItemId = item.Id,
                            ExecutionPointerId = pointer.Id,
                            InstanceId = pointer.InstanceId
                        }).ConfigureAwait(false);
                    }
                }
                if (stepFinish)
                {
                    // Finishing here recurses: StepFinishAsync scores the empty pointer as passed
                    // and calls StepStartAsync for targetStep, so a whole chain of approver-free
                    // steps is walked in this one call.
                    await StepFinishAsync(instanceId, targetStep).ConfigureAwait(false);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Routes the verdict from CheckOrFinishStepAsync. A 1 continues along the step's outgoing
    /// lines, a -1 finishes the instance with Result -1, and a 0 leaves everything waiting. It
    /// returns true in every case.
    /// </summary>
    public async Task<bool> StepFinishAsync(Guid instanceId, Step step)
    {
        var result = await CheckOrFinishStepAsync(instanceId, step).ConfigureAwait(false);
        if (result == 1)
        {
            await StepStartAsync(instanceId, step).ConfigureAwait(false);
        }
        else if (result == -1)
        {
            await InstanceFinishAsync(instanceId, -1).ConfigureAwait(false);
        }
        return true;
    }

    /// <summary>
    /// Records one approver's decision. Only the assigned user may act, and only on an open item.
    /// </summary>
    public async Task<bool> ExecutePointerItemAsync(Guid executionPointerItemId, ApprovalResult result)
    {
        var item = await _executionPointerItemRepository.GetAsync(executionPointerItemId).ConfigureAwait(false);

        if (!result.UserId.Equals(item.To))
        {
            throw new BusinessException("审批人不匹配");
        }

        if (item.Flag != 0)
        {
            throw new BusinessException("重复审批");
        }

        // item.ExecutionPointer must be loaded together with the item, because its Id, InstanceId
        // and StepId drive everything below.
        var pointer = item.ExecutionPointer;
        if (pointer == null)
        {
            throw new BusinessException("未找到流程节点");
        }
        var pointerFinish = false;
        // 修改审批状态
        item.Flag = 1;
        // 处理审批结果
        item.Result = result.Result;
        // Flag 1 marks the item as decided, and Result, Speech and Files are copied straight from
        // the caller.
        item.Speech = result.Speech;
        item.Files = result.Files;
        item.FinishOn = _clock.Now;
        await _executionPointerItemRepository.UpdateAsync(item).ConfigureAwait(false);
        await _eventBus.PublishAsync(new ActivityItemCompletedEto
        {
            ExecutionPointerItemId = item.Id,
            ExecutionPointerId = pointer.Id,
            InstanceId = pointer.InstanceId,
            Flag = item.Flag,
            Result = item.Result,
            Speech = item.Speech
        }).ConfigureAwait(false);

        // 后续步骤
        var instance = await _instanceRepository.GetAsync(item.ExecutionPointer.InstanceId).ConfigureAwait(false);
        // The definition is loaded and linked again so that the step has its Participant and lines
        // for the calls below.
        var definition = await FillDefinitionAsync(instance.DefinitionId).ConfigureAwait(false);
        // The step is found among the definition's steps by the pointer's StepId.
        var step = definition.Steps.Find(p => p.Id.Equals(item.ExecutionPointer.StepId));

        // A JointlySign rejection finishes the pointer at once; a CounterSign step waits for all
        // its items, whatever their results.
        if (result.Result == 1 || step.Participant.SignType == SignType.CounterSign)
        {
            if (step.Participant.SignType == SignType.JointlySign)
            {
                // The user list is resolved again at this point, so its order must match the order
                // used when the first item was opened; the decider's position picks who comes
                // next. Example: with users A, B, C, an approval by B gives index 1, so an item
                // for C with SortIndex 2 is inserted. An approval by C then gives index 2, the
                // last one, and the pointer finishes.
                var users = await _participantProvider.GetParticipantUsersAsync(step.Participant, instance).ConfigureAwait(false);
                var index = users.IndexOf(result.UserId);
                if (index == users.Count - 1)
                {
                    pointerFinish = true;
                }
                else
                {
                    var model = new ExecutionPointerItem
                    {
                        InstanceId = pointer.InstanceId,
                        ExecutionPointerId = pointer.Id,
                        To = users[index + 1],
                        StartOn = _clock.Now,
                        SortIndex = index + 1
                    };
                    // The new item is inserted directly through its repository rather than added
                    // to pointer.Items.
                    await _executionPointerItemRepository.InsertAsync(model).ConfigureAwait(false);
                    await _eventBus.PublishAsync(new ActivityItemStartedEto
                    {
                        ExecutionPointerItemId = model.Id,
                        ExecutionPointerId = pointer.Id,
                        InstanceId = pointer.InstanceId,
                        To = model.To
                    }).ConfigureAwait(false);
                }
            }

            if (step.Participant.SignType == SignType.CounterSign)
            {
                var items = await _executionPointerItemRepository.GetListAsync(p => p.ExecutionPointerId.Equals(item.ExecutionPointerId)).ConfigureAwait(false);
                // For CounterSign the pointer closes only after every item has a non-zero Flag, so
                // the last decision triggers the finish.
                if (items.All(p => p.Flag != 0))
                {
                    pointerFinish = true;
                }
            }
        }
        else
        {
            // This branch is reached when the result is not 1 and the step is not CounterSign; the
            // remaining JointlySign users never get items.
            pointerFinish = true;
        }

        if (pointerFinish)
        {
            // StepFinishAsync rescores the pointer, and that score decides whether the flow
            // continues or the instance ends.
            await StepFinishAsync(instance.Id, step).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Cancels a running instance. Every open pointer and every open item on it gets Flag -1, and
    /// the instance gets Flag -1 too. Events are published only after the instance update: item
    /// events first, then pointer events, then one WorkflowCompletedEto.
    /// </summary>
    public async Task<Instance> CancelInstanceAsync(Guid instanceId)
    {
        var entity = await _instanceRepository.GetAsync(instanceId).ConfigureAwait(false);
        // Only an instance with Flag 0 can be cancelled; a finished (1) or cancelled (-1) instance
        // throws.
        if (entity.Flag != 0)
        {
            throw new UserFriendlyException("instance is not starting");
        }
        var activityCompletedEtoList = new List<ActivityCompletedEto>();
        var activityItemCompletedEtoList = new List<ActivityItemCompletedEto>();
        foreach (var pointer in entity.ExecutionPointers)
        {
            // Pointers that are already closed keep their Flag and produce no event.
            if (pointer.Flag == 0)
            {
                foreach (var item in pointer.Items)
                {
                    if (item.Flag == 0)
                    {
                        item.Flag = -1;
                        item.FinishOn = _clock.Now;
                        activityItemCompletedEtoList.Add(new ActivityItemCompletedEto
                        {
                            ExecutionPointerItemId = item.Id,
                            ExecutionPointerId = pointer.Id,
                            InstanceId = pointer.InstanceId,
                            Flag = -1,
                        });
                    }
                }
                pointer.Flag = -1;
                pointer.FinishOn = _clock.Now;
                activityCompletedEtoList.Add(new ActivityCompletedEto
                {
                    ExecutionPointerId = pointer.Id,
                    InstanceId = pointer.InstanceId,
                    StepId = pointer.StepId,
                    Flag = -1,
                });
            }
        }
        entity.Flag = -1;
        entity.FinishOn = _clock.Now;
        // Pointers and items are changed through the loaded entity.ExecutionPointers, and only the
        // instance itself is passed to UpdateAsync.
        entity = await _instanceRepository.UpdateAsync(entity).ConfigureAwait(false);
        if (activityItemCompletedEtoList.Any())
        {
            foreach (var item in activityItemCompletedEtoList)
            {
                await _eventBus.PublishAsync(item).ConfigureAwait(false);
            }
        }
        if (activityCompletedEtoList.Any())
        {
            foreach (var item in activityCompletedEtoList)
            {
                await _eventBus.PublishAsync(item).ConfigureAwait(false);
            }
        }
        // Unlike in InstanceFinishAsync, Result is left unset on this event.
        await _eventBus.PublishAsync(new WorkflowCompletedEto()
        {
            InstanceId = instanceId,
            Flag = -1,
        }).ConfigureAwait(false);
        return entity;
    }

    private async Task<Instance> WorkflowStartAsync(Definition definition, Guid from, Dictionary<string, object> inputs = null)
    {
        // Check.NotNull throws ArgumentNullException for a null definition.
        Check.NotNull(definition, nameof(definition));
        var instance = new Instance
        {
            From = from,
            DefinitionCode = definition.Code,
            DefinitionVersion = definition.Version,
            DefinitionId = definition.Id,
            Title = definition.Name,
            StartOn = _clock.Now
        };
        if (inputs != null)
        {
            foreach (var input in inputs)
            {
                // Each input overwrites any ExtraProperties entry that has the same key.
                instance.ExtraProperties[input.Key] = input.Value;
            }
        }
        await _instanceRepository.InsertAsync(instance).ConfigureAwait(false);
        await _eventBus.PublishAsync(new WorkflowStartedEto
        {
            InstanceId = instance.Id,
            Title = instance.Title,
            From = instance.From
        }).ConfigureAwait(false);
        // The Start step has no pointer of its own; StepStartAsync processes its outgoing lines
        // directly.
        var step = definition.Steps.Find(p => p.Shape == StepType.Start);
        await StepStartAsync(instance.Id, step).ConfigureAwait(false);
        return instance;
    }


    /// <summary>
    /// 判断步骤是否完成
    /// <para>0：未完成</para>
    /// <para>1：通过</para>
    /// <para>-1：不通过</para>
    /// </summary>
    private async Task<int> CheckOrFinishStepAsync(Guid instanceId, Step step)
    {
        // A step without incoming lines, such as Start, counts as passed.
        if (step.Parents.Count == 0)
        {
            return 1;
        }
        int pass = 0, wait = 0, total = 0;
        // Parent pointers are tallied by Result. total counts parents that have a pointer, wait
        // counts those still pending (0) and pass counts those passed (1); any other value adds
        // only to total.
        foreach (var sourceStep in step.Parents.Select(parent => parent.SourceStep))
        {
            var pointer = await _executionPointerRepository.FindAsync(p => p.InstanceId.Equals(instanceId) && p.StepId.Equals(sourceStep.Id)).ConfigureAwait(false);
            if (pointer != null)
            {
                total++;
                switch (pointer.Result)
                {
                    case 0:
                        wait++;
                        break;
                    case 1:
                        pass++;
                        break;
                    default:
                        break;
                }
            }
        }

        var stepPointer = await _executionPointerRepository.FindAsync(p => p.StepId.Equals(step.Id) && p.InstanceId.Equals(instanceId)).ConfigureAwait(false);
        if (stepPointer != null)
        {
            // The pointer is done once none of its items is open; an empty item list counts as
            // done and passed.
            stepPointer.Flag = stepPointer.Items.Any(p => p.Flag == 0) ? 0 : 1;
            // Result is reset to 0 and recomputed only when the pointer is done.
            stepPointer.Result = 0;
            if (stepPointer.Flag == 1)
            {
                stepPointer.FinishOn = _clock.Now;
                if (step.Participant == null || stepPointer.Items.Count == 0)
                {
                    stepPointer.Result = 1;
                }
                else
                {
                    switch (step.Participant.SignType)
                    {
                        case SignType.CounterSign:
                            // This is the percentage of items with Result 1. Example: 2 of 3 items
                            // gives 66.67, which passes with a PassPercentage of 60 and fails with
                            // 70.
                            var per = (100d * stepPointer.Items.Count(p => p.Result == 1)) / stepPointer.Items.Count;
                            stepPointer.Result = per >= step.Participant.PassPercentage ? 1 : -1;
                            break;
                        case SignType.JointlySign:
                            // Any single rejected item rejects the whole step.
                            stepPointer.Result = stepPointer.Items.Any(p => p.Result == -1) ? -1 : 1;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            // A step with no pointer of its own, such as the Start step, counts as passed without
            // further checks.
            return 1;
        }

        // A pending parent returns 0 before anything is saved, so the Flag and Result computed
        // above are not written.
        if (wait != 0)
        {
            return 0;
        }
        // The pointer is saved even while it is still open (Flag 0), but only a closing update
        // publishes ActivityCompletedEto.
        await _executionPointerRepository.UpdateAsync(stepPointer).ConfigureAwait(false);
        if (stepPointer.Flag != 0)
        {
            await _eventBus.PublishAsync(new ActivityCompletedEto
            {
                ExecutionPointerId = stepPointer.Id,
                InstanceId = stepPointer.InstanceId,
                Flag = stepPointer.Flag,
                Result = stepPointer.Result,
                StepId = stepPointer.StepId,
                StepType = step.Shape
            }).ConfigureAwait(false);
        }
        // The step's own rejection takes precedence over the parents' tally.
        if (stepPointer.Result == -1)
        {
            return -1;
        }
        // If no parent pointers were found, there is nothing to weigh and the step passes.
        if (total == 0)
        {
            return 1;
        }
        // With parents present, a step passes when the share of passed parents reaches
        // PrePassPercentage, e.g. 1 of 2 gives 50.
        if ((100d * pass / total) >= step.PrePassPercentage)
        {
            return 1;
        }

        return -1;
    }

    /// <summary>
    /// Works like LoadDefinitionAsync by id; ExecutePointerItemAsync uses it to relink the steps
    /// before scoring.
    /// </summary>
    private async Task<Definition> FillDefinitionAsync(Guid definitionId)
    {
        var definition = await _definitionRepository.GetAsync(definitionId, includeDetails: true).ConfigureAwait(false);
        FillDefinition(definition);
        return definition;
    }

    private void FillDefinition(Definition definition)
    {
        // Linking starts from the Start step, so steps and lines that cannot be reached from it
        // are not linked.
        var start = definition.Steps.Find(p => p.Shape == StepType.Start);
        FillDefinition(definition.Steps, definition.Lines, start);
    }

    /// <summary>
    /// Links lines to their source and target steps by code, recursively from the given step.
    /// Children are set after recursion, and Parents hold the incoming lines, not steps. A step whose
    /// outgoing lines are already linked, as at the end of a line back to an earlier step, is not
    /// walked again.
    /// </summary>
    private void FillDefinition(List<Step> steps, List<Line> lines, Step parent)
    {
        // 建立孩子
        var children = lines.Where(p => p.Source.Equals(parent.Code)).ToList();
        foreach (var line in children)
        {
            line.SourceStep = parent;
            // A line whose Target code matches no step keeps a null TargetStep, and StepStartAsync
            // skips such lines.
            line.TargetStep = steps.FirstOrDefault(p => p.Code.Equals(line.Target));
            if (line.TargetStep != null && !lines.Any(p => p.Source.Equals(line.Target) && p.SourceStep != null))
            {
                FillDefinition(steps, lines, line.TargetStep);
            }
        }
        // Example: with lines S→A and A→B, walking S links S→A and recurses into A. A then links
        // A→B and walks B, so B gets an empty Children list before S's Children list is assigned.
        parent.Children = children;
        // 建立父母
        var parents = lines.Where(p => p.Target.Equals(parent.Code)).ToList();
        parent.Parents = parents;
    }
}
