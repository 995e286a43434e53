namespace BendLibrary.Events {
    /// <summary>
    /// Argumente des Ereignisses "Dialog geschlossen": welcher Dialog (Bitmaske) geschlossen wurde
    /// </summary>
    public class DialogClosedEventArgs : System.EventArgs {
        public int dialog;

        public DialogClosedEventArgs(int dialog) {
            this.dialog = dialog;
        }
    }
}
