/*
 * Oscillator modes for Alpha chips, labelled per chip group by NameDisplay attributes whose texts
 * hold {0} and {1} composite-format placeholders; a mode may carry two attributes, one per chip
 * list. Passing fewer arguments than the highest placeholder needs makes string.Format throw.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum OscTypes
    {
        /// <summary>
        /// EXT_R, IRC1 and IRC2 list only the five AM8EB bodies; AM8EC704X and AM8EC711X appear in
        /// no attribute on these three.
        /// </summary>
        [NameDisplay("EXT-R({0}->Pin {1}->Instruction Click)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        EXT_R, 
        [NameDisplay("IRC({0}->{0} {1}->Instruction Click)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        IRC1, 
        [NameDisplay("IRC({0}->{0} {1}->{1})", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        IRC2, 
        /// <summary>
        /// From LF_XTAL to ERC each mode has two attributes whose lists split all seven bodies,
        /// apart from UNKNOWN, with no overlap; the two texts differ in layout.
        /// </summary>
        [NameDisplay("LF-XTAL-{0}=>Xin {1}=>Xout", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
        [NameDisplay("LF-XTAL({0}->Xin {1}->Xout)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        LF_XTAL, 
        [NameDisplay("XTAL-{0}=>Xin {1}=>Xout", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
        [NameDisplay("XTAL({0}->Xin {1}->Xout)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        XTAL, 
        [NameDisplay("HF-XTAL-{0}=>Xin {1}=>Xout", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
        [NameDisplay("HF-XTAL({0}->Xin {1}->Xout)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        HF_XTAL, 
        /// <summary>
        /// The AM8EC704X/AM8EC711X text of ERC uses only {0}, while its other text uses both
        /// placeholders.
        /// </summary>
        [NameDisplay("ERC-{0}->Pin", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
        [NameDisplay("ERC({0}->Xin {1}->Instruction Clock)", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
        ERC,  
        /// <summary>
        /// Null has no chip list and shows dashes.
        /// </summary>
        [NameDisplay("-----")]
        Null
    }
}
