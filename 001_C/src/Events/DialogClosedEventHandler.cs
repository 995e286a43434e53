/*
 * Delegate type for handlers that receive a sender and DialogClosedEventArgs.
 */
namespace BendLibrary.Events {
    public delegate void DialogClosedEventHandler(object sender, DialogClosedEventArgs e);
}
