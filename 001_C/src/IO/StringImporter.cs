/*
 * Reads values from a StreamReader either as fixed-width fields of a given character count or as
 * whole lines, and hands them back through out parameters as int, double or string. Fixed-width
 * reads advance the reader by exactly the characters they take, so callers must read fields in the
 * order they appear in the file. In save mode text is tried against two cultures and failure
 * yields zero and false. Without save mode the parse methods throw on bad text.
 */
using System;
using BendLibrary.Helpers;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

namespace BendLibrary.IO {
    public class StringImporter {
        /// <summary>
        /// Legt ein Array für 10 Datenblöcke an, aus dem Stream wird dabei nichts gelesen.
        /// </summary>
        public static bool readFromStream(out NewSampleArray[] data, System.IO.StreamReader sr) {
            // Only allocates ten null slots; nothing is consumed from the reader.
            int numBlocks = 10;
            data = new NewSampleArray[numBlocks];



            return true;
        }



        /// <summary>
        /// Die Eingabedatei wird an der momentanen Position um den designierten Index vorgestreckt
        /// dieser Wert wird an der designierten Position für einen Integerwert umgewandelt.
        /// Beim Speichern im Textformat sind Kommawerte auch im integer Format möglich
        /// </summary>
        /// <param name="intValue">übergebender Wertespeicher des Integerwertes</param>
        /// <param name="length">Anzahl an erlaubten Einträgen an der betreffenden Stelle in der Textdatei</param>
        /// <param name="saveMode">Kennzeichen, ob ein Floatwert abgeschnitten wird, oder beim lesen auf ein Integerformat auflaufen soll</param>
        /// <param name="sr">Datei reader, der die eingegebene Datei öffnet</param>
        public static bool readFromStream(out int intValue,
                                            int length,
                                            bool saveMode,
                                            System.IO.StreamReader sr) {
            // Takes up to length characters from the current position, padding spaces included. If
            // the stream ends early, the unfilled slots stay '\0' and become part of the parsed
            // text.
            char[] work = new char[length];
            sr.Read(work, 0, length);
            string result = new string(work);

            if (saveMode) {
                double temp;
                // Tries Config.Constants.german first, then english. With a culture whose decimal
                // separator is a comma, "1,5" succeeds on the first try. "1.5" fails there because
                // NumberStyles.Float does not allow group separators, and it is then parsed by the
                // second culture.
                if (!double.TryParse(result, System.Globalization.NumberStyles.Float, Config.Constants.german, out temp) &&
                    !double.TryParse(result, System.Globalization.NumberStyles.Float, Config.Constants.english, out temp)){
                    
                    intValue = 0;
                    return false;
                }
                
                // The cast truncates toward zero: "3.9" gives 3 and "-3.9" gives -3.
                intValue = (int)temp;
                return true;

            } else {
                // int.Parse uses the current culture and throws on text such as "3.0", so only
                // save mode accepts values with decimals.
                intValue = int.Parse(result);
                return true;
            }
        }
        
        public static bool readFromStream(out double doubleValue,
                                            int length,
                                            bool saveMode,
                                            System.IO.StreamReader sr) {
            char[] work = new char[length];
            sr.Read(work, 0, length);
            string result = new string(work);

            if (saveMode) {
                double temp;
                if (!double.TryParse(result, System.Globalization.NumberStyles.Float, Config.Constants.german, out temp) && 
                    !double.TryParse(result, System.Globalization.NumberStyles.Float, Config.Constants.english, out temp)){
                    
                    doubleValue = 0;
                    return false;
                }
                
                doubleValue = temp;
                return true;

            } else {
                // Parses with the current thread culture, so the result depends on machine
                // settings. Bad text throws instead of returning false.
                doubleValue = double.Parse(result);
                return true;
            }
        }

        public static void readFromStream(out double doubleValue,
                                            int length,
                                            System.Globalization.CultureInfo ci,
                                            System.IO.StreamReader sr) {
            char[] work = new char[length];
            sr.Read(work, 0, length);
            string result = new string(work);

            // The caller fixes the culture here, and a parse error throws instead of being
            // reported through a return value.
            doubleValue = double.Parse(result, NumberStyles.Float, ci);
        }

        public static bool readFromStream(out string stringValue, int length, StreamReader sr) {
            char[] work = new char[length];
            sr.Read(work, 0, length);
            // Always succeeds; padding spaces are kept, not trimmed.
            stringValue = new string(work);
            return true;
        }
        
        public static void readLineFromStream(out string stringValue, int maxLength, StreamReader sr) {
            string work = sr.ReadLine();
            // Anything past maxLength characters on the line is dropped.
            if (work.Length > maxLength) work = work.Substring(0, maxLength);
            stringValue = work;
        }

        public static bool readLineFromStream(out int intValue, 
                                                int maxLength,
                                                bool saveMode,
                                                System.IO.StreamReader sr) {
            // Consumes the whole line, including any padding, before parsing it.
            string work = sr.ReadLine();

            if (saveMode) {
                double temp;
                if (!double.TryParse(work, NumberStyles.Float, Config.Constants.german, out temp) &&
                    !double.TryParse(work, NumberStyles.Float, Config.Constants.english, out temp)){
                    
                    intValue = 0;
                    return false;
                }
                
                intValue = (int)temp;
                return true;

            } else {
                intValue = int.Parse(work);
                return true;
            }
        }

        public static bool readLineFromStream(out double doubleValue,
                                            int maxLength,
                                            bool saveMode,
                                            System.IO.StreamReader sr) {
            string work = sr.ReadLine();

            if (saveMode) {
                double temp;
                if (!double.TryParse(work, NumberStyles.Float, Config.Constants.german, out temp) &&
                    !double.TryParse(work, NumberStyles.Float, Config.Constants.english, out temp)){
                    
                    doubleValue = 0;
                    return false;
                }
                
                doubleValue = temp;
                return true;

            } else {
                doubleValue = double.Parse(work);
                return true;
            }
        }

        public static void readLineFromStream(out double doubleValue,
                                            int maxLength,
                                            System.Globalization.CultureInfo ci,
                                            System.IO.StreamReader sr) {

            string work = sr.ReadLine();

            // Like the fixed-width variant, but parses the entire line with the given culture.
            doubleValue = double.Parse(work, NumberStyles.Float, ci);
        }

        /* This function reads all the lines in a single string at once. */
        public static string[] readLinesFromStream(StreamReader sr) {
            // Splitting at '\n' into at most numLines + 1 parts keeps every part. For "a\r\nb\n"
            // the count is 2, giving ["a\r", "b", ""]. Carriage returns stay attached to lines,
            // and a trailing newline adds an empty last entry.
            int numLines = 0; 
            string all = sr.ReadToEnd();
            foreach (char letter in all.ToCharArray()) {
                if (letter == '\n')
                    numLines++;
            }

            /* seperate the string info all the parts devievedd by the return signs and return the result */
            return all.Split(new char[] { '\n' }, numLines + 1);
        }
    }
}
