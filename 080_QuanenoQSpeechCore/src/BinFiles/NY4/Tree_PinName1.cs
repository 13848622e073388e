/*
 * Four parallel tables keyed by the same eight PinType values, A_0 to A_3 and B_0 to B_3.
 * Tree_PinName1 and Tree_PinName2 give two text names per pin. Tree_PinName3 numbers the pins 1 to
 * 8 in that order and can map a number back to its pin. Tree_PinName4 gives each pin's index
 * within its A or B group.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_PinName1 : Dictionary<PinType, string>
    {
        public Tree_PinName1()
        {
            this[PinType.A_0] = "PA.0";
            this[PinType.A_1] = "PA.1";
            this[PinType.A_2] = "PA.2";
            this[PinType.A_3] = "PA.3";
            this[PinType.B_0] = "PB.0";
            this[PinType.B_1] = "PB.1";
            this[PinType.B_2] = "PB.2";
            this[PinType.B_3] = "PB.3";
        }
    }

    class Tree_PinName2 : Dictionary<PinType, string>
    {
        public Tree_PinName2()
        {
            this[PinType.A_0] = "PAM.0";
            this[PinType.A_1] = "PAM.1";
            this[PinType.A_2] = "PAM.2";
            this[PinType.A_3] = "PAM.3";
            this[PinType.B_0] = "PBM.0";
            this[PinType.B_1] = "PBM.1";
            this[PinType.B_2] = "PBM.2";
            this[PinType.B_3] = "PBM.3";
        }
    }

    class Tree_PinName3 : Dictionary<PinType, int>
    {
        public Tree_PinName3()
        {
            this[PinType.A_0] = 1;
            this[PinType.A_1] = 2;
            this[PinType.A_2] = 3;
            this[PinType.A_3] = 4;
            this[PinType.B_0] = 5;
            this[PinType.B_1] = 6;
            this[PinType.B_2] = 7;
            this[PinType.B_3] = 8;
        }


        /// <summary>
        /// Reverse lookup by a linear scan over the eight entries. Numbers 1 to 8 are unique, so
        /// each gives one pin; e.g. 6 returns B_1. Any other number, such as 0 or 9, falls back to
        /// A_0, which the caller cannot tell apart from a real match on 1.
        /// </summary>
        public PinType GetPinType(int value)
        {
            foreach (var item in this)
            {
                if (item.Value == value)
                {
                    return item.Key;
                }
            }

            return PinType.A_0;
        }
    }

    class Tree_PinName4 : Dictionary<PinType, int>
    {
        public Tree_PinName4()
        {
            this[PinType.A_0] = 0;
            this[PinType.A_1] = 1;
            this[PinType.A_2] = 2;
            this[PinType.A_3] = 3;
            this[PinType.B_0] = 0;
            this[PinType.B_1] = 1;
            this[PinType.B_2] = 2;
            this[PinType.B_3] = 3;
        }
    }
}
