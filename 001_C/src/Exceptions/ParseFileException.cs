using System;

namespace BendLibrary.Exceptions {
    public class ParseFileException : System.Exception {
        #region  Felder 
        public int errorLine = 1; // Zeile des Fehlers 
        public string general = ""; // String der Exception 
        public string file = ""; // zu prüfende Datei
        public string hint = ""; // Hinweis Text 
        private string message_ = ""; // zusammengesetzte MEssage an das Programm 
        private string[] list_ = { }; // nach Zeilenumbrüchen zerlegte Message 

        #endregion 

        #region  Standardkonstruktoren 

        public ParseFileException() { }
        public ParseFileException(string message) : base(message) { }

        #endregion

        #region  Erweiterte Funktionen 

        public void setNewParameters(string general, string file, int errorLine, string hint) {
            this.general = general;
            this.file = file;
            this.errorLine = errorLine;
            this.hint = hint;
            rebuildMessage();
        }

        public void rebuildMessage() {
            // Both message_ and list_ stay empty until rebuildMessage runs, and later writes to
            // the public fields show up only after it runs again.
            this.message_ = "Auslöser:\n" + general + "\n"
                + "Fehler in Datei:\n" + file + "\n"
                + "Fehler in Zeile:\n" + errorLine.ToString() + "\n"
                + "Hinweis:\n" + hint + "\n\n"
                + "weitere Information:\n" + this.Message + "\n";
            // Split keeps at most 100 entries, so from the 100th line on, all text stays in the
            // last entry with its line breaks.
            this.list_ = message_.Split(new char[] { '\n' }, 100);
        }

        /// <summary>
        /// Die übergebene Meldung ist ein Array mit allen Ausgabestrings nach Zeilenumbrüchen aufgenommen und getrennt 
        /// </summary>
        /// <returns>Ausgabestring in gesplitteter Form, jeder Eintrag in einem Array ist bereits vor dem Aufruf von der Methode</returns>
        public string[] getMessage() {
            return this.list_;
        }

        /// <summary>
        /// Die übergebene Meldung ist nicht geordnet, sondern bereitgestellt in einem String, bei dem die Zeilenumbrüche noch enthalten sind.
        /// Zu beachten ist z.B. für Ausgabe in Label Felder, dass dort keine Zeilenumbrüche durchgeführt werden.
        /// </summary>
        public string getMessageString() {
            // A new string instance is returned, so callers never share message_.
            return string.Copy(this.message_);
        }
        #endregion
    }
}
