/*
 * Stores execution pointer items; loading with details brings each item's parent pointer along.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace IxvoLio.Abp.Workflow.EntityFrameworkCore;

public class EfCoreExecutionPointerItemRepository(WorkflowDbContext dbContext)
    : EfCoreRepository<WorkflowDbContext, ExecutionPointerItem, Guid>(dbContext), IExecutionPointerItemRepository, ITransientDependency
{
    protected override IQueryable<ExecutionPointerItem> IncludeDetails(IQueryable<ExecutionPointerItem> query)
    {
        return query.Include(p => p.ExecutionPointer);
    }
}
