/*
 * Gathers the arguments of a voice play statement for StepPlayVFactory: the voice source, channel,
 * play speed and auto-increment flag. Two tags record which forms were set. ParamType follows the
 * last source setter (alias, alias number, file name or operands), and PlaySpeedType follows the
 * last speed setter. The factory picks a step type from this pair of tags. The fields start and
 * end default to -1.
 */
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Elements
{
    using System.Collections.Generic;

    internal class PlayVParams
    {
        public bool regchannel;

        /// <summary>
        /// Defaults to Channel.UNKNOWN until set. The factory casts it to int to build the step's
        /// channel operand.
        /// </summary>
        Channel ch = Channel.UNKNOWN;

        public Channel Channel
        {
            get { return ch; }
            set { ch = value; }
        }

        PlayParamType paramType;

        public PlayParamType ParamType
        {
            get { return paramType; }
        }

        public int start = -1;
        public int end = -1;

        string alias = "";

        public string ParamAlias
        {
            get { return alias; }
            set
            {
                alias = value;
                paramType = PlayParamType.ALIAS;
            }
        }

        string aliasnumber = "";

        public string ParamAliasNumber
        {
            get { return aliasnumber; }
            set
            {
                aliasnumber = value;
                paramType = PlayParamType.ALIAS;
            }
        }

        string filename = "";

        public string ParamFileName
        {
            get { return filename; }
            set
            {
                filename = value;
                paramType = PlayParamType.FILENAME;
            }
        }

        List<Operand> operands = new List<Operand>();

        public Operand[] ParamOperands
        {
            get { return operands.ToArray(); }
            // Setting appends to the operands already held rather than replacing them, and
            // ParamType comes from the new total. For example, one operand and then two more give
            // OP3. Above four operands, ParamType keeps its previous value.
            set
            {
                operands.AddRange(value);

                if (operands.Count == 1)
                {
                    paramType = PlayParamType.OP1;
                }
                else if (operands.Count == 2)
                {
                    paramType = PlayParamType.OP2; ;
                }
                else if (operands.Count == 3)
                {
                    paramType = PlayParamType.OP3; ;
                }
                else if (operands.Count == 4)
                {
                    paramType = PlayParamType.OP4;
                }
            }
        }

        /// <summary>
        /// Holds the enum's default value until one of the speed setters runs. The factory treats
        /// NOT_SET and CONSTANT alike when it chooses a step type.
        /// </summary>
        VoiceParamPlaySpeedType playSpeedType;
        public VoiceParamPlaySpeedType PlaySpeedType { get { return playSpeedType; } }

        float playSpeedValue;
        public float PlaySpeedValue
        {
            get { return playSpeedValue; }
            // Assigning a constant tags the speed as CONSTANT. The factory truncates it to int for
            // the raw step but passes it unchanged to the operand-source step.
            set { playSpeedValue = value; playSpeedType = VoiceParamPlaySpeedType.CONSTANT; }
        }

        /// <summary>
        /// Writing these public fields directly skips the tagging done by the PlaySpeedOp
        /// properties, so PlaySpeedType stays unchanged.
        /// </summary>
        public Operand playSpeedOp1;
        public Operand playSpeedOp2;
        public Operand playSpeedOp3;
        public Operand playSpeedOp4;

        /// <summary>
        /// Setting any one of the four speed operands tags the speed as OPERAND, which sends the
        /// factory to a step that takes speed operands.
        /// </summary>
        public Operand PlaySpeedOp1
        {
            get { return playSpeedOp1; }
            set { playSpeedOp1 = value; playSpeedType = VoiceParamPlaySpeedType.OPERAND; }
        }
        public Operand PlaySpeedOp2
        {
            get { return playSpeedOp2; }
            set { playSpeedOp2 = value; playSpeedType = VoiceParamPlaySpeedType.OPERAND; }
        }
        public Operand PlaySpeedOp3
        {
            get { return playSpeedOp3; }
            set { playSpeedOp3 = value; playSpeedType = VoiceParamPlaySpeedType.OPERAND; }
        }
        public Operand PlaySpeedOp4
        {
            get { return playSpeedOp4; }
            set { playSpeedOp4 = value; playSpeedType = VoiceParamPlaySpeedType.OPERAND; }
        }

        bool autoInc;

        public bool AutoIncrement
        {
            get { return autoInc; }
            set { autoInc = value; }
        }
    }
}
