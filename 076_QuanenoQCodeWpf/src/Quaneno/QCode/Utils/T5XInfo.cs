/*
 * Accepts every file that Open can read, without checking its trailer bytes.
 */
using System;

namespace Quaneno.QCode.Utils
{
    public class T5XInfo : MusicFileInfo
    {
        public T5XInfo()
        {

        }

        protected override Boolean analyze()
        {
            return true;
        }
    }
}
