/*
 * Message kinds that Log writes in front of each message.
 */
namespace Norremex.Settings {
    internal enum LogMsgType {
        Error,
        Debug
    }
}
