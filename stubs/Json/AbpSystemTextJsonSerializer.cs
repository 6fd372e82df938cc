// Stand-in for the package Volo.Abp.Json (not served here): System.Text.Json, with property names
// matched without regard to case.
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Json;

public class AbpSystemTextJsonSerializer : IJsonSerializer, ITransientDependency
{
    private static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

    public T Deserialize<T>(string jsonString)
    {
        return JsonSerializer.Deserialize<T>(jsonString, Options);
    }
}
