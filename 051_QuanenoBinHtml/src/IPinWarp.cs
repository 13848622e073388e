/*
 * A pin view, with names, pin type and a hide flag, that answers option lookups.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html
{
    interface IPinWarp: IGetOptionable
    {
        bool HideOption { get; }

        string GetName();
        string GetFullName();
        PinType GetPinType();
    }
}
