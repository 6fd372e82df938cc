// Stand-in for the package Volo.Abp.EventBus (not served here): publishes an event to its handlers.
namespace Volo.Abp.EventBus.Distributed;

public interface IDistributedEventBus
{
    Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class;
}
