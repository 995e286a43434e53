using System;
using BendLibrary.Data;
using BendLibrary.Helpers;

namespace BendLibrary.IO {
    public enum PaddingStyle { PadLeft, PadRight, DontPad };

    public class StringExporter {

        #region Hilfsfunktion(en)

        /// <summary>
        /// A count of zero or less writes nothing, so a value wider than its field is written in
        /// full and shifts every later column.
        /// </summary>
        private static void fillWithSpace(System.IO.StreamWriter sw, int count) {
            for (int i = 0; i < count; i++)
                sw.Write(" ");
        }

        #endregion
        #region RBPARAM0

        public static void writeRBPARAM0(System.IO.StreamWriter sw) {
            // Writes only the signature; the caller adds any line break.
            writeToStream(0, 10, PaddingStyle.PadRight, Config.Constants.english, sw);
        }

        #endregion

        public static void writeRBPARAM1(NewSampleArray data, System.IO.StreamWriter sw) {
            System.Globalization.CultureInfo ci = Config.Constants.english;

            writeToStream(1, 10, PaddingStyle.PadRight, ci, sw); // Signatur 
            sw.WriteLine();
            writeToStream(data.numberOfRecords, 10, PaddingStyle.PadRight, ci, sw); // Anzahl Records in Datei
            sw.WriteLine();
            // shortName is written neither trimmed nor cut, so a name longer than 10 characters
            // widens this line.
            writeToStream(data.shortName, 10, PaddingStyle.PadRight, sw); // Bezeichner des Rohres (Kurztext)
            sw.WriteLine();
            // "####0.000" gives at least one integer digit and three decimals, e.g. 12.3456
            // becomes "12.346", written after 4 spaces.
            writeToStream(data.radius, 10, PaddingStyle.PadLeft, "####0.000", ci, sw); // Radius des Rohres
            sw.WriteLine();
            writeToStream(data.chargeName, 20, PaddingStyle.PadRight, sw); // Produktions-Ordernummer
            sw.WriteLine();
            writeToStream(data.numberOfMeasures, 10, PaddingStyle.PadRight, ci, sw); // Anzahl Einzelmessungen (3=Durchmesser(x&y), 1=Winkel --> 4 Messungen)
            sw.WriteLine();
            writeToStream(data.numberOfBends, 10, PaddingStyle.PadRight, ci, sw); // Anzahl der Bögen pro Einzelmessung
            sw.WriteLine();

            for (int i = 0; i < data.numberOfBends; i++) {
                // Five decimals, e.g. 90 becomes "90.00000", written after 2 spaces.
                writeToStream(data.getTargetAngle(i), 10, PaddingStyle.PadLeft, "##0.00000", ci, sw); // Sollbiegewinkel in Bogen(1..NumBend) [°]
                sw.WriteLine();
            }

            for (int step = 0; step < data.numberOfMeasures; step++) {

                double x, y, z;
                string xs, ys, zs;

                sw.WriteLine(data.getMeasureName(step));
                // Writes numberOfBends + 2 points per step; indexes beyond that sample's numPoints
                // come back as (0, 0, 0).
                for (int i = 0; i < data.numberOfBends + 2; i++) {
                    xyz temp = data.getMeasureValues(step).getMeasurePoint(i);
                    x = temp.x;
                    y = temp.y;
                    z = temp.z;

                    // The exact value -999999.0 is written as 0.000; any other value is written
                    // unchanged.
                    xs = String.Format(ci, "{0:####0.000}", (x == -999999.0 ? 0.0 : x));
                    ys = String.Format(ci, "{0:####0.000}", (y == -999999.0 ? 0.0 : y));
                    zs = String.Format(ci, "{0:####0.000}", (z == -999999.0 ? 0.0 : z));

                    // Each coordinate is right-aligned in 10 characters, giving three 10-wide
                    // columns per line.
                    fillWithSpace(sw, 10 - xs.Length);
                    sw.Write(xs);
                    fillWithSpace(sw, 10 - ys.Length);
                    sw.Write(ys);
                    fillWithSpace(sw, 10 - zs.Length);
                    sw.Write(zs);
                    sw.WriteLine();
                }
            }
        }

        /// <summary>
        /// Schreibt den Block RBPARAM2 mit Bauteil, Radius, Index der Biegekurve und den Winkeln je Bogen in den Stream
        /// </summary>
        /// <param name="curveType">Index der Biegekurve</param>
        /// <param name="geometryName">shortlabel des Bauteils</param>
        /// <param name="geometryRadius">Radius des Bauteils</param>
        /// <param name="angleArray">Abmessungen jedes Bogens</param>
        /// <param name="sw">Datei Stream, die zur Ausgabe verwendet wird</param>
        public static void writeRBPARAM2(int curveType, string geometryName, double geometryRadius, double[,] angleArray, System.IO.StreamWriter sw) {
            writeToStream(2, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Signatur 
            sw.WriteLine();
            writeToStream(geometryName, 10, PaddingStyle.PadRight, sw); // Bezeichner des Rohres (Kurztext)
            sw.WriteLine();
            writeToStream(geometryRadius, 10, PaddingStyle.PadLeft, "####0.000", Config.Constants.english, sw); // Radius des Rohres
            sw.WriteLine();
            writeToStream(curveType, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Index der Biegekurve
            sw.WriteLine();
            // The row count of angleArray; each row must have at least two columns, or the loop
            // throws.
            writeToStream(angleArray.GetLength(0), 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Anzahl wie viele TIC Bögen folgen
            sw.WriteLine();
            for (int i = 0; i < angleArray.GetLength(0); i++) {
                writeToStream(angleArray[i, 0], 10, PaddingStyle.PadLeft, "##0.00000", Config.Constants.english, sw); // Winkel je Bogen
                writeToStream(angleArray[i, 1], 10, PaddingStyle.PadLeft, "##0.00000", Config.Constants.english, sw); // Winkel je Bogen
                sw.WriteLine();
            }
        }

        public static bool writeRBPARAM3(DataBase source, int firstIndex, int lastIndex, System.IO.StreamWriter sw) {
            int Count = lastIndex - firstIndex + 1;
            int Links = 3;
            // Only the size of the range is checked, so firstIndex and lastIndex must themselves
            // be valid indexes into allGeometries. On false, nothing has been written.
            if (Count > 0 && Count <= source.allGeometries.Count) {

                writeToStream(3, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Signatur
                sw.WriteLine();
                // Each geometry adds Links lines, e.g. 4 geometries give 12.
                writeToStream(Count * Links, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Anzahl hier folgender Rohre * TIC_Links
                sw.WriteLine();

                string format = "##0.00000";
                for (int k = firstIndex; k < lastIndex + 1; k++) {
                    for (int i = 0; i < Links; i++) {
                        // Indexes in the file are 1-based for both the part and the link.
                        writeToStream(k + 1, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // Bauteilenindex
                        writeToStream(i + 1, 10, PaddingStyle.PadRight, Config.Constants.english, sw); // TIC Struktur Verbindung
                        // Every entry in the range must be a PipeGeometry whose AWU and AWO hold
                        // at least Links values.
                        writeToStream(((PipeGeometry)source.allGeometries[k]).AWU[i], 10, PaddingStyle.PadLeft, format, Config.Constants.english, sw); // Winkel je Bogen
                        writeToStream(((PipeGeometry)source.allGeometries[k]).AWO[i], 10, PaddingStyle.PadLeft, format, Config.Constants.english, sw); // Winkel je Bogen
                        sw.WriteLine();
                    }
                }
                return true;
            } else
                return false;
        }

        /// <summary>
        /// generische Variante zur Ausgabe der PipeGeometrien
        /// </summary>
        public static void writeRBPARAM3(DataBase source, System.IO.StreamWriter sw) { writeRBPARAM3(source, 0, source.allGeometries.Count - 1, sw); }

        /// <summary>
        /// Wandelt einen übergebenen Integer-Wert auf den Index "Length" in einen vorhandenen Stream zu schreiben. Ist der Stream-Wert kleiner als der Zählerstand für den beanspruchten Platz 
        /// wird mit einem Whitespace zum Anschluss aufgefüllt.
        /// </summary>
        public static void writeToStream(int intValue,
                                            int length,
                                            PaddingStyle pad,
                                            System.Globalization.CultureInfo ci,
                                            System.IO.StreamWriter sw) {
            // The width is measured after formatting, so a minus sign counts toward length.
            string writeValue = intValue.ToString(ci);
            if (pad == PaddingStyle.PadLeft) fillWithSpace(sw, length - writeValue.Length);
            sw.Write(writeValue);
            if (pad == PaddingStyle.PadRight) fillWithSpace(sw, length - writeValue.Length);
        }


        /// <summary>
        /// Wandelt einen übergebenen Double-Wert auf den Index "Length" in einen vorhandenen Stream zu schreiben. Ist der Stream-Wert kleiner als der Zählerstand für den beanspruchten Platz 
        /// wird mit einem Whitespace zum Anschluss aufgefüllt.
        /// </summary>
        public static void writeToStream(double doubleValue,
                                            int length,
                                            PaddingStyle pad,
                                            string format,
                                            System.Globalization.CultureInfo ci,
                                            System.IO.StreamWriter sw) {
            string writeValue = doubleValue.ToString(format, ci);
            if (pad == PaddingStyle.PadLeft) fillWithSpace(sw, length - writeValue.Length);
            sw.Write(writeValue);
            if (pad == PaddingStyle.PadRight) fillWithSpace(sw, length - writeValue.Length);
        }

        public static void writeToStream(string stringValue,
                                            int length,
                                            PaddingStyle pad,
                                            System.IO.StreamWriter sw) {
            // A null stringValue throws here, before anything is written.
            if (pad == PaddingStyle.PadLeft) fillWithSpace(sw, length - stringValue.Length);
            sw.Write(stringValue);
            if (pad == PaddingStyle.PadRight) fillWithSpace(sw, length - stringValue.Length);
        }

        /// <summary>
        /// writes all strings contained in a string array to the target file, one per line.
        /// </summary>
        public static void writeLinesToStream(string[] lines, System.IO.StreamWriter sw) {
            foreach (string line in lines)
                sw.WriteLine(line);
        }
    }
}
