namespace IxvoLio.Abp.Workflow;

/// <summary>
/// How the participants of a step decide.
/// </summary>
public enum SignType
{
    /// <summary>
    /// Everyone at once; the share of approvals against PassPercentage decides the step.
    /// </summary>
    CounterSign,

    /// <summary>
    /// One after another, in the order the participants resolve to.
    /// </summary>
    JointlySign
}
