/*
 * Describes a directed connection between two steps of a definition: source and target as strings
 * and as step navigations, an order index and a condition in plain and JSON form.
 */
using Volo.Abp.Domain.Entities.Auditing;

namespace IxvoLio.Abp.Workflow
{
	public class Line : FullAuditedEntity<Guid>
	{
		public Guid DefinitionId { get; set; }
		public Definition Definition { get; set; }
		public string Label { get; set; }
		
		public string Code { get; set; }
		
		/// <summary>
		/// 连接的源头
		/// </summary>
		public string Source { get; set; }
		
		/// <summary>
		/// 连接的目标
		/// </summary>
		public string Target { get; set; }
		
		public int SortIndex { get; set; }
		
		/// <summary>
		/// 满足条件的结果
		/// </summary>
		public string Condition { get; set; }
		
		public string ConditionJson { get; set; }
		
		//相关联的步骤，以便于方便设置待办人员
		public Step SourceStep { get; set; }
		public Step TargetStep { get; set; }
	}
}
