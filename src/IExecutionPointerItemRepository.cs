/*
 * Repository of execution pointer items, adding nothing to the generic one.
 */
using Volo.Abp.Domain.Repositories;

namespace IxvoLio.Abp.Workflow;

public interface IExecutionPointerItemRepository : IRepository<ExecutionPointerItem, Guid>
{
}
