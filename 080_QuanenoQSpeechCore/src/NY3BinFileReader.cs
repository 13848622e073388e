/*
 * Declares a public reader class that has no members.
 */
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
    public class NY3BinFileReader
    {
    }
}
