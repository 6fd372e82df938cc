namespace IxvoLio.Abp.Workflow.Etos;

/// <summary>
/// Published when an instance starts.
/// </summary>
public class WorkflowStartedEto
{
    public Guid InstanceId { get; set; }

    public string Title { get; set; }

    public Guid From { get; set; }
}
