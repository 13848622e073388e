/*
 * Declares an empty subclass of BaseOptionRegister with no members of its own.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    class Map_Null_OptionRegister : BaseOptionRegister
    {
    }
}
