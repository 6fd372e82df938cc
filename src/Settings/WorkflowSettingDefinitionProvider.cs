/*
 * Registers no workflow settings, because Define adds nothing to the context.
 */
using Volo.Abp.Settings;

namespace IxvoLio.Abp.Workflow.Settings;

public class WorkflowSettingDefinitionProvider : SettingDefinitionProvider
{
    public override void Define(ISettingDefinitionContext context)
    {

    }
}
