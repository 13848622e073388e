/*
 * Holds one pin's channel, which stays null until a caller assigns one.
 */
using Quaneno.Action.Core;
using Quaneno.Core;

namespace Quaneno.Action.ActionConverter
{
    public class TelteNixPin
    {
        public IChannel Channel { get; set;} = null;
    }
}
