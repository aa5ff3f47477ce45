/*
 * Runs CommunicationProcess through a real Communicator over loopback TCP, against the
 * GimbalDevice stub or against bare listeners that never reply or reply too briefly. xUnit builds
 * the class, and so a fresh stub, for each test; the one-second read timeout keeps silent peers
 * from blocking the run.
 */
namespace Norremex.Tests {
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using Norremex.Communication;
    using Norremex.Settings;
    using Norremex.Stubs;
    using Xunit;

    public class CommunicationProcessTests {
        private readonly GimbalDevice device = new GimbalDevice();

        private static CommunicationProcess Connect(int port) {
            NetworkStream stream = new TcpClient("127.0.0.1", port).GetStream();
            stream.ReadTimeout = 1000;
            return new CommunicationProcess(new Communicator(stream));
        }

        [Fact]
        public void BootStateAndVersion() {
            CommunicationProcess process = Connect(this.device.Port);
            bool changed = false;
            // Global.Informations is static, so this handler stays attached after the test ends.
            Global.Informations.PropertyChanged += (s, e) => changed |= e.PropertyName == "FwVersion";
            Assert.Equal(BootState.Application, process.AskBootState());
            Assert.True(process.AskVersion());
            // The stub replies 0x1C 0x00 2 2, build little-endian then minor and major, which
            // arrives as {major, minor, build}.
            Assert.Equal(new[] { 2, 2, 28 }, Global.Informations.FwVersion);
            Assert.True(changed);
        }

        [Fact]
        public void Password() {
            CommunicationProcess process = Connect(this.device.Port);
            Assert.False(process.CheckPassword(1234));
            Assert.True(process.SetPassword(1234));
            Assert.True(process.CheckPassword(1234));
        }

        [Fact]
        public void FirmwareUpload() {
            CommunicationProcess process = Connect(this.device.Port);
            byte[] firmware = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(process.SetBinarySize(firmware.Length));
            short packetSize = process.AskPacketSize();
            // With the stub's packet size of 64, the 300 bytes go in five packets, the last one 44
            // bytes long.
            for (int offset = 0; offset < firmware.Length; offset += packetSize)
                Assert.True(process.SendBinary(firmware, offset, Math.Min(packetSize, firmware.Length - offset)));
            Assert.Equal(firmware, this.device.Image);
            // The image is already full, so even one more byte is refused.
            Assert.False(process.SendBinary(firmware, 0, 1));
        }

        [Fact]
        public void Reset() {
            CommunicationProcess process = Connect(this.device.Port);
            Assert.False(process.SendReset(BootState.NULL));
            Assert.True(process.SendReset(BootState.Bootloader));
            // The stub closes the connection after a reset, so the new state is read over a fresh
            // one.
            Assert.Equal(BootState.Bootloader, Connect(this.device.Port).AskBootState());
        }

        [Fact]
        public void NoReply() {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // The listener never accepts or answers, so each call times out; NULL, false, null and
            // -1 are each method's no-answer value.
            CommunicationProcess process = Connect(((IPEndPoint)silent.LocalEndpoint).Port);
            Assert.Equal(BootState.NULL, process.AskBootState());
            Assert.False(process.AskVersion());
            Assert.Null(process.SetPassword(1234));
            Assert.Equal(-1, process.AskPacketSize());
            silent.Stop();
        }

        [Fact]
        public void ShortReply() {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            CommunicationProcess process = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
            NetworkStream device = listener.AcceptTcpClient().GetStream();
            // Replies are queued ahead of the requests; both frames are well formed but carry an
            // empty and a one-byte payload, shorter than each method reads.
            GimbalDevice.Write(device, Command.SetBinarySize, new byte[0]);
            Assert.False(process.SetBinarySize(300));
            GimbalDevice.Write(device, Command.AskPacketSize, new byte[] { 64 });
            Assert.Equal(-1, process.AskPacketSize());
            listener.Stop();
        }
    }
}
