/*
 * Delegate type for handlers that receive a sender and IntervalEventArgs.
 */
namespace BendLibrary.Events {
    public delegate void IntervalEventHandler(object sender, IntervalEventArgs e);
}
