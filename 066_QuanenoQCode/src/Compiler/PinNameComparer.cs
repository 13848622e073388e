using System.Collections;
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler
{
    internal class PinNameComparer:IComparer<PinName>
    {


        #region IComparer<PinName> implementation

        /// <summary>
        /// Order: VDD first, then GND, then by port, then by foot.
        /// </summary>
        public int Compare (PinName x, PinName y)
        {
            if(x == PinName.VDD)
            {
                if(y==PinName.VDD) return 0;
                return -1; //vdd is smallest
            }
            if(x == PinName.GND)
            {
                if(y==PinName.VDD) return 1; //vdd is smallest
                if(y==PinName.GND) return 0; //and eqal to self
                return -1; //lesser than else.
            }
            // Here x is neither VDD nor GND, so any special y sorts before x.
            if(y==PinName.VDD || y == PinName.GND)
            {
                return 1; //lhs case returns minus so, lhs is larger than gnd and vdd
            }
            if(x.Port < y.Port)
            {
                return -1;
            }
            if(x.Port > y.Port)
            {
                return 1;
            }
            //same port different feet
            if(x.Feet < y.Feet)
            {
                return -1;
            }
            if(x.Feet > y.Feet)
            {
                return 1;
            }
            //they're same!
            return 0;
        }

        #endregion
    }
}
