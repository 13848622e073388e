/*
 * Names the columns of the direct key grid. Name to Initial take 0 to 9 implicitly, so Busy's
 * explicit 10 follows straight on.
 */
namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    enum DirectColumns
    {
        Name,
        Mode,
        Direction,
        InputType,
        Resistor,
        Trigger,
        Connect,
        CurrentType,
        Current,
        Initial,
        Busy=10
    }
}
