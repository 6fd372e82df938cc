// Stand-in for the package Volo.Abp.EntityFrameworkCore (not served here): the generic repository
// over an EF Core DbContext. There is no unit of work, so each insert and update is saved at once.
// A repository overrides IncludeDetails to load its entity's details.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore;

public class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext) : IRepository<TEntity, TKey>
    where TDbContext : DbContext
    where TEntity : FullAuditedEntity<TKey>
{
    protected TDbContext DbContext { get; } = dbContext;

    protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

    protected virtual IQueryable<TEntity> IncludeDetails(IQueryable<TEntity> query) => query;

    protected IQueryable<TEntity> GetQueryable(bool includeDetails) => includeDetails ? IncludeDetails(DbSet) : DbSet;

    public virtual async Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await GetQueryable(includeDetails).FirstOrDefaultAsync(e => e.Id.Equals(id), cancellationToken)
               ?? throw new EntityNotFoundException(typeof(TEntity), id);
    }

    public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await FindAsync(predicate, includeDetails, cancellationToken) ?? throw new EntityNotFoundException(typeof(TEntity));
    }

    public virtual Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return GetQueryable(includeDetails).FirstOrDefaultAsync(predicate, cancellationToken);
    }

    public virtual Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
    {
        return DbSet.AnyAsync(predicate, cancellationToken);
    }

    public virtual Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return GetQueryable(includeDetails).Where(predicate).ToListAsync(cancellationToken);
    }

    /// <summary>
    /// autoSave is ignored and every insert is saved at once, as UpdateAsync below also does. ABP's
    /// own repository, given autoSave false, leaves saving to the unit of work.
    /// </summary>
    public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        await DbSet.AddAsync(entity, cancellationToken);
        await DbContext.SaveChangesAsync(cancellationToken);
        return entity;
    }

    public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default)
    {
        DbSet.Update(entity);
        await DbContext.SaveChangesAsync(cancellationToken);
        return entity;
    }
}
