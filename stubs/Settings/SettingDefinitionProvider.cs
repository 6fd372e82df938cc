// Stand-in for the package Volo.Abp.Settings (not served here): a module's place to define settings.
namespace Volo.Abp.Settings;

public abstract class SettingDefinitionProvider
{
    public abstract void Define(ISettingDefinitionContext context);
}
