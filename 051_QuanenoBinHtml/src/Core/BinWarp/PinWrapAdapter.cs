/*
 * Base decorator for pins. It holds one IPinWarp and forwards every member to it, and each member
 * is virtual so a subclass replaces only what it needs. The Ny2Binfile pin wrappers, for example,
 * replace the name and option visibility.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.UiTreeInfos;
namespace Quaneno.Bin.Html.Core.BinWarp
{
    class PinWrapAdapter : IPinWarp
    {
        IPinWarp _target;
        /// <summary>
        /// The target is stored as given. A null target makes every forwarded call throw.
        /// </summary>
        public PinWrapAdapter(IPinWarp target)
        {
            _target = target;
        }
        public virtual bool HideOption
        {
            get { return _target.HideOption; }
        }

        public virtual IResult GetExtOption(ExtOptionItem option)
        {
            return _target.GetExtOption(option);
        }

        public virtual string GetFullName()
        {
            return _target.GetFullName();
        }

        public virtual string GetName()
        {
            return _target.GetName();
        }

        public virtual IResult GetOption(OptionItem option)
        {
            return _target.GetOption(option);
        }

        public virtual PinType GetPinType()
        {
            return _target.GetPinType();
        }
    }
}
