using System;

namespace BendLibrary.Helpers {
    /// <summary>
    /// Value type, so assigning or returning an xyz copies all three coordinates.
    /// </summary>
    public struct xyz {
        public double x;
        public double y;
        public double z;

        public xyz(double x, double y, double z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class NewSample {
        /// <summary>
        /// Die anzahl an Messpunkten zu Beschreibung für ein Profil.
        /// Eine eindeutige Zuordnung der einzelnen Punkte erfolgt in diesem zusammenhang nicht,
        /// dies wird in den darauf zugreifenden Funktionen ermittelt. 
        /// </summary>
        public int numPoints;
        /// <summary>
        /// Ein Array aus Koordinaten aus XYZ Messungen.
        /// Heißt für x Bögen, überstand rechts vom Bogen 1 + Basepoint), 
        /// Standort Bogen 1, ... Standort Bogen x, 
        /// Überstand und Basepoint links (x + 3)
        /// </summary>
        private xyz[] measureCoords;

        /// <summary>
        /// Legt ein Profil mit numPoints Messpunkten an, alle Punkte stehen auf (0, 0, 0).
        /// </summary>
        public NewSample(int numPoints) {
            this.numPoints = numPoints;
            // A struct array, so every element starts at (0, 0, 0) with no further setup.
            this.measureCoords = new xyz[numPoints];
        }

        #region Public Functions for get & set measure coords

        /// <summary>
        /// Es wird eine Kopie des am Messpunkt hinterlegten X, Y und Z Wertes zurückgegeben.
        /// </summary>
        /// <param name="which">Gibt den Gewünschten Messpunkt im entsprechenden Array an</param>
        /// <returns>return the value of the entry. if the index is out of range (0, 0, 0) is returned</returns>
        public xyz getMeasurePoint(int which) {
            // An out-of-range index is not an error; it returns (0, 0, 0), which callers cannot
            // tell apart from a stored zero point.
            if (which < numPoints && which >= 0) {
                xyz result = new xyz();
                result.x = measureCoords[which].x;
                result.y = measureCoords[which].y;
                result.z = measureCoords[which].z;
                return result;
            } else {
                return new xyz();
            }
        }

        /// <summary>
        /// Es wird der übergebene Wert am Messpunkt hinterlegt.
        /// </summary>
        /// <param name="which">Gibt den Gewünschten Messpunkt im entsprechenden Array an</param>
        /// <param name="value">designated X, Y and Z value</param>
        /// <returns>false if the index is out of range</returns>
        public bool setMeasurePoint(int which, xyz value) {
            // Returns false for an out-of-range index and leaves the sample unchanged.
            if (which < numPoints && which >= 0) {
                measureCoords[which] = value;
                return true;
            } else
                return false;
        }



        /// <summary>
        /// Es werden die übergebenen X, Y und Z Werte am Messpunkt hinterlegt.
        /// </summary>
        /// <param name="which">Gibt den Gewünschten Messpunkt im entsprechenden Array an</param>
        /// <param name="x">designated X value</param>
        /// <param name="y">designated Y value</param>
        /// <param name="z">designated Z value</param>
        /// <returns>false if the index is out of range</returns>
        public bool setMeasurePoint(int which, double x, double y, double z) {
            if (which < numPoints && which >= 0) {
                // Array elements are variables, so these writes change the stored point, not a
                // copy.
                measureCoords[which].x = x;
                measureCoords[which].y = y;
                measureCoords[which].z = z;
                return true;
            } else
                return false;
        }

        #endregion

        /// <summary>
        /// Generates a copy of this instance of NewSample and sets the new dimension of the array to the designated value.
        /// </summary>
        /// <param name="num_points">designated new dimension of the array</param>
        /// <returns>deep copy of the instance</returns>
        public NewSample copyToNewSample(int num_points) {
            NewSample result = new NewSample(num_points);
            // Copies min(num_points, numPoints) points. For example, 5 points copied into 8 leave
            // points 5 to 7 at (0, 0, 0). Since xyz is a struct, the new sample shares no data
            // with this one.
            for (int i = 0; i < num_points && i < this.numPoints; i++) {
                result.measureCoords[i] = this.measureCoords[i];
            }
            return result;
        }
    }
}
