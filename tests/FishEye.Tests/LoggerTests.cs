/*
 * Tests that a two-line message is logged as two lines, each stamped with a bracketed time and
 * then the code.
 */
using System.Linq;
using Xunit;
using ZenveRix.FishEye.SunPath;

namespace FishEye.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void EachLineOfAMessageIsStampedWithTheCodeBeforeTheText()
        {
            Logger.Instance.Print("first line\nsecond line", "T100");

            // Takes the last two log lines, keeping their order.
            var lines = TestHost.LogLines().Reverse().Take(2).Reverse().ToArray();
            Assert.Matches(@"^\[\d\d:\d\d:\d\d\]: T100 first line$", lines[0]);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d\]: T100 second line$", lines[1]);
        }
    }
}
