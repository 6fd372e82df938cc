using Volo.Abp.Modularity;

namespace IxvoLio.Abp.LowCode;

/// <summary>
/// Low-code core services: IDynamicEval, which evaluates query groups against keyed data.
/// </summary>
public class AbpLowCodeCoreModule : AbpModule
{
}
