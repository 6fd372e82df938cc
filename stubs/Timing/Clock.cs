// Stand-in for the package Volo.Abp.Timing (not served here): the machine's local time.
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Timing;

public class Clock : IClock, ISingletonDependency
{
    public virtual DateTime Now => DateTime.Now;
}
