/*
 * Tracks one run of a workflow, pinned to a definition, with a title, status, result, start and
 * finish times and the execution pointers for its steps.
 */
using Volo.Abp.Domain.Entities.Auditing;
using IxvoLio.Abp.LowCode;

namespace IxvoLio.Abp.Workflow
{
	public class Instance : FullAuditedAggregateRoot<Guid>
	{
		public Guid DefinitionId { get; set; }
		public string DefinitionCode { get; set; }
		/// <summary>
		/// Together with the id and code, the version records the exact definition revision that
		/// this run uses.
		/// </summary>
		public int DefinitionVersion { get; set; }
		
		public string Title { get; set; }
		
		/// <summary>
		/// 发起人坐标
		/// 暂时未使用
		/// </summary>
		public Guid From { get; set; }
		
		/// <summary>
		/// 标记，记录流程状态，即执行中，已结束，已终止
		/// </summary>
		public int Flag { get; set; }
		
		/// <summary>
		/// 结果 可用于判断已结束的流程是通过还是不通过
		/// </summary>
		public int Result { get; set; }
		
		public DateTime StartOn { get; set; }
		public DateTime? FinishOn { get; set; }
		/// <summary>
		/// 一个实例多个正在执行的任务管道
		/// </summary>
		public List<ExecutionPointer> ExecutionPointers { get; set; } = [];
	}
}
