/*
 * Checks Converter's hex text, with a space after each byte, and that byte-to-float and
 * byte-to-ushort conversion drop trailing bytes that fill no whole value, reading low byte first:
 * {1, 2, 3} gives 0x0201.
 */
namespace Norremex.Tests {
    using System.Linq;
    using Xunit;

    public class ConverterTests {
        [Fact]
        public void HexText() {
            Assert.Equal("0A FF 00 ", Converter.ByteArrayToHexString(new byte[] { 0x0A, 0xFF, 0 }));
        }

        [Fact]
        public void FloatsBothWaysLeaveOutTrailingBytes() {
            byte[] bytes = Converter.FloatArrayToByteArray(new float[] { 1.5f, -0.1f });
            Assert.Equal(8, bytes.Length);
            Assert.Equal(new float[] { 1.5f, -0.1f }, Converter.ByteArrayToFloatArray(bytes.Concat(new byte[] { 1, 2 }).ToArray()));
            Assert.Equal(new ushort[] { 0x0201 }, Converter.ByteArrayToUshortArray(new byte[] { 1, 2, 3 }));
        }
    }
}
