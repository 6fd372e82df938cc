/*
 * Stores instances; loading with details brings every pointer and, through ThenInclude, each
 * pointer's items.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace IxvoLio.Abp.Workflow.EntityFrameworkCore;

public class EfCoreInstanceRepository(WorkflowDbContext dbContext)
    : EfCoreRepository<WorkflowDbContext, Instance, Guid>(dbContext), IInstanceRepository, ITransientDependency
{
    protected override IQueryable<Instance> IncludeDetails(IQueryable<Instance> query)
    {
        return query.Include(p => p.ExecutionPointers).ThenInclude(p => p.Items);
    }
}
