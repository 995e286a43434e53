using System.Text;

namespace BendLibrary.IO {
    public class StringFormater {
        /// <summary>
        /// converts a given double to a formated string with a fixed length
        /// here you can modify the amount of digits that are used to display
        /// </summary>
        /// <param name="dataValue">value to convert</param>
        /// <param name="Length">fixed width of the string</param>
        /// <param name="digitsLeft">amount of decimals before the comma</param>
        /// <param name="digitsRight">amount of decimals after the comma</param>
        /// <returns>result string, null if the format or the value does not fit into the length</returns>
        public static string doubleToString(double dataValue, int Length, int digitsLeft, int digitsRight) {
            if (digitsLeft + digitsRight + 2 > Length) {
                return null;
            }
            StringBuilder sbFormat = new StringBuilder("{0:", Length + 3);
            for (int i = 0; i < digitsLeft - 1; i++) {
                sbFormat.Append("#");
            }
            if (digitsLeft > 0) {
                sbFormat.Append("0");
            }
            sbFormat.Append(".");
            for (int i = 0; i < digitsRight; i++) {
                sbFormat.Append("0");
            }
            sbFormat.Append("}");

            string result = string.Format(Config.Constants.english, sbFormat.ToString(), dataValue);
            if (result.Length > Length) {
                return null;
            } else {
                result = new string(' ', (Length - result.Length)) + result;
                return result;
            }
        }

        /// <summary>
        /// converts a given double to a string with up to Length optional digits and no decimals
        /// </summary>
        /// <param name="dataValue">value to convert</param>
        /// <param name="Length">max length of output</param>
        /// <returns>result string, null if it is longer than Length</returns>
        public static string doubleToString(double dataValue, int Length) {
            StringBuilder sbFormat = new StringBuilder("{0:", Length + 4);
            for (int i = 0; i < Length; i++) {
                sbFormat.Append("#");
            }
            sbFormat.Append("}");
            string result = string.Format(Config.Constants.english, sbFormat.ToString(), dataValue);
            if (result.Length > Length) {
                return null;
            } else {
                return result;
            }
        }
    }
}
