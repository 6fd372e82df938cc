namespace IxvoLio.Abp.Workflow;

/// <summary>
/// Shape of a step: a process starts from its Start step and ends on reaching an End step.
/// </summary>
public enum StepType
{
    Start,
    Task,
    End
}
