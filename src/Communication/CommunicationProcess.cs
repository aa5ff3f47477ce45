/*
 * Runs request/reply exchanges with the gimbal over a Communicator. Each method sends one Command
 * through comm.CMD, sometimes with a payload, then checks the reply length before reading it. A
 * null reply or one of the wrong length counts as no answer. A one-byte reply of 1 means the
 * device accepted the request. Version replies are written into Global.Informations, and a
 * confirmed reset closes the communicator.
 */
namespace Norremex.Communication {
    using System;
    using Norremex.Gimbal.Struct;
    using Norremex.Settings;

    internal class CommunicationProcess {
        private Communicator comm;

        public CommunicationProcess(Communicator comm) {
            this.comm = comm;
        }

        /// <summary>
        /// The single reply byte is cast straight to BootState without checking that it is a
        /// defined member; BootState.NULL is returned for a missing or malformed reply.
        /// </summary>
        public BootState AskBootState() {
            byte[] result = comm.CMD(Command.Boot);
            if (result == null || result.Length != 1) return BootState.NULL;
            return (BootState)result[0];
        }
        public bool AskVersion() {
            byte[] result = comm.CMD(Command.Version);
            if (result == null || result.Length != 4) return false;
            // Bytes 3 and 2 become the first two numbers, and bytes 0–1 form a 16-bit third number
            // in machine byte order; e.g. {0x1C, 0x00, 0x02, 0x03} on a little-endian PC gives {3,
            // 2, 28}. Setting FwVersion raises its change notification.
            Global.Informations.FwVersion = new int[3] { result[3], result[2], BitConverter.ToInt16(result,0) };
            return true;
        }
        /// <summary>
        /// Returns null when there is no one-byte reply, true when the device answers 1, and false
        /// for any other byte.
        /// </summary>
        public bool? SendReset(BootState bootState) {
            byte[] data = new byte[1] { (byte)bootState };
            byte[] result = comm.CMD(Command.Reset, data);
            if (result == null || result.Length != 1) return null;
            if (result[0] == 1) {
                // After a confirmed reset the link is closed here, so callers must open comm again
                // before sending more commands.
                comm.Close();
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed for Reset To " + bootState + "; at Norremex.CommunicationProcess.SendReset");
            return false;
        }
        public bool? SetPassword(int password) {
            // The password is sent as four bytes in machine byte order.
            byte[] data = BitConverter.GetBytes(password);
            byte[] result = comm.CMD(Command.SetPassword, data);
            if (result == null || result.Length != 1) return null;
            if (result[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To SetPassword; at Norremex.CommunicationProcess.SetPassword");
            return false;
        }
        /// <summary>
        /// Uses the same null/true/false convention as SetPassword; only the command differs.
        /// </summary>
        public bool? CheckPassword(int password) {
            byte[] data = BitConverter.GetBytes(password);
            byte[] result = comm.CMD(Command.CheckPassword, data);
            if (result == null || result.Length != 1) return null;
            if (result[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To CheckPassword; at Norremex.CommunicationProcess.CheckPassword");
            return false;
        }
        /// <summary>
        /// Unlike the password calls, both a missing reply and a wrong-length reply return false
        /// rather than null.
        /// </summary>
        public bool SetBinarySize(int size) {
            byte[] result = comm.CMD(Command.SetBinarySize, BitConverter.GetBytes(size));
            if (result == null) return false;
            if (result.Length != 1) {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + result.Length + " ; at Norremex.Gpro.CommunicationProcess.AskPacketSize");
                return false;
            }
            if (result[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed to set Binary Size; at Norremex.Gpro.CommunicationProcess.SetBinarySize");
            return false;
        }

        /// <summary>
        /// Returns -1 when there is no reply or it is not two bytes long.
        /// </summary>
        public short AskPacketSize() {
            byte[] result = comm.CMD(Command.AskPacketSize);
            if (result == null) return -1;
            if (result.Length != 2) {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + result.Length + " ; at Norremex.Gpro.CommunicationProcess.AskPacketSize");
                return -1;
            }
            // The two reply bytes are read as a signed 16-bit value in machine byte order; e.g.
            // {0x00, 0x01} gives 256 on a little-endian machine.
            return BitConverter.ToInt16(result, 0);
        }

        /// <summary>
        /// Sends count bytes of data starting at offset; only a single-byte reply of 1 counts as
        /// success.
        /// </summary>
        public bool SendBinary(byte[] data, int offset, int count) {
            byte[] result = comm.CMD(Command.SendBinary, data, offset, count);
            if (result == null) return false;
            if (result.Length != 1) {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + result.Length + " ; at Norremex.Gpro.CommunicationProcess.SendBinary");
                return false;
            }
            if (result[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed to send firmware birary data; at Norremex.Gpro.CommunicationProcess.SendBinary");
            return false;
        }
    }
}
