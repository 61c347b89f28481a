/*
 * Checks that en-US switches both Resources.Culture and the UI culture, that its resources match
 * CONST_MESSAGE, and that an unknown name returns false and keeps en-US.
 */
using Launcher.Properties;
using Xunit;

namespace Launcher.Tests
{
    public class ResourceServiceTests
    {
        [Fact]
        public void ChangeCultureAppliesACultureAndLeavesItForANameThatIsNone()
        {
            Assert.True(ResourceService.Current.ChangeCulture("en-US"));
            Assert.Equal("en-US", Resources.Culture.Name);
            Assert.Equal("en-US", ResourceService.Current.GetCurrentCultureName());
            Assert.Equal(CONST_MESSAGE.PHASE_GAMEDL, Resources.DownloadingGameFiles);

            // This depends on the en-US switch above, since the failed call must leave that
            // culture in place.
            Assert.False(ResourceService.Current.ChangeCulture("no-such-culture"));
            Assert.Equal("en-US", Resources.Culture.Name);
        }
    }
}
