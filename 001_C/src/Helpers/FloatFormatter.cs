/*
 * Builds a two-section custom numeric format string for fixed-width scientific notation, using
 * literal spaces to pad each section so both positive and negative values fill Length characters.
 */
using System;
using System.Text;

namespace BendLibrary.Helpers {
    public class FloatFormatter {

        public static string makeFormatString(int Length, int digitsRight) {
            // The negative section needs six fixed characters plus the digits, so this check keeps
            // its padding count from going below zero.
            if((digitsRight + 6) > Length)
                throw new Exception("FloatFormatter: number of digits is too small!");

            // For example, Length 12 with digitsRight 4 gives 3 spaces plus ".0000E+00", and the
            // negative side gives 2 spaces plus "-.0000E+00".
            int numSlots = Length - 5 - digitsRight;

            StringBuilder result = new StringBuilder("", (2 * Length) + 1);
            for (int i = 0; i < numSlots; i++)
                result.Append(" ");

            result.Append(".");

            for (int i = 0; i < digitsRight; i++)
                result.Append("0");

            result.Append("E+00;");
            numSlots = Length - 6 - digitsRight;

            for (int i = 0; i < numSlots; i++)
                result.Append(" ");

            result.Append("-.");

            for (int i = 0; i < digitsRight; i++)
                result.Append("0");

            result.Append("E+00;");           

            return result.ToString();

        }
    }
}
