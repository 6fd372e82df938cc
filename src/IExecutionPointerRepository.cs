/*
 * Repository of execution pointers, adding nothing to the generic one.
 */
using Volo.Abp.Domain.Repositories;

namespace IxvoLio.Abp.Workflow;

public interface IExecutionPointerRepository : IRepository<ExecutionPointer, Guid>
{
}
