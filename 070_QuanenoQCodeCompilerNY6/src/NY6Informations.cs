/*
 * Gives NY6 voice and melody channels as Channel values, the same numbers as the integer lists in
 * Info.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.NY6
{
    internal static class NY6Informations
    {
        #region Voice channel

        /// <summary>
        /// NY6 지원되는음성채널들을 출력한다.
        /// </summary>
        public static IEnumerable<Channel> SupportedChannels
        {
            // Iterator getter: the loop runs again on every enumeration.
            get
            {
                // Casts 0..5, six channels.
                for (int i = 0; i < 6; i++)
                    yield return (Channel)i;
            }
        }

        #endregion

        #region Melody channel

        /// <summary>
        /// NY6 지원되는멜로디채널들을 출력한다.
        /// </summary>
        public static IEnumerable<Channel> SupportedMidiChannels
        {
            get
            {
                // Channels 7 to 9 are skipped.
                return new Channel[]
                {
                    (Channel)1,
                    (Channel)2,
                    (Channel)3,
                    (Channel)4,
                    (Channel)5,
                    (Channel)6,
                    (Channel)10
                };
            }
        }

        #endregion
    }
}
