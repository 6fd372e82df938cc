/*
 * Declares the workflow domain module and the modules it depends on, so ABP loads those first; it
 * adds no configuration of its own.
 */
using Volo.Abp.Domain;
using Volo.Abp.Modularity;
using IxvoLio.Abp.LowCode;
using IxvoLio.Abp.Workflow.Scripting.Liquid;

namespace IxvoLio.Abp.Workflow
{
	[DependsOn(
		typeof(WorkflowDomainSharedModule),
		typeof(WorkflowScriptingLiquidModule),
		typeof(AbpLowCodeCoreModule), 
		typeof(AbpDddDomainModule))]
	public class WorkflowDomainModule : AbpModule
	{
		
	}
}
