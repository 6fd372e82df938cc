namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when a participant is given an item to decide.
/// </summary>
public class ActivityItemStartedEto
{
    public Guid ExecutionPointerItemId { get; set; }

    public Guid ExecutionPointerId { get; set; }

    public Guid InstanceId { get; set; }

    public Guid To { get; set; }
}
