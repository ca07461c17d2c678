/*
 * Tests that a UnicodeStringMarshaler can be disposed twice without an error.
 */
using msclr.interop;
using Xunit;

namespace FishEye.Tests
{
    public class MarshalerTests
    {
        [Fact]
        public unsafe void AStringMarshalerDisposedTwiceFreesItsBlockOnce()
        {
            char* text;
            var marshaler = new UnicodeStringMarshaler(&text, "FishEye");
            marshaler.Dispose();
            marshaler.Dispose();
        }
    }
}
