// Stand-in for the package Volo.Abp.EventBus (not served here): a host's handler of one event type.
namespace Volo.Abp.EventBus.Distributed;

public interface IDistributedEventHandler<in TEvent>
{
    Task HandleEventAsync(TEvent eventData);
}
