namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when a pointer opens for a step that an instance reaches.
/// </summary>
public class ActivityStartedEto
{
    public Guid ExecutionPointerId { get; set; }

    public Guid StepId { get; set; }

    public Guid InstanceId { get; set; }

    public StepType StepType { get; set; }
}
