/*
 * Finds the gimbal's serial ports by querying WMI's Win32_SerialPort class, pairing each port name
 * with its caption for display.
 */
namespace Norremex.Communication {
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Management;
    using Norremex.Settings;

    internal class SerialDevice {
        public SerialDevice(string portName, string describe) {
            this.PortName = portName;
            this.Describe = describe;
        }
        public string PortName { get; set; }
        public string Describe { get; set; }
        public override string ToString() {
            return PortName + " : " + Describe;
        }

        /// <summary>
        /// The serial ports whose PNP device ID starts with one of the gimbal's USB IDs.
        /// </summary>
        public static List<SerialDevice> GetDevices() {
            List<SerialDevice> devices = new List<SerialDevice>();
            foreach (string id in Global.Informations.UsbID) {
                // Runs one query per USB ID prefix. LIKE with a trailing % matches any PNPDeviceID
                // that begins with that prefix, so a port matching two prefixes is added twice.
                // DeviceID holds a port name such as COM3.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort WHERE PNPDeviceID LIKE '" + id + "%'")) {
                    foreach (ManagementBaseObject port in searcher.Get())
                        devices.Add(new SerialDevice((string)port["DeviceID"], (string)port["Caption"]));
                }
            }
            return devices;
        }
    }
}
