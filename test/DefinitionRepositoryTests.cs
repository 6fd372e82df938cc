/*
 * Checks the definition repository's version helpers on one code saved twice. The assertions
 * require each SaveChainAsync call to add the next version, with two steps, as the code's only
 * latest revision.
 */
using Volo.Abp.Domain.Entities;

namespace IxvoLio.Abp.Workflow.Tests;

public class DefinitionRepositoryTests : WorkflowTestBase
{
    [Fact]
    public async Task Versions_of_a_code_are_found_counted_cleared_and_deleted()
    {
        await SaveChainAsync("versions");
        await SaveChainAsync("versions");
        var repository = Get<IDefinitionRepository>();

        Assert.Equal(2, await repository.GetLastVersionAsync("versions"));
        Assert.Equal(0, await repository.GetLastVersionAsync("none"));
        Assert.Equal(2, (await repository.GetAsync("versions", null)).Version);
        Assert.Equal(2, (await repository.GetAsync("versions", 1)).Steps.Count);
        // One revision is cleared, so none is latest and GetAsync with null throws. Deleting
        // version 2 leaves 1 as the highest.
        Assert.Equal(1, await repository.UpdateIsLatestFalseAsync("versions"));
        await Assert.ThrowsAsync<EntityNotFoundException>(() => repository.GetAsync("versions", null));
        await repository.DeleteAsync("versions", 2);
        Assert.Equal(1, await repository.GetLastVersionAsync("versions"));
    }
}
