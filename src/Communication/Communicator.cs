/*
 * Sends each command as one framed packet on any Stream, then feeds the reply to a ReturnPacket a
 * byte at a time until it reports the frame complete, and returns the payload it kept. Each frame
 * takes its device ID from the shared Global.Informations.
 */
namespace Norremex.Communication {
    using System;
    using System.IO;
    using Norremex.Settings;

    /// <summary>
    /// Writes one request frame and reads its reply; any failure is logged and gives null.
    /// </summary>
    internal class Communicator {
        private readonly Stream stream;

        public Communicator(Stream stream) {
            this.stream = stream;
        }

        public byte[] CMD(Command command) {
            return CMD(command, new byte[0]);
        }

        public byte[] CMD(Command command, byte[] data) {
            return CMD(command, data, 0, data.Length);
        }

        public byte[] CMD(Command command, byte[] data, int offset, int count) {
            // Layout: 0x3F, checksum, device ID, command, payload length low byte then high byte,
            // payload. Example: Boot with device ID 0xBD and no payload; bytes 2 to 5 XOR to 0xBC,
            // so byte 1 becomes 0x21 ^ 0xBC = 0x9D.
            byte[] frame = new byte[count + 6];
            frame[0] = 0x3F;
            frame[2] = Global.Informations.DeviceID;
            frame[3] = (byte)command;
            frame[4] = (byte)count;
            frame[5] = (byte)(count >> 8);
            Array.Copy(data, offset, frame, 6, count);
            // Byte 1 makes the XOR of every byte after the header equal 0x21.
            frame[1] = 0x21;
            for (int i = 2; i < frame.Length; i++)
                frame[1] ^= frame[i];
            try {
                this.stream.Write(frame, 0, frame.Length);
                ReturnPacket packet = new ReturnPacket(command);
                int buff;
                do {
                    buff = this.stream.ReadByte();
                    // A closed stream gives -1; the EndOfStreamException it becomes is an
                    // IOException, so the filter below logs it like a timeout.
                    if (buff < 0)
                        throw new EndOfStreamException("No reply");
                } while (packet.Add((byte)buff));
                return packet.Data;
            } catch (Exception e) when (e is IOException || e is TimeoutException || e is PacketFormatException) {
                Log.ToConsole(LogMsgType.Error, command + ": " + e.Message + "; at Norremex.Communication.Communicator.CMD");
                return null;
            }
        }

        public void Close() {
            this.stream.Close();
        }
    }
}
