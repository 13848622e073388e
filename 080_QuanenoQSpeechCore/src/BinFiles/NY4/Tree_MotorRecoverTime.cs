/*
 * Maps four TimeType values to short text labels, _400ms through _700ms giving "4s" through "7s";
 * other TimeType values have no entry.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_MotorRecoverTime : Dictionary<TimeType, string>
    {
        public Tree_MotorRecoverTime()
        {
            this[TimeType._400ms] = "4s";
            this[TimeType._500ms] = "5s";
            this[TimeType._600ms] = "6s";
            this[TimeType._700ms] = "7s";
        }
    }
}
