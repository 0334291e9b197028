/*
 * Builds the tweak catalogue once, then checks that it has fourteen non-empty pages, that tweak
 * ids are unique across all pages, and that every tweak has non-blank apply and revert scripts.
 */
using NorteBex.Services;

namespace NorteBex.Tests;

public class TweakCatalogTests
{
    [Fact]
    public void Catalogue_has_fourteen_pages_of_unique_tweaks_with_both_scripts()
    {
        var pages = new TweakCatalogService().BuildCategories();
        var tweaks = pages.SelectMany(page => page.Tweaks).ToList();

        Assert.Equal(14, pages.Count);
        Assert.All(pages, page => Assert.NotEmpty(page.Tweaks));
        // The distinct count equals the total only when no id repeats.
        Assert.Equal(tweaks.Count, tweaks.Select(tweak => tweak.Id).Distinct().Count());
        Assert.All(tweaks, tweak =>
        {
            // The tweak id is the assert message, which names the failing tweak.
            Assert.False(string.IsNullOrWhiteSpace(tweak.ApplyScript), tweak.Id);
            Assert.False(string.IsNullOrWhiteSpace(tweak.RevertScript), tweak.Id);
        });
    }
}
