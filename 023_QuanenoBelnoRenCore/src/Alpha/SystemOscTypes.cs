/*
 * System oscillator modes whose NameDisplay texts carry {0}/{1} placeholders but, unlike OscTypes,
 * no chip lists.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum SystemOscTypes
    {
        [NameDisplay("EXT-R-{0}=>Pin {1}=>Instruction Click")]
        EXT_R, 
        [NameDisplay("IRC-{0}=>{0} {1}=>Instruction Click")]
        IRC1, 
        [NameDisplay("IRC-{0}=>{0} {1}=>{1}")]
        IRC2, 
        [NameDisplay("LF-XTAL-{0}->Xin {1}->Xout")]
        LF_XTAL, 
        [NameDisplay("XTAL-{0}=>Xin {1}=>Xout)")]
        XTAL, 
        [NameDisplay("HF-XTAL-{0}=>Xin {1}->Xout")]
        HF_XTAL, 
        [NameDisplay("ERC-{0}=>Rin {1}=>Instruction Click")]
        ERC1,  
        [NameDisplay("ERC-{0}=>Rin {1}=>{1}")]
        ERC2,  
        /// <summary>
        /// IRC shows plain text, IRC3 and IRC4 use only {1}, and Null has no NameDisplay at all.
        /// </summary>
        [NameDisplay("IRC")]
        IRC, 
        [NameDisplay("IRC-{1}=>Instruction Click")]
        IRC3,
        [NameDisplay("IRC-{1}=>{1}")]
        IRC4,
        Null
	}
}
