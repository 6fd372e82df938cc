// Stand-in for the package Volo.Abp.Settings (not served here); the module defines no settings, so
// no member of it is called.
namespace Volo.Abp.Settings;

public interface ISettingDefinitionContext
{
}
