/*
 * Checks that bulk setters refuse arrays of the wrong length and leave values unchanged, that
 * Clear brings back defaults, and that radio values convert to a UI scale with fixed bounds.
 */
namespace Norremex.Tests {
    using System.Linq;
    using Norremex.Gimbal.Struct;
    using Xunit;

    public class InformationsTests {
        [Fact]
        public void SetAllParameterValueRefusesWrongLength() {
            Informations info = new Informations();
            Assert.False(info.SetAllParameterValue(Enumerable.Repeat(9f, info.ParameterLength - 1).ToArray()));
            Assert.True(info.Equals(new Informations()));
        }

        [Fact]
        public void ClearBringsBackDefaults() {
            Informations info = new Informations();
            Assert.True(info.SetAllParameterValue(Enumerable.Repeat(9f, info.ParameterLength).ToArray()));
            Assert.True(info.SetAllRadioValue(Enumerable.Repeat(9f, info.RadioLength).ToArray()));
            Assert.False(info.Equals(new Informations()));

            info.Clear();
            Assert.True(info.Equals(new Informations()));
            // Parameters 2 and 34 come back to different defaults, so Clear restores each
            // parameter's own value.
            Assert.Equal(3, info.GetParameterValue((Param)2));
            Assert.Equal(36, info.GetParameterValue((Param)34));
            Assert.Equal(0, info.GetRadioValue(Radio.HeadingPitch));
        }

        [Fact]
        public void SetAllRadioValueScalesToUI() {
            Informations info = new Informations();
            Assert.False(info.SetAllRadioValue(new float[info.RadioLength + 1]));
            // Rx and Ry map 3.8 raw units to one UI unit (380 to 100, -190 to -50), Rx's UI bounds
            // are -100 and 100, and Rz maps 1.9 to 1.
            Assert.True(info.SetAllRadioValue(new float[] { 380, -190, 1.9f, 0, 0, 0 }));
            RadioProperty rx = info.GetRadioProperty(Radio.AttitudeControlInputRx);
            Assert.Equal(new float[] { 100, -100, 100 }, new[] { rx.UIValue, rx.UIMinValue, rx.UIMaxValue });
            Assert.Equal(-50, info.GetRadioProperty(Radio.AttitudeControlInputRy).UIValue);
            Assert.Equal(1, info.GetRadioProperty(Radio.AttitudeControlInputRz).UIValue);
        }
    }
}
