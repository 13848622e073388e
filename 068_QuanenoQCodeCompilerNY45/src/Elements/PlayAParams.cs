/*
 * Collects the arguments of one play statement: pin operand, channel, start and end, action name,
 * and the VIOMODE and Loop flags. All of them are plain settable values with no checks.
 */
namespace Quaneno.QCode.Compiler.NY45.Elements
{
    internal class PlayAParams
    {
        Operand pinOp;

        public Operand PinOp
        {
            get { return pinOp; }
            set { pinOp = value; }
        }

        int channel;

        public int Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        /// <summary>
        /// A value of -1 means start or end was never set.
        /// </summary>
        public int start = -1;
        public int end = -1;

        string actionName = "";

        public string ActionName
        {
            get { return actionName; }
            set { actionName = value; }
        }

        bool viomode;

        public bool VIOMODE
        {
            get { return viomode; }
            set { viomode = value; }
        }

        bool loop;

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }
    }    
}
