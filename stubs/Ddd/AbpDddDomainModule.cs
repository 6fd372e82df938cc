// Stand-in for the package Volo.Abp.Ddd.Domain (not served here): loading it registers the stand-ins
// of this folder by convention, and exposes each IDistributedEventHandler<TEvent> that a module
// registers, so that the event bus finds the host's handlers.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Modularity;

namespace Volo.Abp.Domain;

public class AbpDddDomainModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.OnExposing(exposing => exposing.ExposedTypes.AddRange(
            exposing.ImplementationType.GetInterfaces()
                .Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IDistributedEventHandler<>))
                .Select(t => new ServiceIdentifier(t))));
    }
}
