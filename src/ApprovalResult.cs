namespace IxvoLio.Abp.Workflow;

/// <summary>
/// One participant's decision on an execution pointer item: Result 1 approves, -1 rejects.
/// </summary>
public class ApprovalResult
{
    public Guid UserId { get; set; }

    public int Result { get; set; }

    public string Speech { get; set; }

    public List<string> Files { get; set; } = [];
}
