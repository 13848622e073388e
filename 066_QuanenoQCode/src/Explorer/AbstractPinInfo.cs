using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// A pin of the selected body for configuration tools: the usages it may take, the usage it
    /// has now and the options set on it. Subclasses list the values each option offers.
    /// </summary>
    abstract class AbstractPinInfo : IPinInfo
    {
        private readonly List<SpecialUsage> usages = new List<SpecialUsage>();
        private readonly Dictionary<PinOptionId, QCodePinOption> options = new Dictionary<PinOptionId, QCodePinOption>();

        protected AbstractPinInfo(MicronPort port, int feet)
        {
            Port = port;
            Feet = feet;
            Usage = SpecialUsage.NONE;
        }

        public MicronPort Port { get; private set; }

        public int Feet { get; private set; }

        public IEnumerable<SpecialUsage> AvailableUsages
        {
            get { return usages; }
        }

        public SpecialUsage Usage { get; set; }

        /// <summary>
        /// A usage already listed is not added again.
        /// </summary>
        public void AddUsage(params SpecialUsage[] usage)
        {
            foreach (var u in usage)
            {
                if (!usages.Contains(u))
                {
                    usages.Add(u);
                }
            }
        }

        /// <summary>
        /// Null when the option was never set on this pin.
        /// </summary>
        public QCodePinOption this[PinOptionId id]
        {
            get
            {
                QCodePinOption option;
                return options.TryGetValue(id, out option) ? option : null;
            }
        }

        /// <summary>
        /// A later option of the same id replaces the earlier one.
        /// </summary>
        public void SetOption(QCodePinOption option)
        {
            options[option.OptionId] = option;
        }

        public abstract IEnumerable<QCodePinOption> AvailableValues(PinOptionId id);
    }
}
