using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Workflow;

/// <summary>
/// Holds the types that the workflow domain shares with its callers: enums, participants and results.
/// </summary>
public class WorkflowDomainSharedModule : AbpModule
{
}
