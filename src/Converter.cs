/*
 * Static helpers that convert byte arrays to hex text, float arrays and ushort arrays, using
 * BitConverter's machine byte order.
 */
namespace Norremex {
    using System;
    using System.Text;

    internal class Converter {
        public static string ByteArrayToHexString(byte[] data) {
            var sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            return sb.ToString().ToUpper();
        }

        public static byte[] FloatArrayToByteArray(float[] fData) {
            byte[] bData = new byte[fData.Length * 4];
            for (int i = 0; i < fData.Length; i++) {
                BitConverter.GetBytes(fData[i]).CopyTo(bData, i * 4);
            }
            return bData;
        }

        public static float[] ByteArrayToFloatArray(byte[] bData) {
            // Integer division drops any trailing partial group: 10 bytes yield 2 floats, and the
            // last 2 bytes are ignored. ByteArrayToUshortArray does the same with pairs.
            float[] fData = new float[bData.Length / 4];
            for (int i = 0; i < fData.Length; i++) {
                fData[i] = BitConverter.ToSingle(bData, i * 4);
            }
            return fData;
        }

        public static UInt16[] ByteArrayToUshortArray(byte[] bData) {
            UInt16[] uData = new UInt16[bData.Length / 2];
            for (int i = 0; i < uData.Length; i++) {
                uData[i] = BitConverter.ToUInt16(bData, i * 2);
            }
            return uData;
        }
    }
}
