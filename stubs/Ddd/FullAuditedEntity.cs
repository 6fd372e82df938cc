// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): the entity base with its Id.
namespace Volo.Abp.Domain.Entities.Auditing;

public abstract class FullAuditedEntity<TKey>
{
    public virtual TKey Id { get; protected set; }
}
