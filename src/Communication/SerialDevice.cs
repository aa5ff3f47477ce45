namespace Norremex.Communication {
    using System.IO.Ports;
    using System.Management;

    internal class SerialDevice {
        public SerialDevice(string portName, string describe) {
            this.PortName = portName;
            this.Describe = describe;
        }
        public string PortName { get; set; }
        public string Describe { get; set; }
        /// <summary>
        /// Display text for port lists, in the form "PortName : Describe".
        /// </summary>
        public override string ToString() {
            return PortName + " : " + Describe;
        }
    }
}
