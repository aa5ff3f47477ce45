/*
 * Parses one reply packet byte by byte, checking each fixed field as it arrives and collecting the
 * payload. Callers feed bytes to Add until it returns false, and any format error throws
 * PacketFormatException. Position and checksum are kept in fields and never reset, so each
 * instance handles exactly one packet.
 */
namespace Norremex.Communication {
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal class ReturnPacket {
        private static readonly byte Header = 0x3F;
        private static readonly byte Checksum = 0x21;
        private static readonly byte DeviceID = 0xBD;

        private readonly Command command;
        private int dataLength;
        private int packageLength => this.dataLength + 6;

        /// <summary>
        /// The seed equals Header, and the first byte must also be Header, so the two cancel out.
        /// The final value is therefore the XOR of every byte after the header, and it must equal
        /// 0x21.
        /// </summary>
        private byte checksum = Header;
        private byte[] data;

        public Command Command {
            get { return this.command; }
        }
        public byte[] Data {
            get { return this.data; }
        }
        private int idx;

        public ReturnPacket(Command command) {
            this.command = command;
        }

        public bool Add(byte buff) {
            this.checksum ^= buff;
            switch (this.idx) {
                case 0:
                    if (buff != Header)
                        throw new PacketFormatException("Header 錯誤");
                    break;
                case 2:
                    if (buff != DeviceID)
                        throw new PacketFormatException("DeviceID 錯誤");
                    break;
                case 3:
                    if (buff != (byte)this.command)
                        throw new PacketFormatException("Command 錯誤");
                    break;
                case 4:
                    // The length is little-endian, low byte first; e.g. 0x04 then 0x01 gives 4 +
                    // 256 = 260 payload bytes and a 266-byte packet. Until the high byte arrives,
                    // packageLength is at least 6, so the end check cannot fire early.
                    this.dataLength += buff;
                    break;
                case 5:
                    this.dataLength += buff * 256;
                    this.data = new byte[this.dataLength];
                    break;
                case 1://PacketLength
                    break;
                default:
                    this.data[this.idx - 6] = buff;
                    break;
            }
            this.idx++;
            if (this.idx == this.packageLength) {
                if (this.checksum != Checksum) {
                    throw new PacketFormatException("Checksum 錯誤");
                }
                // False means the packet is complete. With a zero data length this happens right
                // after byte 5, which leaves Data as an empty array.
                return false;
            }
            return true;
        }

        public override string ToString() {
            string byteData = "";
            foreach (byte b in this.data) {
                // Bytes are written without zero padding (5 becomes "0x5"), and the text ends with
                // a space.
                byteData += String.Format("0x{0:X}", b) + " ";
            }

            return byteData;
        }
    }
}
