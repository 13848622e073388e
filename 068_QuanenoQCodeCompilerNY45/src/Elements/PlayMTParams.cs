/*
 * Gathers the arguments of a play statement and tracks which form was given. ParamType follows the
 * last setter used: ALIAS for Alias, FILENAME for FileName, and OP1 to OP4 by operand count.
 */
namespace Quaneno.QCode.Compiler.NY45.Elements
{
    using System.Collections.Generic;

    internal class PlayMTParams
    {
        private PlayParamType paramType;

        bool autoInc;

        /// <summary>
        /// A value of -1 means start or end was never set.
        /// </summary>
        public int start = -1;
        public int end = -1;

        string alias = "";

        public PlayParamType ParamType
        {
            get { return paramType; }
        }

        public string Alias
        {
            get { return alias; }
            set
            {
                alias = value;
                paramType = PlayParamType.ALIAS;
            }
        }

        string filename = "";

        public string FileName
        {
            get { return filename; }
            set
            {
                filename = value;
                paramType = PlayParamType.FILENAME;
            }
        }

        List<Operand> operands = new List<Operand>();

        public Operand[] Operands
        {
            get { return operands.ToArray(); }
            // Setting appends to the operands already held rather than replacing them, and
            // ParamType comes from the new total. For example, two operands and then one more give
            // three, which is OP3. Above four operands, ParamType keeps its previous value.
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

        public bool AutoIncrement
        {
            get { return autoInc; }
            set { autoInc = value; }
        }
    }
}
