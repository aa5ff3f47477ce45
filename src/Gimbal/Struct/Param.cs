/*
 * Parameter identifiers; no members are named, so callers cast numbers, as in (Param)2.
 */
namespace Norremex.Gimbal.Struct {
    public enum Param {
    }
}
