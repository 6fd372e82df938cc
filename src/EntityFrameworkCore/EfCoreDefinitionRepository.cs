/*
 * Stores workflow definitions through EF Core, loading each with its steps and lines. It finds a
 * revision by code and version, and supplies the versioning helpers that saving a new revision
 * uses.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace IxvoLio.Abp.Workflow.EntityFrameworkCore;

public class EfCoreDefinitionRepository(WorkflowDbContext dbContext)
    : EfCoreRepository<WorkflowDbContext, Definition, Guid>(dbContext), IDefinitionRepository, ITransientDependency
{
    protected override IQueryable<Definition> IncludeDetails(IQueryable<Definition> query)
    {
        // With these includes, GetAsync returns a definition's Steps and Lines along with it.
        return query.Include(p => p.Steps).Include(p => p.Lines);
    }

    /// <summary>
    /// A null version means the revision marked IsLatest.
    /// </summary>
    public Task<Definition> GetAsync(string code, int? version, CancellationToken cancellationToken = default)
    {
        return GetAsync(p => p.Code == code && (version == null ? p.IsLatest : p.Version == version), true, cancellationToken);
    }

    public async Task<int> GetLastVersionAsync(string code, CancellationToken cancellationToken = default)
    {
        // The cast to int? makes MaxAsync over no rows give null instead of throwing, and null
        // becomes 0. Versions 1 and 2 give 2; an unseen code gives 0.
        return await DbSet.Where(p => p.Code == code).MaxAsync(p => (int?)p.Version, cancellationToken) ?? 0;
    }

    public async Task DeleteAsync(string code, int version, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        // autoSave is not read: the removal is always saved. GetAsync throws
        // EntityNotFoundException when no such revision exists, so nothing is removed then.
        DbSet.Remove(await GetAsync(code, version, cancellationToken));
        await DbContext.SaveChangesAsync(cancellationToken);
    }

    public async Task<int> UpdateIsLatestFalseAsync(string code, CancellationToken cancellationToken = default)
    {
        // Returns how many rows were cleared, normally 1, or 0 for an unseen code.
        var latest = await DbSet.Where(p => p.Code == code && p.IsLatest).ToListAsync(cancellationToken);
        latest.ForEach(p => p.IsLatest = false);
        await DbContext.SaveChangesAsync(cancellationToken);
        return latest.Count;
    }
}
