/*
 * Stores execution pointers; loading with details brings each pointer's items along.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace IxvoLio.Abp.Workflow.EntityFrameworkCore;

public class EfCoreExecutionPointerRepository(WorkflowDbContext dbContext)
    : EfCoreRepository<WorkflowDbContext, ExecutionPointer, Guid>(dbContext), IExecutionPointerRepository, ITransientDependency
{
    protected override IQueryable<ExecutionPointer> IncludeDetails(IQueryable<ExecutionPointer> query)
    {
        return query.Include(p => p.Items);
    }
}
