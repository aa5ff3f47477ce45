/*
 * Holds one float setting with its bounds, a default array whose first element is the start and
 * reset value, and zoom and offset factors that this class only stores.
 */
namespace Norremex.Gimbal.Struct {
    public class Property {
        public readonly float[] defaultValue;
        public readonly float minValue;
        public readonly float maxValue;

        public readonly float zoom;
        public readonly float offset;

        public Property(float minValue, float maxValue, float defaultValue, float zoom, float offset) : this(minValue, maxValue, new float[1] { defaultValue }, zoom, offset) { }

        public Property(float minValue, float maxValue, float[] defaultValue, float zoom, float offset) {
            // An empty default array throws here, and Value is not held between minValue and
            // maxValue by this class.
            this.Value = defaultValue[0];

            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;

            this.zoom = zoom;
            this.offset = offset;
        }

        public float Value { get; set; }

        public void Clear() {
            this.Value = this.defaultValue[0];
        }
    }
}
