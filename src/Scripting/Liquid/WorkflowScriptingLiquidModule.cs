using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Workflow.Scripting.Liquid;

/// <summary>
/// Liquid scripting for workflows; nothing in the module renders Liquid yet, so it registers nothing.
/// </summary>
public class WorkflowScriptingLiquidModule : AbpModule
{
}
