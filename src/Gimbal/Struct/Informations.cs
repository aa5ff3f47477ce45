/*
 * Holds the gimbal's configuration: a 38-entry parameter table, six radio channels with a linear
 * UI scale, and device constants. Other code reaches these through Global.Informations, such as
 * the USB ID prefixes searched by SerialDevice.GetDevices and the firmware version set by
 * CommunicationProcess.AskVersion. Parameters and radios are indexed by casting the Param and
 * Radio enums to ints. Bulk getters and setters move whole float arrays in that same order. Both
 * classes raise PropertyChanged so that bound views refresh.
 */
namespace Norremex.Gimbal.Struct {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Norremex.Settings;

    /// <summary>
    /// A float value with fixed bounds and a UI scale, where UI = (value - offset) / zoom. Value is
    /// stored as given; minValue and maxValue only feed the UI limits.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:未使用的參數", Justification = "<暫止>")]
    public class RadioProperty : INotifyPropertyChanged {
        public readonly float defaultValue;
        public readonly float minValue;
        public readonly float maxValue;

        public readonly float zoom;
        public readonly float offset;

        private float value;

        public RadioProperty(float minValue, float maxValue , float defaultValue, float zoom, float offset) {
            this.value = defaultValue;

            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;

            this.zoom = zoom;
            this.offset = offset;
        }

        public float Value {
            get { return value; }
            set {
                this.value = value;
                // UIValue is announced too because it is computed from value and has no setter of
                // its own.
                if (changeEvent != null) {
                    changeEvent(this, new PropertyChangedEventArgs("Value"));
                    changeEvent(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }

        public float UIValue {
            get {
                // A stored 0 returns 0 without applying offset. Any other value is scaled and
                // rounded away from zero; e.g. with zoom 3.8 and offset 0, 190 gives 50 and 1.9
                // gives 0.5, which rounds to 1.
                if (value == 0)
                    return 0;
                return (int)Math.Round((value - offset) / zoom, 0, MidpointRounding.AwayFromZero);
            }
        }

        public float UIMaxValue {
            // A negative zoom reverses the order, so the opposite bound is used to keep UIMaxValue
            // above UIMinValue. For example, bounds 0..10 with zoom -2 give a UI range of -5..0.
            get { return (((this.zoom >= 0) ? this.maxValue : this.minValue) - this.offset) / this.zoom; }
        }

        public float UIMinValue {
            get { return (((this.zoom >= 0) ? this.minValue : this.maxValue) - this.offset) / this.zoom; }
        }

        private PropertyChangedEventHandler changeEvent;

        /// <summary>
        /// A lock-free update: read the current delegate, build the combined one, and swap it in
        /// only if no other thread changed the field in between; otherwise retry.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler current = this.changeEvent;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.changeEvent, updated, previous);
                }
                while (current != previous);
            }
            remove {
                PropertyChangedEventHandler current = this.changeEvent;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.changeEvent, updated, previous);
                }
                while (current != previous);
            }
        }

        public void Clear() {
            // Goes through the Value setter, so a reset also raises both notifications.
            this.Value = this.defaultValue;
        }

        /// <summary>
        /// Compares only the current values, not the bounds or the scale.
        /// </summary>
        public bool Equals(Property p) {
            if (p == null)
                return false;
            else
                return this.Value.Equals(p.Value);
        }
    }

    /// <summary>
    /// Parameter and radio objects are created once in the constructor; afterwards only their
    /// values change.
    /// </summary>
    public class Informations : INotifyPropertyChanged {//Structure for each Set Value and Property

        #region public readonly property
        public string[] UsbID {
            get { return usbID; }
        }

        public byte DeviceID {
            get { return deviceID; }
        }

        /// <summary>
        /// Unlike FwVersion, setting SwVersion raises no notification.
        /// </summary>
        public int[] SwVersion {
            get { return _SwVersion; }
            set { this._SwVersion = value; }
        }

        public int[] FwVersion {
            get { return _FwVersion; }
            set {
                this._FwVersion = value;
                if (changeEvent != null) {
                    changeEvent(this, new PropertyChangedEventArgs("FwVersion"));
                }
            }
        }

        /// <summary>
        /// The constructor allocates exactly these lengths, and the bulk setters reject arrays of
        /// any other length.
        /// </summary>
        public int ParameterLength {
            get { return 38; }
        }

        public int RadioLength {
            get { return 6; }
        }

        public RadioProperty[] Radios {
            get { return this.radios; }
        }

        #endregion

        /// <summary>
        /// Prefixes matched against PNPDeviceID. The verbatim literal keeps both backslashes, which
        /// a WQL string literal reads as one escaped backslash.
        /// </summary>
        private string[] usbID = {
            @"USB\\VID_2A58&PID_00BD"
        };
        /// <summary>
        /// Equals the DeviceID constant that ReturnPacket checks in each reply.
        /// </summary>
        private byte deviceID = 0xBD;

        private int[] _SwVersion = { 2, 2, 28 };
        /// <summary>
        /// Stays {0, 0, 0} until something assigns it, as CommunicationProcess.AskVersion does.
        /// </summary>
        private int[] _FwVersion = { 0, 0, 0 };
       

        readonly private Property[] parameters;
        readonly private RadioProperty[] radios;

        public Informations() {
            #region Property 指定
            // Entries given a two-element array use a different Property constructor overload from
            // those given a single number. Across indexes 3–14, the 501/5 and 2001/20 argument
            // sets alternate in pairs.
            parameters = new Property[ParameterLength];

            parameters[0] = new Property(0, 1, 0, 1, 0);
            parameters[1] = new Property(0, 3, 0, 1, 0);
            parameters[2] = new Property(0, 6, new float[2] { 3, 4 }, 1, 0);
            parameters[3] = new Property(1, 501, new float[2] { 201, 201 }, 5, 1);
            parameters[4] = new Property(1, 501, new float[2] { 101, 101 }, 5, 1);
            parameters[5] = new Property(1, 2001, new float[2] { 1201, 1601 }, 20, 1);
            parameters[6] = new Property(1, 2001, new float[2] { 1601, 1601 }, 20, 1);
            parameters[7] = new Property(1, 501, new float[2] { 101, 201 }, 5, 1);
            parameters[8] = new Property(1, 501, new float[2] { 101, 101 }, 5, 1);
            parameters[9] = new Property(1, 2001, new float[2] { 1001, 1601 }, 20, 1);
            parameters[10] = new Property(1, 2001, new float[2] { 1001, 1601 }, 20, 1);
            parameters[11] = new Property(1, 501, new float[2] { 201, 201 }, 5, 1);
            parameters[12] = new Property(1, 501, new float[2] { 101, 101 }, 5, 1);
            parameters[13] = new Property(1, 2001, new float[2] { 1201, 1601 }, 20, 1);
            parameters[14] = new Property(1, 2001, new float[2] { 1601, 1601 }, 20, 1);

            parameters[15] = new Property(0, 7, 0, 1, 0);
            parameters[16] = new Property(0, 2, 0, 1, 0);
            parameters[17] = new Property(0, 1, 1, 1, 0);
            parameters[18] = new Property(-20, 20, 0, 1, 0);
            parameters[19] = new Property(-20, 20, 0, 1, 0);
            parameters[20] = new Property(-20, 20, 0, 1, 0);
            parameters[21] = new Property(0, 1, 0, 1, 0);

            parameters[22] = new Property(0, 1, 0, 1, 0);
            parameters[23] = new Property(0, 1, 0, 1, 0);
            parameters[24] = new Property(0, 1, 0, 1, 0);
            parameters[25] = new Property(0, 1, 0, 1, 0);
            parameters[26] = new Property(0, 1, 0, 1, 0);

            parameters[27] = new Property(0, 2, 0, 1, 0);
            parameters[28] = new Property(15, 45, 15, 1, 0);
            parameters[29] = new Property(0, 2, 0, 1, 0);
            parameters[30] = new Property(15, 45, 15, 1, 0);
            parameters[31] = new Property(0, 2, 0, 1, 0);
            parameters[32] = new Property(15, 45, 15, 1, 0);

            parameters[33] = new Property(0, 1, 0, 1, 0);
            parameters[34] = new Property(1, 36, 36, 1, 0);
            parameters[35] = new Property(1, 36, 24, 1, 0);
            parameters[36] = new Property(1, 36, 12, 1, 0);
            parameters[37] = new Property(1, 36, 4, 1, 0);
            #endregion


            #region Radio 指定
            // Slots are placed by casting each Radio member to an index, so those members must
            // fall within 0–5. All six share bounds -380..380 and zoom 3.8, which gives a UI range
            // of -100..100.
            radios = new RadioProperty[this.RadioLength];
            radios[(int)Radio.AttitudeControlInputRx] = new RadioProperty(-380, 380, 0, 3.8f, 0);
            radios[(int)Radio.AttitudeControlInputRy] = new RadioProperty(-380, 380, 0, 3.8f, 0);
            radios[(int)Radio.AttitudeControlInputRz] = new RadioProperty(-380, 380, 0, 3.8f, 0);

            radios[(int)Radio.HeadingYaw] = new RadioProperty(-380, 380, 0, 3.8f, 0);
            radios[(int)Radio.HeadingRoll] = new RadioProperty(-380, 380, 0, 3.8f, 0);
            radios[(int)Radio.HeadingPitch] = new RadioProperty(-380, 380, 0, 3.8f, 0);
            #endregion

        }

        #region 輸入值器控制        
        /// <summary>
        /// The enum cast selects the slot directly; a Param value outside 0–37 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float GetParameterValue(Param set) {
            return this.parameters[(int)set].Value;
        }

        public void SetParameterValue(Param set, float value) {
            this.parameters[(int)set].Value = value;
        }

        /// <summary>
        /// Returns a new array in index order, with 0 for any null slot; changing it does not
        /// affect the stored values.
        /// </summary>
        public float[] GetAllParameterValue() {
            float[] values = new float[ParameterLength];
            for (int i = 0; i < this.ParameterLength; i++) {
                if (parameters[i] == null)
                    values[i] = 0;
                else
                    values[i] = this.parameters[i].Value;
            }
            return values;
        }

        public bool SetAllParameterValue(float[] values) {
            // A wrong length is rejected before anything is written, so there is never a partial
            // update.
            if (values.Length != ParameterLength) {
                Log.ToConsole(LogMsgType.Error, "Norremex.Gimbal.Struct.Information.SetAllParameterValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < this.ParameterLength; i++) {
                if (this.parameters[i] != null)
                    this.parameters[i].Value = values[i];
            }
            return true;
        }

        public Property GetParameterProperty(Param set) {
            return this.parameters[(int)set];
        }
        #endregion

        #region UI值器控制
        public float GetRadioValue(Radio radio) {
            return this.radios[(int)radio].Value;
        }

        /// <summary>
        /// A length other than 6 is rejected before any write. Each radio setter raises Value and
        /// UIValue notifications, and the debug line can read indexes 0–5 because the length was
        /// checked first.
        /// </summary>
        public bool SetAllRadioValue(float[] values) {
            if (values.Length != RadioLength) {
                Log.ToConsole(LogMsgType.Error, "Norremex.Gimbal.Struct.Information.SetAllRadioValue：資料長度錯誤。");
                return false;
            }
            for (int i = 0; i < this.RadioLength; i++) {
                if (this.radios[i] != null) {
                    this.radios[i].Value = values[i];
                }
            }

            Log.ToConsole(LogMsgType.Debug, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5]);

            return true;
        }

        public RadioProperty GetRadioProperty(Radio radio) {
            return this.radios[(int)radio];
        }
        #endregion

        #region 資料管理

        /// <summary>
        /// Resets every non-null parameter and radio to its default value.
        /// </summary>
        public void Clear() {
            foreach (Property property in parameters) {
                if (property != null)
                    property.Clear();
            }
            foreach (RadioProperty radioProperty in radios) {
                if (radioProperty != null)
                    radioProperty.Clear();
            }
        }

        /// <summary>
        /// Compares only the 38 parameter values, element by element, with float.Equals, so NaN
        /// matches NaN. Radios, versions, SourceID and Page are ignored.
        /// </summary>
        public bool Equals(Informations p) {
            if (p == null)
                return false;
            float[] mine = this.GetAllParameterValue();
            float[] other = p.GetAllParameterValue();
            for (int i = 0; i < mine.Length; i++) {
                if (!mine[i].Equals(other[i]))
                    return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Plain fields, so changing them raises no notification.
        /// </summary>
        public byte SourceID;
        public byte Page;
        private PropertyChangedEventHandler changeEvent;
        /// <summary>
        /// Uses the same lock-free loop as RadioProperty.PropertyChanged; in this class only the
        /// FwVersion setter raises the event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler current = this.changeEvent;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.changeEvent, updated, previous);
                }
                while (current != previous);
            }
            remove {
                PropertyChangedEventHandler current = this.changeEvent;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.changeEvent, updated, previous);
                } while (current != previous);
            }
        }

    }

}
