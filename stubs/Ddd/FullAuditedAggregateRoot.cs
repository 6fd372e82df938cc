// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): the aggregate root base, whose
// extra properties are free keyed values stored with the entity.
namespace Volo.Abp.Domain.Entities.Auditing;

public abstract class FullAuditedAggregateRoot<TKey> : FullAuditedEntity<TKey>
{
    public virtual Dictionary<string, object> ExtraProperties { get; protected set; } = new();
}
