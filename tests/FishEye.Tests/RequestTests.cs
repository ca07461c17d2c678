/*
 * Tests that a request keeps only the latest id, and that Take returns it once and None
 * afterwards.
 */
using Xunit;
using ZenveRix.FishEye;

namespace FishEye.Tests
{
    public class RequestTests
    {
        [Fact]
        public void ARequestIsTakenOnceAndANewerOneReplacesIt()
        {
            var request = new Request();
            request.Make(RequestId.AddShotpoint);
            // MakeShot replaces AddShotpoint before anything has taken it.
            request.Make(RequestId.MakeShot);

            Assert.Equal(RequestId.MakeShot, request.Take());
            Assert.Equal(RequestId.None, request.Take());
        }
    }
}
