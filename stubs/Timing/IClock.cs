// Stand-in for the package Volo.Abp.Timing (not served here).
namespace Volo.Abp.Timing;

public interface IClock
{
    DateTime Now { get; }
}
