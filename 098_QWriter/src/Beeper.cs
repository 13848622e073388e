/*
 * Plays sound cues that the registry settings can turn on or off: one 2000 Hz, 200 ms beep on
 * success, and two such beeps 150 ms apart on failure.
 */
using System;
using System.Threading;
using Quaneno.QWriter.Core;

namespace Q_Writer {
    internal static class Beeper {

        internal static void Success() {
            if ( RegistryService.BeepWhenDone ) {
                Console.Beep ( 2000, 200 );
            }
        }

        internal static void Fail() {
            if ( RegistryService.BeepWhenFail ) {
                Console.Beep ( 2000, 200 );
                Thread.Sleep ( 150 );
                Console.Beep ( 2000, 200 );
            }
        }
    }
}
