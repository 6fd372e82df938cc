/*
 * Declares data access for workflow definitions. It extends the generic ABP repository keyed by
 * Guid, and adds lookup, deletion and an update that work by definition code and version number.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace IxvoLio.Abp.Workflow;

public interface IDefinitionRepository : IRepository<Definition, Guid>
{
    Task<Definition> GetAsync(string code, int? version,CancellationToken cancellationToken = default);

    Task<int> GetLastVersionAsync(string code, CancellationToken cancellationToken = default);

    Task DeleteAsync(string code, int version, bool autoSave = false, CancellationToken cancellationToken = default);

    Task<int> UpdateIsLatestFalseAsync(string code, CancellationToken cancellationToken = default);
}
