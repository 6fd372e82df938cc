namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when an instance ends: Flag 1 finished, -1 cancelled; Result 1 passed, -1 rejected.
/// </summary>
public class WorkflowCompletedEto
{
    public Guid InstanceId { get; set; }

    public int Flag { get; set; }

    public int Result { get; set; }
}
