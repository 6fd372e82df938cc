/*
 * Records one handler's action on an execution pointer: the target it passes to, its status,
 * result, remarks, sort order and attached files, keyed to both the pointer and its instance.
 */
using Volo.Abp.Domain.Entities.Auditing;

namespace IxvoLio.Abp.Workflow
{
	public class ExecutionPointerItem : FullAuditedEntity<Guid>
	{
		public List<string> Files { get; set; } = [];

		public ExecutionPointerItem()
		{
			// Every new item gets its own Guid here, so callers need not set Id.
			Id = Guid.NewGuid();
		}
		
		public Guid ExecutionPointerId { get; set; }
		public ExecutionPointer ExecutionPointer { get; set; }

		public Guid InstanceId { get; set; }
		public Instance Instance { get; set; }

		/// <summary>
		/// 后续的处理对象，可以知道这条处理记录是将任务推送给谁
		/// </summary>
		public Guid To { get; set; }
		
		/// <summary>
		/// 标识状态，因为处理不会立马处理，和ExecutionPointer里的Flag一样。
		/// </summary>
		public int Flag { get; set; }

		/// <summary>
		/// 审批结果
		/// </summary>
		public int Result { get; set; }

		public string Speech { get; set; }
		public int SortIndex { get; set; }
		
		public DateTime StartOn { get; set; }
		public DateTime? FinishOn { get; set; }
	}
}
