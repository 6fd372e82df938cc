// Stand-in for the package Volo.Abp.EventBus (not served here): with no message broker, each event
// is delivered in process, at once, to every registered IDistributedEventHandler of its type.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.EventBus.Distributed;

public class LocalDistributedEventBus(IServiceProvider serviceProvider) : IDistributedEventBus, ITransientDependency
{
    public async Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class
    {
        foreach (var handler in serviceProvider.GetServices<IDistributedEventHandler<TEvent>>())
        {
            await handler.HandleEventAsync(eventData);
        }
    }
}
