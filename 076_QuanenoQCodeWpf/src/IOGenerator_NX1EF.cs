/*
 * Extends the NX1 I/O section generator with switches that release fixed pins. Generate emits the
 * same port comments, matrix, touch and direct statements as the base class. It then adds a
 * Set_As_GPIO option listing the released pins, followed by the resistor and voltage options.
 * Finally the I/O section is replaced with the result.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Refactor;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf
{
    class IOGenerator_NX1EF : NX1_IOGenerator
    {
        #region 释放IO口

        /// <summary>PD.0、PD.1是否释放</summary>
        public bool ReleasePD0PD1 { get; set; }
        /// <summary>pc.0是否释放</summary>
        public bool ReleasePC0 { get; set; }
        /// <summary>pc.1是否释放</summary>
        public bool ReleasePC1 { get; set; }
        /// <summary>pc.2是否释放</summary>
        public bool ReleasePC2 { get; set; }
        /// <summary>pc.3是否释放</summary>
        public bool ReleasePC3 { get; set; }
        /// <summary>
        /// Joins the released pin names in a fixed order: PC.0, PC.1, PC.2, PC.3, then the
        /// PD.0/PD.1 pair. For example, ReleasePC1 plus ReleasePD0PD1 gives "PC.1, PD.0, PD.1". It
        /// returns false, with an empty value, when no flag is set.
        /// </summary>
        private bool GetReleasePin(out string value)
        {
            value = string.Empty;
            if (ReleasePC0)
            {
                value = "PC.0";
            }
            if (ReleasePC1)
            {
                value += string.IsNullOrEmpty(value) ? "PC.1" : ", PC.1";
            }
            if (ReleasePC2)
            {
                value += string.IsNullOrEmpty(value) ? "PC.2" : ", PC.2";
            }
            if (ReleasePC3)
            {
                value += string.IsNullOrEmpty(value) ? "PC.3" : ", PC.3";
            }
            if (ReleasePD0PD1)
            {
                value += string.IsNullOrEmpty(value) ? "PD.0, PD.1" : ", PD.0, PD.1";
            }

            return !string.IsNullOrEmpty(value);
        }
        #endregion

        /// <summary>
        /// Overrides the base Generate and keeps its order, but inserts the release option after
        /// the direct ports and before the resistors.
        /// </summary>
        public override void Generate()
        {
            System.Collections.Generic.List<Quaneno.CodeDom.CodeStatement> Statements = new List<Quaneno.CodeDom.CodeStatement>();

            //Ic端口分布图标记
            Statements.AddRange(CommentGenerator_IO.CreateMatrixComment(this.MatrixIn, this.MatrixOut));
            Statements.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));

           
            //矩阵
            this.Generate_Matrix(Statements);
            //Touch
            this.Generate_Touch(Statements);
            //直接端口
            this.Generate_Direct(Statements);
            string value;
            // The option is written only when at least one pin is released, and the list is
            // wrapped in brackets, for example "[PC.1, PD.0, PD.1]".
            if (GetReleasePin(out value))
            {
                Statements.Add(CodeGenerator.CreateOption(Quaneno.QCode.Core.Token.Tokens_IO.Set_As_GPIO, string.Format("[{0}]", value)));
            }
            // Written only when Resistors has entries, such as those CreatResistor adds.
            if (this.Resistors.Count > 0)
            {
                //Input Resistor
                Statements.Add(CodeGenerator.CreateOption(NX1_IOGenerator.INPUT_RESISTOR, NX1_IOGenerator.Generate_MultiResistor(this.Resistors)));
            }
            // 5V counts as the default, so no voltage option is emitted for it.
            if (this.InputVoltage != VoltageType._5V)
            {
                //Voltage
                Statements.Add(CodeGenerator.CreateOption(NX1_IOGenerator.INPUT_VOLTAGE, NX1_IOGenerator.GenerateInputVoltage(this.InputVoltage)));
            }

            ReplaceIOSection(Statements);
        }

    }

}
