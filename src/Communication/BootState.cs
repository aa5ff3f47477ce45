/*
 * Boot modes as the single byte the device sends; NULL also marks no answer.
 */
namespace Norremex.Communication {
    internal enum BootState : byte {
        NULL = 0,
        Bootloader = 1,
        Application = 2
    }
}
