// Stand-in for the gimbal: answers the device's request frames over a loopback socket, keeping
// its own boot state, version, password and firmware image.
namespace Norremex.Stubs {
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Norremex.Communication;

    internal class GimbalDevice {
        private const short PacketSize = 64;
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private BootState bootState = BootState.Application;
        private readonly byte major = 2, minor = 2;
        private readonly short build = 28;
        private byte[] password = new byte[4];
        private int received;

        public GimbalDevice() {
            this.listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port {
            get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
        }

        public byte[] Image { get; private set; } = new byte[0];

        private void Serve() {
            while (true) {
                using (TcpClient client = this.listener.AcceptTcpClient()) {
                    try {
                        while (Answer(client.GetStream())) { }
                    } catch (IOException) { }
                }
            }
        }

        /// <summary>
        /// Answers one request; false when the connection ends.
        /// </summary>
        private bool Answer(Stream stream) {
            byte[] head = Read(stream, 6);
            byte[] data = Read(stream, head[4] + head[5] * 256);
            if (head[0] != 0x3F || head[2] != 0xBD || head.Skip(1).Concat(data).Aggregate(0, (x, b) => x ^ b) != 0x21)
                return true;
            Command command = (Command)head[3];
            byte[] reply = { 0 };
            switch (command) {
                case Command.Boot:
                    reply[0] = (byte)this.bootState;
                    break;
                case Command.Version:
                    reply = BitConverter.GetBytes(this.build).Concat(new byte[] { this.minor, this.major }).ToArray();
                    break;
                case Command.Reset:
                    if (data[0] == (byte)BootState.Bootloader || data[0] == (byte)BootState.Application) {
                        this.bootState = (BootState)data[0];
                        Write(stream, command, new byte[] { 1 });
                        return false;
                    }
                    break;
                case Command.SetPassword:
                    this.password = data;
                    reply[0] = 1;
                    break;
                case Command.CheckPassword:
                    reply[0] = (byte)(data.SequenceEqual(this.password) ? 1 : 0);
                    break;
                case Command.SetBinarySize:
                    int size = BitConverter.ToInt32(data, 0);
                    if (size > 0) {
                        this.Image = new byte[size];
                        this.received = 0;
                        reply[0] = 1;
                    }
                    break;
                case Command.AskPacketSize:
                    reply = BitConverter.GetBytes(PacketSize);
                    break;
                case Command.SendBinary:
                    if (this.received + data.Length <= this.Image.Length) {
                        data.CopyTo(this.Image, this.received);
                        this.received += data.Length;
                        reply[0] = 1;
                    }
                    break;
            }
            Write(stream, command, reply);
            return true;
        }

        private static byte[] Read(Stream stream, int count) {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;) {
                int n = stream.Read(buffer, done, count - done);
                if (n == 0)
                    throw new EndOfStreamException();
                done += n;
            }
            return buffer;
        }

        internal static void Write(Stream stream, Command command, byte[] data) {
            byte[] frame = new byte[] { 0x3F, 0, 0xBD, (byte)command, (byte)data.Length, (byte)(data.Length >> 8) }.Concat(data).ToArray();
            frame[1] = (byte)frame.Skip(2).Aggregate(0x21, (x, b) => x ^ b);
            stream.Write(frame, 0, frame.Length);
        }
    }
}
