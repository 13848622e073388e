/*
 * Event delegate in the usual sender-and-arguments shape, carrying MessageEventArgs.
 */
namespace Quaneno.QCode
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
