// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): thrown when a Get finds nothing.
namespace Volo.Abp.Domain.Entities;

public class EntityNotFoundException(Type entityType, object id = null)
    : AbpException($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}");
