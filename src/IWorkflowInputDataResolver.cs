/*
 * Declares a contract that turns a workflow instance into a dictionary of business input data,
 * keyed by string, for the workflow to use.
 */
using System.Collections.Generic;

namespace IxvoLio.Abp.Workflow
{
    public interface IWorkflowInputDataResolver
    {
        /// <summary>
        /// 解析输入数据，返回包含业务信息的字典
        /// </summary>
        /// <param name="instance">流程实例</param>
        /// <returns>输入数据字典</returns>
        Dictionary<string, object> Resolver(Instance instance);
    }
}
