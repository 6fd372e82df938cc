using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace IxvoLio.Abp.Workflow
{
    /// <summary>
    /// Domain contract for running processes: loading definitions, starting, finishing and
    /// cancelling instances, and recording steps and approval decisions.
    /// </summary>
    public interface IWorkflowManage
    {
        /// <summary>
        /// Loads a definition by its id, for callers that do not hold a code and version.
        /// </summary>
        Task<Definition> LoadDefinitionAsync(Guid definitionId);

        /// <summary>
        /// Loads a definition by its code and version, so one code can hold several versions.
        /// </summary>
        Task<Definition> LoadDefinitionAsync(string definitionCode, int version);

        /// <summary>
        /// 启动流程实例最小化参数
        /// </summary>
        /// <param name="definitionId"></param>
        /// <param name="from"></param>
        /// <param name="inputs"></param>
        /// <returns></returns>
        Task<Instance> StartInstanceAsync(Guid definitionId, Guid from, Dictionary<string, object> inputs = null);
        /// <summary>
        /// 启动流程实例最小化参数
        /// </summary>
        /// <param name="definitionCode"></param>
        /// <param name="version"></param>
        /// <param name="inputs"></param>
        /// <returns></returns>
        Task<Instance> StartInstanceAsync(string definitionCode, int version, Guid from, Dictionary<string, object> inputs = null);
        /// <summary>
        /// 流程实例运行结束
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        Task<Instance> InstanceFinishAsync(Guid instanceId, int result);
        /// <summary>
        /// 执行步骤开始
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        Task<bool> StepStartAsync(Guid instanceId, Step step);
        /// <summary>
        /// 执行步骤结束
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        Task<bool> StepFinishAsync(Guid instanceId, Step step);

        /// <summary>
        /// Records an approval decision on one execution pointer item, addressed by the item's id
        /// and not by an instance id.
        /// </summary>
        Task<bool> ExecutePointerItemAsync(Guid executionPointerItemId, ApprovalResult result);

        /// <summary>
        /// 撤销流程
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        Task<Instance> CancelInstanceAsync(Guid instanceId);
    }
}
