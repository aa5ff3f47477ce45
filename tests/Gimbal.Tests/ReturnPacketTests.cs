/*
 * Feeds reply frames built as the device builds them into ReturnPacket a byte at a time, checking
 * the payload it keeps and the PacketFormatException a single corrupted byte raises.
 */
namespace Norremex.Tests {
    using System.Linq;
    using Norremex.Communication;
    using Xunit;

    public class ReturnPacketTests {
        private static byte[] Reply(Command command, params byte[] data) {
            // The length high byte is fixed at 0, which holds for the payloads under 256 bytes
            // used here.
            byte[] frame = new byte[] { 0x3F, 0, 0xBD, (byte)command, (byte)data.Length, 0 }.Concat(data).ToArray();
            frame[1] = (byte)frame.Skip(2).Aggregate(0x21, (x, b) => x ^ b);
            return frame;
        }

        private static ReturnPacket Read(Command command, byte[] frame) {
            ReturnPacket packet = new ReturnPacket(command);
            int i = 0;
            while (packet.Add(frame[i]))
                i++;
            // Add must return false on exactly the last byte, or a reader would wait for bytes
            // that never come.
            Assert.Equal(frame.Length - 1, i);
            return packet;
        }

        [Fact]
        public void CompletesWithData() {
            Assert.Equal(new byte[] { 0x1C, 0, 2, 2 }, Read(Command.Version, Reply(Command.Version, 0x1C, 0, 2, 2)).Data);
            Assert.Empty(Read(Command.Boot, Reply(Command.Boot)).Data);
        }

        [Theory]
        [InlineData(0, "Header")]
        [InlineData(2, "DeviceID")]
        [InlineData(3, "Command")]
        [InlineData(6, "Checksum")]
        public void MalformedReplyThrows(int index, string error) {
            byte[] frame = Reply(Command.Reset, 1);
            // Index 6 is the payload byte, which only the checksum can catch.
            frame[index] ^= 0x40;
            Assert.StartsWith(error, Assert.Throws<PacketFormatException>(() => Read(Command.Reset, frame)).Message);
        }
    }
}
