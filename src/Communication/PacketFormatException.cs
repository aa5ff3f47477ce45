/*
 * Thrown for a malformed reply frame; Communicator logs it and returns null.
 */
namespace Norremex.Communication {
    using System;

    internal class PacketFormatException : Exception {
        public PacketFormatException(string message) : base(message) { }
    }
}
