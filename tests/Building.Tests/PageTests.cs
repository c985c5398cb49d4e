/*
 * Checks that the resolution-information page opens on its own, shows its heading and an empty
 * resolution field, and keeps a value posted back to it.
 */
using Xunit;

namespace Building.Tests
{
    public class PageTests
    {
        [Fact]
        public void ModulePageRendersItsHeaderAndFieldsAndKeepsAPostedValue()
        {
            var s = new WebSession().Get("/BldgReviewResolveInfo.aspx");
            Assert.Contains("<h1>Resolution Information</h1>", s.Html);
            Assert.Equal("", s.Value("EBResolution"));
            Assert.NotNull(s.Value("EBResolveDateTime"));

            s.Post(null, "EBResolution", "Fixed on site");
            Assert.Equal("Fixed on site", s.Value("EBResolution"));
        }
    }
}
