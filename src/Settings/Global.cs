/*
 * Holds the one Informations instance shared by communication and window code.
 */
namespace Norremex.Settings {
    using Norremex.Gimbal.Struct;

    internal static class Global {
        public static readonly Informations Informations = new Informations();
    }
}
