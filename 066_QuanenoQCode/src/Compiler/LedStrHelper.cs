/*
 * Returns the text naming the two commands, a plain one and one ending in S, that belong to each
 * LED strip type; a type other than the four handled throws ArgumentException.
 */
using System;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler
{
    static class LedStrHelper
    {
        public static string GetCommandName(this LedStripType type)
        {
            switch(type)
            {
                case LedStripType.POV_PENDULUM:
                    return "LEDPov_Play / LEDPov_PlayS";
                case LedStripType.SCROLLING_TEXT:
                    return "LEDText_Play / LEDText_PlayS";
                case LedStripType.SINGLE_STRING:
                    return "LEDStr_Play / LEDStr_PlayS";
                case LedStripType.SYNC_PLAY:
                    return "LEDSync_Play / LEDSync_PlayS";
                default:
                    throw new ArgumentException("unknown ledstrip type");
            }
        }
    }
}
