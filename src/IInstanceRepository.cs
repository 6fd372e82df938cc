/*
 * Repository of instances, adding nothing to the generic one.
 */
using Volo.Abp.Domain.Repositories;

namespace IxvoLio.Abp.Workflow;

public interface IInstanceRepository : IRepository<Instance, Guid>
{
}
