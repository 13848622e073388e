/*
 * Settings holder for an OKY key pin, extended by NY1Oky1OptionInfo and NY1Oky2OptionInfo: plain
 * get/set properties over protected fields. A new instance is an input with pull-low on and output
 * disabled, with every other flag off and PercentCc at 0. Unlike DefaultIo it has no CC-disable
 * flag, connection type or second trigger option, so the derived classes declare DisCc and
 * TriggerMode2 themselves.
 */
namespace Quaneno.NorriTec.Core
{
    public class DefaultOky : InputOption, ITriggerOption
    {
        protected bool isDrive;
        protected bool isHold;
        protected bool isIrretrigger;
        protected bool isInput = true;
        protected bool isPullLow = true;
        protected bool isEdge;
        protected bool isFast;
        protected bool disOutput = true;
        protected bool disLowLatch;
        protected int percentCc;

        public bool DisOutput
        {
            get { return disOutput; }
            set { disOutput = value; }
        }

        /// <summary>
        /// No range is enforced on set.
        /// </summary>
        public int PercentCc
        {
            get { return percentCc; }
            set { percentCc = value; }
        }

        public bool IsDrive
        {
            get { return isDrive; }
            set { isDrive = value; }
        }

        public bool IsInput
        {
            get { return isInput; }
            set { isInput = value; }
        }

        public bool IsPullLow
        {
            get { return isPullLow; }
            set { isPullLow = value; }
        }

        public bool DisLowLatch
        {
            get { return disLowLatch; }
            set { disLowLatch = value; }
        }

        public bool IsHold
        {
            get { return isHold; }
            set { isHold = value; }
        }

        public bool IsIrretrigger
        {
            get { return isIrretrigger; }
            set { isIrretrigger = value; }
        }

        public bool IsEdge
        {
            get { return isEdge; }
            set { isEdge = value; }
        }

        public bool IsFast
        {
            get { return isFast; }
            set { isFast = value; }
        }
    }
}
