namespace BendLibrary.Events {
    /// <summary>
    /// Argumente des Ereignisses "Intervall geändert": die neuen Intervallgrenzen in Grad
    /// </summary>
    public class IntervalEventArgs : System.EventArgs {
        private double leftBorder_;
        private double rightBorder_;

        public IntervalEventArgs(double left, double right) {
            leftBorder_ = left;
            rightBorder_ = right;
        }

        public double LeftBorder {
            get { return leftBorder_; }
        }

        public double RightBorder {
            get { return rightBorder_; }
        }
    }
}
