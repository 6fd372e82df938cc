/*
 * Holds the settings group name shared by workflow configuration across modules.
 */
using Volo.Abp.Settings;

namespace IxvoLio.Abp.Workflow.Settings;

/// <summary>
/// 工作流公共配置组（跨模块共享的配置项归属在此）
/// </summary>
public static class WorkflowSettings
{
    public const string GroupName = "Workflow";
}
