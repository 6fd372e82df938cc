/*
 * Records one step's execution within an instance, tied back through InstanceId and StepId, with
 * per-handler records in Items when a step has several handlers.
 */
using Volo.Abp.Domain.Entities.Auditing;

namespace IxvoLio.Abp.Workflow
{
	public class ExecutionPointer : FullAuditedEntity<Guid>
	{
		public Instance Instance { get; set; }
		public Guid InstanceId { get; set; }

		/// <summary>
		/// 对应的步骤ID
		/// </summary>
		public Guid StepId { get; set; }

		/// <summary>
		/// 标志，因为执行不会立马处理，过类需要先记录，如果执行则标记为执行中，如果处理结束标记为已结束
		/// </summary>
		public int Flag { get; set; }
		
		/// <summary>
		/// 审批结果
		/// </summary>
		public int Result { get; set; }

		public DateTime StartOn { get; set; }
		/// <summary>
		/// Nullable, unlike StartOn, so a pointer can be stored before it has a finish time.
		/// </summary>
		public DateTime? FinishOn { get; set; }

		/// <summary>
		/// 多人处理情况下的数据
		/// </summary>
		public List<ExecutionPointerItem> Items { get; set; } = [];
	}
}
