namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when a participant decides an item, or it is cancelled (Flag -1).
/// </summary>
public class ActivityItemCompletedEto
{
    public Guid ExecutionPointerItemId { get; set; }

    public Guid ExecutionPointerId { get; set; }

    public Guid InstanceId { get; set; }

    public int Flag { get; set; }

    public int Result { get; set; }

    public string Speech { get; set; }
}
