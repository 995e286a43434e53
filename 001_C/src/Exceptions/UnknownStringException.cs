/*
 * Exception whose message quotes the unrecognised string passed to its constructor.
 */
using System;

namespace BendLibrary.Exceptions {
    public class UnknownStringException : System.Exception {
        public UnknownStringException(string which)
            : base("unknown string used: \"" + which + "\"") {
        }
    }
}
