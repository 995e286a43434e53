/*
 * Plain value struct with three double fields, C, N and D.
 */
namespace BendLibrary.Helpers {
    public struct curveCND {
        public double C;
        public double N;
        public double D;
    }
}
