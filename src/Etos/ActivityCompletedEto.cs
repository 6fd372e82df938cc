namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when a step's pointer closes: Flag 1 finished, -1 cancelled; Result 1 passed, -1 rejected.
/// </summary>
public class ActivityCompletedEto
{
    public Guid ExecutionPointerId { get; set; }

    public Guid InstanceId { get; set; }

    public Guid StepId { get; set; }

    public int Flag { get; set; }

    public int Result { get; set; }

    public StepType StepType { get; set; }
}
