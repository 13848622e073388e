/*
 * Turns the parsed voice play arguments in PlayVParams into one of four step objects. The choice
 * depends on two things: whether the source is named (alias or file name) or given as operands,
 * and whether the speed is constant or unset, or given as operands. A named source with constant
 * or unset speed gives StepSystemFunctionPlayVRaw, and a named source with operand speed gives
 * VR1. An operand source with constant or unset speed gives VR2, and an operand source with
 * operand speed gives VR3. Any other combination returns null, so callers must check for it.
 */
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Elements
{

    internal sealed class StepPlayVFactory
    {
        public static StepSystemFunctionPlayV CreateStepPlayV(bool sMode, PlayVParams param)
        {
            if ((param.ParamType == PlayParamType.ALIAS || param.ParamType == PlayParamType.FILENAME) &&
                (param.PlaySpeedType == VoiceParamPlaySpeedType.CONSTANT || param.PlaySpeedType == VoiceParamPlaySpeedType.NOT_SET))
            {
                StepSystemFunctionPlayVRaw item = new StepSystemFunctionPlayVRaw(sMode);
                // The channel enum is cast to its integer and wrapped as a constant operand. Every
                // branch does the same.
                item.Channel = new Operand((int)param.Channel);

                if (param.ParamType == PlayParamType.ALIAS)
                    item.Name = param.ParamAlias;
                else
                    item.Name = param.ParamFileName;

                // Only a set speed is copied, and the int cast truncates it toward zero: 1.75
                // becomes 1.
                if (param.PlaySpeedType != VoiceParamPlaySpeedType.NOT_SET)
                    item.Speed = (int)param.PlaySpeedValue;

                return item;
            }
            if ((param.ParamType == PlayParamType.ALIAS || param.ParamType == PlayParamType.FILENAME) &&
                 param.PlaySpeedType == VoiceParamPlaySpeedType.OPERAND)
            {
                StepSystemFunctionPlayVR1 item = new StepSystemFunctionPlayVR1(sMode);

                item.Channel = new Operand((int)param.Channel);
                // The file name is assigned first and is replaced when the tag says alias, so the
                // form that set ParamType last decides the name.
                item.VoiceName = param.ParamFileName;

                if (param.ParamType == PlayParamType.ALIAS)
                    item.VoiceName = param.ParamAlias;

                // Only the first two speed operands are copied to this step.
                item.PlaySpeedOp1 = param.PlaySpeedOp1;
                item.PlaySpeedOp2 = param.PlaySpeedOp2;

                return item;
            }





            if ((param.ParamType == PlayParamType.OP1 ||
                param.ParamType == PlayParamType.OP2 ||
                param.ParamType == PlayParamType.OP3 ||
                param.ParamType == PlayParamType.OP4) &&
                (param.PlaySpeedType == VoiceParamPlaySpeedType.CONSTANT
                 || param.PlaySpeedType == VoiceParamPlaySpeedType.NOT_SET))
            {
                StepSystemFunctionPlayVR2 item = new StepSystemFunctionPlayVR2(sMode);

                item.Channel = new Operand((int)param.Channel);

                // Operands are copied in order, up to four. Slots beyond the given count keep the
                // step's own defaults. ParamOperands builds a new array on each read.
                if (param.ParamOperands.Length >= 1)
                    item.Op1 = param.ParamOperands[0];
                if (param.ParamOperands.Length >= 2)
                    item.Op2 = param.ParamOperands[1];
                if (param.ParamOperands.Length >= 3)
                    item.Op3 = param.ParamOperands[2];
                if (param.ParamOperands.Length >= 4)
                    item.Op4 = param.ParamOperands[3];

                item.AutoIncrement = param.AutoIncrement;

                // Here the speed is passed without truncation, and an unset speed leaves the
                // step's value as it was.
                if (param.PlaySpeedType == VoiceParamPlaySpeedType.CONSTANT)
                    item.PlaySpeed = param.PlaySpeedValue;

                return item;
            }
            if ((param.ParamType == PlayParamType.OP1 ||
                param.ParamType == PlayParamType.OP2 ||
                param.ParamType == PlayParamType.OP3 ||
                param.ParamType == PlayParamType.OP4) &&
                param.PlaySpeedType == VoiceParamPlaySpeedType.OPERAND)
            {
                StepSystemFunctionPlayVR3 item = new StepSystemFunctionPlayVR3(sMode);

                item.Channel = new Operand((int)param.Channel);

                if (param.ParamOperands.Length >= 1)
                    item.Op1 = param.ParamOperands[0];
                if (param.ParamOperands.Length >= 2)
                    item.Op2 = param.ParamOperands[1];
                if (param.ParamOperands.Length >= 3)
                    item.Op3 = param.ParamOperands[2];
                if (param.ParamOperands.Length >= 4)
                    item.Op4 = param.ParamOperands[3];

                item.AutoIncrement = param.AutoIncrement;

                item.PlaySpeedOp1 = param.PlaySpeedOp1;
                item.PlaySpeedOp2 = param.PlaySpeedOp2;

                return item;
            }

            // Reached when ParamType or PlaySpeedType holds a value that none of the branches
            // above accept.
            return null;
        }
    }
}
