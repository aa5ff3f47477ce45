/*
 * Six radio channels: three attitude control inputs and three headings.
 */
namespace Norremex.Gimbal.Struct {
    public enum Radio {
        AttitudeControlInputRx,
        AttitudeControlInputRy,
        AttitudeControlInputRz,
        HeadingYaw,
        HeadingRoll,
        HeadingPitch
    }
}
