namespace IxvoLio.Abp.Workflow;

/// <summary>
/// Who handles a step, and how they decide; the host's IParticipantProvider resolves it to users.
/// </summary>
public class WorkflowParticipant
{
    public SignType SignType { get; set; }

    /// <summary>
    /// Share of approvals, as a percentage, that passes a CounterSign step; the default 100 requires
    /// everyone.
    /// </summary>
    public double PassPercentage { get; set; } = 100;

    /// <summary>
    /// User ids of the participants.
    /// </summary>
    public List<Guid> Users { get; set; } = [];
}
