namespace Quaneno.NorriTec.Core
{
    /// <summary>
    /// The four trigger flags on their own, used as the second trigger mode of pins. All start
    /// false.
    /// </summary>
    public class DefaultTriggerOption : ITriggerOption
    {
        /// <summary>
        /// Hold
        /// </summary>
        protected bool isHold;

        /// <summary>
        /// irretrigger
        /// </summary>
        protected bool isIrretrigger;

        /// <summary>
        /// 边沿
        /// </summary>
        protected bool isEdge;

        /// <summary>
        /// fast
        /// </summary>
        protected bool isFast;

        #region ITriggerOption 成员

        /// <summary>
        /// Hold
        /// </summary>
        public bool IsHold
        {
            get { return isHold; }
            set { isHold = value; }
        }

        /// <summary>
        /// irretrigger
        /// </summary>
        public bool IsIrretrigger
        {
            get { return isIrretrigger; }
            set { isIrretrigger = value; }
        }

        /// <summary>
        /// 边沿
        /// </summary>
        public bool IsEdge
        {
            get { return isEdge; }
            set { isEdge = value; }
        }

        /// <summary>
        /// fast
        /// </summary>
        public bool IsFast
        {
            get { return isFast; }
            set { isFast = value; }
        }

        #endregion
    }
}
