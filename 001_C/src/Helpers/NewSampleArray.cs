using System;

namespace BendLibrary.Helpers {
    public class NewSampleArray {
        #region private variables

        private int flag_;
        private int numberOfRecords_;
        private string shortName_;
        private string chargeName_;
        private double radius_;

        private int numberOfMeasures_;
        private int numberOfBends_;
        private double[] targetAngles_;
        private string[] measureNames_;
        private NewSample[] measureValues_;

        #endregion
        #region public variables

        /// <summary>
        /// Flag kann nur bei Positionsmessungen auf 2 gesetzt sein. 
        /// Dies Zeigt an, dass keine Rückblickpunkte zur Berechnung zur Verfügung stehen
        /// und dass diese in den Messwerten extrapoliert werden sollen.
        /// </summary>
        public int flag {
            get { return flag_; }
            set { flag_ = value; }
        }

        /// <summary>
        /// Die Anzahl von Datensätzen, die eine Winkelmessung bestehend aus einer Winkelmessung pro Bogen und Profilmessung enthält
        /// </summary>
        public int numberOfRecords {
            get { return numberOfRecords_; }
            set { numberOfRecords_ = value; }
        }

        /// <summary>
        /// Kurzbezeichnung des Bauteils
        /// </summary>
        public string shortName {
            get { return shortName_; }
            set { shortName_ = value; }
        }

        /// <summary>
        /// Radius des Bauteils
        /// </summary>
        public double radius {
            get { return radius_; }
            set { radius_ = value; }
        }

        /// <summary>
        /// Name der Charge oder Serie, zu der das hier erfasste Bauteil zugehörig ist
        /// </summary>
        public string chargeName {
            get { return chargeName_; }
            set { this.chargeName_ = value; }
        }

        /// <summary>
        /// Anzahl Messungen (z.B. Profildurchmesser und Winkel)
        /// als Erhöhung wird ein array mit leerer Werten groß genug generiert
        /// als Verringerung der Anzahl wird die Datenstruktur verkürzt auf die designierte Anzahl
        /// </summary>
        public int numberOfMeasures {
            get { return numberOfMeasures_; }
            set {
                if (value >= 0) {
                    string[] newNames = new string[value];
                    for (int i = 0; i < value; i++)
                        newNames[i] = "";

                    NewSample[] newValues = new NewSample[value];
                    for (int i = 0; i < value; i++)
                        newValues[i] = new NewSample(this.numberOfBends_ + 2);

                    int size = value > this.numberOfMeasures_ ? this.numberOfMeasures_ : value;

                    for (int i = 0; i < size; i++) {
                        newNames[i] = this.measureNames_[i];
                        newValues[i] = this.measureValues_[i];
                    }
                    this.measureNames_ = newNames;
                    this.measureValues_ = newValues;
                    this.numberOfMeasures_ = value;
                }
            }
        }

        /// <summary>
        /// Anzahl der Bögen / Biegungsvorgänge, jeder Biegevorgang besitzt pro Profilmessung einen eigenen Messwert.
        /// dieser einzelne Wert besteht aus einer X, Y, Z Angabe zum Messpunkt.
        /// als Erhöhung wird ein array mit leerer Werten groß genug generiert
        /// als Verringerung der Anzahl wird die Datenstruktur verkürzt auf die designierte Anzahl
        /// </summary>
        public int numberOfBends {
            get { return numberOfBends_; }
            set {
                if (value >= 0) {
                    double[] newAngles = new double[value];
                    for (int i = 0; i < value; i++)
                        newAngles[i] = 0.0;

                    NewSample[] newValues = new NewSample[this.numberOfMeasures_];
                    for (int i = 0; i < this.numberOfMeasures_; i++)
                        newValues[i] = new NewSample(value + 2);

                    int size = value > this.numberOfBends_ ? this.numberOfBends_ : value;

                    for (int i = 0; i < size; i++) {
                        newAngles[i] = this.targetAngles_[i];
                    }
                    for (int i = 0; i < this.numberOfMeasures_; i++)
                        newValues[i] = this.measureValues_[i].copyToNewSample(value + 2);

                    this.targetAngles_ = newAngles;
                    this.measureValues_ = newValues;
                    this.numberOfBends_ = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Des Sollbiegewinkel für einen Bogen wird gesetzt, ist der Index nicht im Array vorhanden wird false zurückgegeben
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        /// <param name="value">Wert des zu setztenden Sollbiegewinkels</param>
        public bool setTargetAngle(int which, double value) {
            if(which < this.numberOfBends_ && which >= 0)  {
                this.targetAngles_[which] = value;
                return true;
            } else 
                return false;
        }

        /// <summary>
        /// Sollbiegewinkels für einen Bogen wird abgefragt, ist der Index nicht vorhanden wird null zurückgegeben
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        public double getTargetAngle(int which) {
            if (which < this.numberOfBends_ && which >= 0) { 
                return this.targetAngles_[which];
            } else
                return 0.0;
        }

        /// <summary>
        /// Setzt den Namen für einen Datensatz, der zu erfasst werden soll
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        /// <param name="name">Name des zu setztenden Erfassungsparameters</param>
        public bool setMeasureName(int which, string name) {
            if (which < this.numberOfMeasures_ && which >= 0) {
                this.measureNames_[which] = string.Copy(name);
                return true;
            } else
                return false;
        }

        /// <summary>
        /// gibt den eindeutigen angepassten Bezeichner zurück
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        public string getMeasureName(int which) {
            if (which < this.numberOfMeasures_ && which >= 0) {
                return string.Copy(this.measureNames_[which]);
            } else
                return "";
        }

        /// <summary>
        /// Nimmt ein Array aus Messungen pro Index in Bögen für einen Datensatz
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        /// <param name="points">Array von Messungen für einen Datensatz je Index in Bögen</param>
        /// <returns>success of action</returns>
        public bool setMeasureValues(int which, NewSample points) {
            if (which < this.numberOfMeasures_ && which >= 0) {
                this.measureValues_[which] = points;
                return true;
            } else
                return false;
        }

        /// <summary>
        /// gibt das Array aus Messungen pro Index eines Datensatzes zurück
        /// </summary>
        /// <param name="which">gibt den Index der anzupassenden Größe an</param>
        public NewSample getMeasureValues(int which) {
            if (which < this.numberOfMeasures_ && which >= 0) {
                return this.measureValues_[which];
            } else
                return null;
        }


        /// <summary>
        /// Massive Verarbeitung durch Reflection möglcih
        /// </summary>
        public NewSampleArray() {
            this.flag_ = 1;
            this.numberOfRecords_ = 1;
            this.shortName_ = "";
            this.radius_ = 0.000;
            this.chargeName_ = "";

            this.numberOfMeasures_ = 0;
            this.numberOfBends_ = 0;
            this.targetAngles_ = new double[0];
            this.measureNames_ = new string[0];
            this.measureValues_ = new NewSample[0];
        }
        /// <summary>
        /// Erzeugt eine tiefe Kopie dieser Datenstruktur
        /// </summary>
        public NewSampleArray copy() {
            NewSampleArray result = new NewSampleArray();
            // copy regular simple variables 
            result.flag = this.flag_;
            result.numberOfRecords = this.numberOfRecords_;
            result.shortName = this.shortName_;
            result.radius = this.radius_;
            result.chargeName = this.chargeName_;
            result.numberOfMeasures = this.numberOfMeasures_;
            result.numberOfBends = this.numberOfBends_;
            // copy angles 
            for (int bend = 0; bend < result.numberOfBends; bend++) {
                result.setTargetAngle(bend, this.targetAngles_[bend]);
            }
            // copy measures
            int count = result.numberOfMeasures;
            int measureDim = result.numberOfBends + 2;
            for (int meas = 0; meas < count; meas++) {
                int i;
                // copy names
                result.setMeasureName(meas, this.measureNames_[meas]);

                // copy all measure points
                NewSample x = new NewSample(measureDim);
                for (i = 0; i < measureDim; i++)
                    x.setMeasurePoint(i, this.measureValues_[meas].getMeasurePoint(i));
                result.setMeasureValues(meas, x);
            }
            return result;
        }

    }
}
