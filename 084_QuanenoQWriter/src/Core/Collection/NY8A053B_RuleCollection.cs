/*
 * Extends the NY8A051C rules, whose constructor runs first, with rules for the PWM and buzzer
 * output pin options.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A053B_RuleCollection : NY8A051C_RuleCollection
    {
        internal NY8A053B_RuleCollection() 
        {
            this[OptionItem.NY8A053BPwmOutputPin] = new Rule_NY8A053BPwmOutputPin();
            this[OptionItem.NY8A053BBuzzerOutputPin] = new Rule_NY8A053BBuzzerOutputPin();
        
        }
    }
}
