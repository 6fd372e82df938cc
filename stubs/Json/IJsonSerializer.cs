// Stand-in for the package Volo.Abp.Json (not served here).
namespace Volo.Abp.Json;

public interface IJsonSerializer
{
    T Deserialize<T>(string jsonString);
}
