/*
 * Settings holder for an IO pin, extended by NY1IO3OptionInfo and NY1IO4OptionInfo: plain get/set
 * properties over protected fields, with no checks or links between them. A new instance is an
 * input with pull-low on and output disabled; every other flag starts off, and PercentCc and
 * ConnectedType start at 0. The hold, irretrigger, edge and fast flags make the pin itself an
 * ITriggerOption, while TriggerMode2 carries a second, separate set of trigger flags.
 */
namespace Quaneno.NorriTec.Core
{
    public class DefaultIo : InputOption, ITriggerOption
    {
        protected bool isDrive;
        protected bool isHold;
        protected bool isIrretrigger;
        protected bool isInput = true;
        protected bool isPullLow = true;
        protected bool isEdge;
        protected bool isFast;
        protected bool disOutput = true;
        protected bool disCc;
        protected bool disLowLatch;
        protected int connectedType;
        protected int percentCc;

        /// <summary>
        /// Each instance gets its own DefaultTriggerOption, so two pins share one only if the same
        /// object is assigned to both; the setter also accepts null.
        /// </summary>
        protected ITriggerOption triggerMode2 = new DefaultTriggerOption();

        /// <summary>
        /// No range is enforced on this or on ConnectedType.
        /// </summary>
        public int PercentCc
        {
            get { return percentCc; }
            set { percentCc = value; }
        }

        public ITriggerOption TriggerMode2
        {
            get { return triggerMode2; }
            set { triggerMode2 = value; }
        }

        public bool DisCc
        {
            get { return disCc; }
            set { disCc = value; }
        }

        public bool DisOutput
        {
            get { return disOutput; }
            set { disOutput = value; }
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

        public int ConnectedType
        {
            get { return connectedType; }
            set { connectedType = value; }
        }
    }
}
