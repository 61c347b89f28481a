/*
 * Checks CalcByteString's unit choice and rounding, including 1.6GB rounding to 2GB at zero
 * digits.
 */
using System;
using Xunit;

namespace Launcher.Tests
{
    public class UtilTests
    {
        [Fact]
        public void CalcByteStringTakesTheLargestUnitAndRoundsToTheDigits()
        {
            Assert.Equal("512B", Util.CalcByteString(512, 2));
            Assert.Equal("1KB", Util.CalcByteString(1024, 2));
            Assert.Equal("1.5KB", Util.CalcByteString(1536, 2));
            Assert.Equal("1.23GB", Util.CalcByteString(1.234 * Math.Pow(1024, 3), 2));
            Assert.Equal("2GB", Util.CalcByteString(1.6 * Math.Pow(1024, 3), 0));
            // TB is the last unit, so 2048 TB is not promoted further.
            Assert.Equal("2048TB", Util.CalcByteString(2048 * Math.Pow(1024, 4), 0));
        }
    }
}
