/*
 * Exposes the channel state stored on the program object: eight per-channel flag words, the list
 * of used channels and the loop switches. Channels are numbered 1 to 8. Out-of-range numbers
 * change nothing, and LoopEnabled reports false for them. Every change is written straight into
 * the program, so any other holder of the same program sees it.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VioPinService : IVioPinService
    {
        readonly QCodeProgramOld prog;

        public VioPinService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// Each of these eight properties reads and writes the matching program field directly,
        /// with no checking.
        /// </summary>
        public int actionchannelflag1
        {
            get { return prog.actionchannelflag1; }
            set { prog.actionchannelflag1 = value; }
        }

        public int actionchannelflag2
        {
            get { return prog.actionchannelflag2; }
            set { prog.actionchannelflag2 = value; }
        }

        public int actionchannelflag3
        {
            get { return prog.actionchannelflag3; }
            set { prog.actionchannelflag3 = value; }
        }

        public int actionchannelflag4
        {
            get { return prog.actionchannelflag4; }
            set { prog.actionchannelflag4 = value; }
        }

        public int actionchannelflag5
        {
            get { return prog.actionchannelflag5; }
            set { prog.actionchannelflag5 = value; }
        }

        public int actionchannelflag6
        {
            get { return prog.actionchannelflag6; }
            set { prog.actionchannelflag6 = value; }
        }

        public int actionchannelflag7
        {
            get { return prog.actionchannelflag7; }
            set { prog.actionchannelflag7 = value; }
        }

        public int actionchannelflag8
        {
            get { return prog.actionchannelflag8; }
            set { prog.actionchannelflag8 = value; }
        }

        /// <summary>
        /// Returns the program's own list rather than a copy, so it reflects later UseChannel
        /// calls.
        /// </summary>
        public IEnumerable<int> actionChannels
        {
            get { return prog.actionChannels; }
        }

        public void UseChannel(int ch)
        {
            // Each channel appears at most once in the list, in the order it was first used.
            if (ch >= 1 && ch <= 8)
            {
                if (!prog.actionChannels.Contains(ch))
                {
                    prog.actionChannels.Add(ch);
                }
            }
        }

        /// <summary>
        /// Loops can only be turned on here; nothing in this service turns one off.
        /// </summary>
        public void EnableLoopOnChannel(int ch)
        {
            if (ch < 1 || ch > 8) return;
            // Channel n maps to ActionLoop index n-1; for example, channel 1 sets index 0.
            prog.ActionLoop[ch - 1] = true;
        }

        public bool LoopEnabled(int ch)
        {
            if (ch < 1 || ch > 8) return false;

            return prog.ActionLoop[ch - 1];
        }


        /// <summary>
        /// Unlike UseChannel, this does not add the channel to the used list.
        /// </summary>
        public void EnableVixOnChannel(int ch)
        {

            // Sets bit 0 of the channel's flag word and leaves the other bits as they were; for
            // example, a flag of 2 becomes 3.
            switch (ch)
            {
                default:
                    break;
                case 1:
                    prog.actionchannelflag1 |= 1;
                    break;
                case 2:
                    prog.actionchannelflag2 |= 1;
                    break;
                case 3:
                    prog.actionchannelflag3 |= 1;
                    break;
                case 4:
                    prog.actionchannelflag4 |= 1;
                    break;
                case 5:
                    prog.actionchannelflag5 |= 1;
                    break;
                case 6:
                    prog.actionchannelflag6 |= 1;
                    break;
                case 7:
                    prog.actionchannelflag7 |= 1;
                    break;
                case 8:
                    prog.actionchannelflag8 |= 1;
                    break;
            }
        }


        public void EnableVdxOnChannel(int ch)
        {
            // Sets bit 1 of the channel's flag word. A channel with both VIX and VDX enabled
            // therefore has 3 in its low bits; for example, 0 becomes 2, and 1 becomes 3.
            switch (ch)
            {
                default:
                    break;
                case 1:
                    prog.actionchannelflag1 |= 2;
                    break;
                case 2:
                    prog.actionchannelflag2 |= 2;
                    break;
                case 3:
                    prog.actionchannelflag3 |= 2;
                    break;
                case 4:
                    prog.actionchannelflag4 |= 2;
                    break;
                case 5:
                    prog.actionchannelflag5 |= 2;
                    break;
                case 6:
                    prog.actionchannelflag6 |= 2;
                    break;
                case 7:
                    prog.actionchannelflag7 |= 2;
                    break;
                case 8:
                    prog.actionchannelflag8 |= 2;
                    break;
            }
        }
    }
}
