/*
 * PinWrapAdapter wraps another IPinWarp and forwards each member to it unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    /// <summary>
    /// Every member is a virtual pass-through. A subclass can override only the calls it wants to
    /// change and let the rest reach the wrapped pin.
    /// </summary>
    class PinWrapAdapter : IPinWarp, IGetOptionable
    {
        private IPinWarp _target;

        public PinWrapAdapter(IPinWarp target)
        {
            _target = target;
        }

        public virtual bool HideOption => _target.HideOption;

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
