/*
 * Answers input-remapping queries from the NY45 I/O description passed to the constructor. It
 * returns the names of the direct input pins, and it reports the number of matrix pins as the
 * matrix path count.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax.Transform;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class InputStateRemappingSetting : IInputStateRemappingSetting
    {
        INY45IoInfo ioInfo;
        public InputStateRemappingSetting(INY45IoInfo ioInfo)
        {
            this.ioInfo = ioInfo;
        }
        public List<PinName> GetDirectInputList()
        {
            return ioInfo.DirectInputPins.Select(x => x.Name).ToList();
        }

        public int GetMatrixPathCount()
        {
            return ioInfo.MatrixPins.Count();
        }
    }
}
