/*
 * Command codes carried in byte 3 of each request and reply frame.
 */
namespace Norremex.Communication {
    internal enum Command : byte {
        Boot = 1,
        Version,
        Reset,
        SetPassword,
        CheckPassword,
        SetBinarySize,
        AskPacketSize,
        SendBinary
    }
}
