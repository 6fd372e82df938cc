/*
 * Holds a workflow definition as an aggregate root, with its steps and the lines that connect
 * them, plus a code, a version number and publish and latest flags.
 */
using Volo.Abp.Domain.Entities.Auditing;
using IxvoLio.Abp.Workflow;

namespace IxvoLio.Abp.Workflow
{
	public class Definition : FullAuditedAggregateRoot<Guid>
	{
		public string Code { get; set; }

		public string Name { get; set; }

		public int Version { get; set; }

		/// <summary>
		/// Starts as an empty list, so steps can be added without a null check.
		/// </summary>
		public List<Step> Steps { get; set; } = [];
		
		public List<Line> Lines { get; set; } = [];
		
		public int Category { get; set; }
		
		public string ProviderName { get; set; }

		public string ProviderKey { get; set; }

		public bool IsPublished { get; set; }
		public bool IsLatest { get; set; }
	}
}
