/*
 * Builds a WPF window in code whose buttons each run an action that returns the text for the
 * status line. Connect opens the chosen serial port and keeps a CommunicationProcess over it in
 * the process field, which every device button checks first and a successful reset clears. The
 * firmware version line updates through the shared Informations' PropertyChanged event.
 */
namespace Norremex.Gimbal {
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using Norremex.Communication;
    using Norremex.Settings;

    /// <summary>
    /// Connects to a gimbal port and runs the device commands; each result shows in the status line.
    /// </summary>
    public class MainWindow : Window {
        private readonly ComboBox ports = new ComboBox();
        private readonly TextBox password = new TextBox();
        private readonly TextBlock version = new TextBlock();
        private readonly TextBlock status = new TextBlock();
        /// <summary>
        /// Kept so a later Connect can close the previous port before opening a new one.
        /// </summary>
        private SerialPort port;
        private CommunicationProcess process;

        [STAThread]
        public static void Main() {
            new Application().Run(new MainWindow());
        }

        public MainWindow() {
            this.Title = "Gimbal";
            this.SizeToContent = SizeToContent.WidthAndHeight;
            // Connect reads the selection with as, so an item that is not a SerialDevice counts as
            // no selection.
            this.ports.ItemsSource = SerialDevice.GetDevices();
            // The handler stays attached to the static Informations; for FwVersion {2, 2, 28} it
            // shows Firmware 2.2.28.
            Global.Informations.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "FwVersion")
                    this.version.Text = "Firmware " + string.Join(".", Global.Informations.FwVersion);
            };

            StackPanel panel = new StackPanel { Margin = new Thickness(8), MinWidth = 300 };
            panel.Children.Add(this.ports);
            panel.Children.Add(NewButton("Connect", Connect));
            panel.Children.Add(this.version);
            panel.Children.Add(this.password);
            // SetPassword gives a bool?, and a null result adds nothing to the text, so a failed
            // exchange shows just Set password: with no value.
            panel.Children.Add(NewButton("Set password", () => WithPassword(p => "Set password: " + this.process.SetPassword(p))));
            panel.Children.Add(NewButton("Check password", () => WithPassword(p => "Check password: " + this.process.CheckPassword(p))));
            panel.Children.Add(NewButton("Send firmware", () => WithProcess(SendFirmware)));
            panel.Children.Add(NewButton("Reset to Bootloader", () => WithProcess(() => Reset(BootState.Bootloader))));
            panel.Children.Add(NewButton("Reset to Application", () => WithProcess(() => Reset(BootState.Application))));
            panel.Children.Add(this.status);
            this.Content = panel;
        }

        private Button NewButton(string text, Func<string> action) {
            Button button = new Button { Content = text, Margin = new Thickness(0, 4, 0, 0) };
            // Actions run synchronously on the UI thread, so the window does not respond during a
            // long firmware upload.
            button.Click += (sender, e) => this.status.Text = action();
            return button;
        }

        private string Connect() {
            SerialDevice device = this.ports.SelectedItem as SerialDevice;
            if (device == null)
                return "Select a port first";
            if (this.port != null)
                this.port.Close();
            // The 1000 ms read timeout makes a silent device raise TimeoutException, which
            // Communicator turns into a null reply instead of a hang.
            this.port = new SerialPort(device.PortName, 115200) { ReadTimeout = 1000 };
            this.port.Open();
            this.process = new CommunicationProcess(new Communicator(this.port.BaseStream));
            BootState bootState = this.process.AskBootState();
            // The result is not checked here; a version that arrives reaches the window through
            // the FwVersion handler.
            this.process.AskVersion();
            return "Boot state: " + bootState;
        }

        private string WithProcess(Func<string> action) {
            return this.process == null ? "Connect first" : action();
        }

        private string WithPassword(Func<int, string> action) {
            int value;
            // Parsing comes before the connection check, so bad text reports the parse error even
            // when not connected.
            if (!int.TryParse(this.password.Text, out value))
                return "The password is not a number";
            return WithProcess(() => action(value));
        }

        private string SendFirmware() {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true)
                return "No file chosen";
            byte[] binary = File.ReadAllBytes(dialog.FileName);
            if (!this.process.SetBinarySize(binary.Length))
                return "Binary size refused";
            short packetSize = this.process.AskPacketSize();
            // Also stops on the -1 no-answer value; a size of 0 would keep the loop's offset from
            // advancing.
            if (packetSize <= 0)
                return "No packet size";
            // Example: 300 bytes with packet size 64 go at offsets 0, 64, 128, 192 and 256, the
            // last chunk 44 bytes; the first refused chunk ends the upload.
            for (int offset = 0; offset < binary.Length; offset += packetSize) {
                if (!this.process.SendBinary(binary, offset, Math.Min(packetSize, binary.Length - offset)))
                    return "Firmware failed at byte " + offset;
            }
            return "Firmware sent: " + binary.Length + " bytes";
        }

        private string Reset(BootState bootState) {
            bool? result = this.process.SendReset(bootState);
            if (result != true)
                return "Reset to " + bootState + ": " + (result == false ? "refused" : "no reply");
            // The port stays open; the next Connect closes it before opening a new one.
            this.process = null;
            return "Reset to " + bootState + "; connect again";
        }
    }
}
