/*
 * Default input resolver that hands back an instance's extra properties; TryRegister lets an
 * existing registration of the interface take precedence.
 */
using Volo.Abp.DependencyInjection;

namespace IxvoLio.Abp.Workflow
{
	[Dependency(TryRegister = true)]
	public class WorkflowInputDataResolver : IWorkflowInputDataResolver, ISingletonDependency
	{
		public Dictionary<string, object> Resolver(Instance instance)
		{
			return instance.ExtraProperties;
		}
	}
}
