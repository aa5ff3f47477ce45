/*
 * Prints a message to the console prefixed with its type, as in Error: text.
 */
namespace Norremex.Settings {
    using System;

    internal static class Log {
        public static void ToConsole(LogMsgType type, string msg) {
            Console.WriteLine(type + ": " + msg);
        }
    }
}
