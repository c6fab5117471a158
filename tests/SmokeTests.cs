using Xunit;
namespace Recar2.Algorithms.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Loads()
        {
            Assert.NotNull(Resources.ImgVideoImageSource);
            Assert.True(PlateComparer.CalcSimilarity("0", "O", 0) > 0);
        }
    }
}
