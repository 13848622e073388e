/*
 * LED strip kinds, each tagged by QcText with its text form, such as SINGLE_STRING written as
 * Single-String.
 */
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.Model
{
    internal enum LedStripType
    {
        [QcText("Single-String")]
        SINGLE_STRING,
        [QcText("Sync-Play")]
        SYNC_PLAY,
        [QcText("Scrolling-Text")]
        SCROLLING_TEXT,
        [QcText("POV-Pendulum")]
        POV_PENDULUM
    }
}
