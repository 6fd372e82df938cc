using Volo.Abp.Domain.Entities.Auditing;

namespace IxvoLio.Abp.Workflow
{
	public class Step : FullAuditedEntity<Guid>
	{
		public Guid DefinitionId { get; set; }
		public Definition Definition { get; set; }
		
		public string Code { get; set; }
		
		/// <summary>
		/// 显示标签
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// 审批人配置
		/// </summary>
		public WorkflowParticipant Participant { get; set; }
		
		/// <summary>
		/// 步骤类型
		/// </summary>
		public StepType Shape { get; set; } = StepType.Task;

		/// <summary>
		/// Share of participants, as a percentage, whose approval lets the step pass; the default
		/// 100 requires everyone.
		/// </summary>
		public virtual double PrePassPercentage { get; set; } = 100;
		
		/// <summary>
		/// 父辈（从哪些过来）
		/// </summary>
		public List<Line> Parents { get; set; } = [];

		/// <summary>
		/// 子辈（到哪些去）
		/// </summary>
		public List<Line> Children { get; set; } = [];
	}
}
