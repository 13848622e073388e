/*
 * Builds the "VR" code section in three steps that Generate runs in order: the VR file location
 * and application, then the combo groups and their states, then the standalone states.
 * GenerateVrFile sets the private External flag that GenerateVrCombo reads, so the steps must keep
 * this order. Combos and States create empty lists on first read, and VTGState may be null. The
 * output is a list of assignments, raw snippet lines and IO-state statements, with a banner before
 * each block.
 */
using Quaneno.QCode.Parser;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.VR
{
    internal class VRCodeGenerator
    {
        public ChipBody Chip { get; set; }

        public string FlashFile { get; set; }


        public string VRFile { get; set; }

        public int ComboTimeout { get; set; }

        public bool Extend { get; set; }

        public bool Adapt { get; set; }

        public VR_Applcation Application { get; set; }

        public int TagCount { get; set; }


        public string Directory { get; set; }

        private IList<VRComboItem> _Combos;
        public IList<VRComboItem> Combos
        {
            get { return _Combos ?? (_Combos = new List<VRComboItem>()); }
            set { _Combos = value; }
        }
        private IList<VrStateItem> _States;

        public IList<VrStateItem> States
        {
            get { return _States ?? (_States = new List<VrStateItem>()); }
            set { _States = value; }
        }

        public static string SectionName => "VR";

        /// <summary>
        /// Group and combo names are built by appending a number to these prefixes. For example,
        /// group 3 gives "VRG3" and combo key 2 gives "VRGC2".
        /// </summary>
        public static string GROUP_NAME => "VRG";

        public static string COMBO_NAME => "VRGC";

        public StateCollection<string> VTGState { get; set; }

        /// <summary>
        /// Set by GenerateVrFile from FileService.GetSpiVRPath and read by GenerateVrCombo. It
        /// stays false until Generate runs.
        /// </summary>
        private bool External { get; set; }

        /// <summary>
        /// Chip types whose combos are left out unless the VR file is on SPI flash.
        /// </summary>
        public static IList<MaskRomId> LockChip { get; } = new List<MaskRomId>()
        {
            MaskRomId.NX1F2A,
            MaskRomId.NX1F2C,
            MaskRomId.NY7K0A3,
            MaskRomId.NY7K1A3,
            MaskRomId.NY7K2A3,
            MaskRomId.NY7K3A3,
            MaskRomId.NY7K4A3
        };

        public CodeSection  Generate()
        {
            var section = CodeGenerator.CreateSection(VRCodeGenerator.SectionName);
            GenerateVrFile(section);
            GenerateVrCombo(section);
            GenerateVrState(section);
            return section;
        }
        
        private void GenerateVrFile(CodeSection section)
        {
           External = FileService.GetSpiVRPath(FlashFile, out var path, out var adapt);

          // When the VR file is on SPI flash, only a comment holding its path is written.
          // Otherwise a banner is written, followed by the VrFile path relative to Directory and
          // the VR_Adapt setting taken from the Adapt property.
          if (External)
            {
                section.Statements.Add(GenerateVRComment($"Location=SPI Flash, Path={path}"));
            }
            else
            {
                section.Statements.Add(GenerateComment("File"));
                section.Statements.Add(GenerateCode_VRFile(VRFile, Directory));
                section.Statements.Add(GenerateCode_Adapt(Adapt));
            }

            // Application entries are added in both cases, unless Application is None.
            if (Application != VR_Applcation.None)
            {
                section.Statements.AddRange(GenerateCode_Application(Application, TagCount));
            }
        }

        private void GenerateVrCombo(CodeSection section)
        {
            // Combos are skipped when the file is internal and the chip is in LockChip, or when
            // there are no combos. An external file on a listed chip still gets its combos.
            if (!External && LockChip.Contains(Chip.ChipType))
            {
                return;
            }

            if (Combos.Count < 1)
            {
                return;
            }

            section.Statements.Add(GenerateComment( "VR Combo"));
            section.Statements.Add(GenerateCode_VR_Timeout(ComboTimeout));
            section.Statements.Add(GenerateCode_VR_Timeout_Extend(Extend));

            // All combo assignments are written before any combo state, so the states of every
            // combo follow the full list of assignments.
            foreach (var item in Combos)
            {
                section.Statements.Add(GenerateCode_VR_Group_Combo(item));
            }

            foreach (var item in Combos)
            {
                foreach (var state in item.States)
                {
                    section.Statements.Add(GenerateState(state));
                }
            }
        }

        private void GenerateVrState(CodeSection section)
        {
            // The banner appears only when States is non-empty. VTGState states are appended after
            // it without a banner of their own.
            if (States.Count > 0)
            {
                section.Statements.Add(GenerateComment( "VR State"));
            }
            foreach (var item in States)
            {
                foreach (var state in item.States)
                {
                    section.Statements.Add(GenerateState(state));
                }
            }

            if (VTGState != null)
            {
                foreach (var state in VTGState)
                {
                    section.Statements.Add(GenerateState(state));
                }
            }
        }

        #region       Code_Generation
        /// <summary>
        /// Builds a banner line; for example, "VR Combo" becomes ";========== VR Combo ==========".
        /// </summary>
        private CodeStatement GenerateComment(string comment)
        {
            return new CodeExpressionStatement(new CodeFileNameExpression(new CodeSnippetExpression(";========== " + comment + " ==========")));
        }

        private static CodeStatement GenerateCode_VRFile(string path,string dir)
        {
            var exp = new CodeFileNameExpression(new CodeSnippetExpression(QCodeUtil.GetRelativeFilePath(path, dir)));
            return new CodeVariableAssignStatement("VrFile", exp);
        }

        private static CodeStatement GenerateCode_Adapt(bool adapt)
        {
            var exp = new CodeSnippetExpression(adapt ? "Enable" : "Disable");
            return new CodeVariableAssignStatement("VR_Adapt", exp);
        }

        private static CodeStatement GenerateVRComment(string comment)
        {
            return new CodeExpressionStatement(new CodeFileNameExpression(new CodeSnippetExpression(";" + comment)));
        }

        /// <summary>
        /// VoiceTag writes the application name and the tag count. Every other value that reaches
        /// here writes Password.
        /// </summary>
        private static CodeStatement[] GenerateCode_Application(VR_Applcation app, int count)
        {
            if (app == VR_Applcation.VoiceTag)
            {
                return new CodeVariableAssignStatement[]
                {
                    new CodeVariableAssignStatement("VR_Application", new CodeSnippetExpression("VoiceTag")),
                    new CodeVariableAssignStatement("VT_TagCount", new CodeSnippetExpression(count.ToString())),
                };
            }
            return new CodeVariableAssignStatement[]
            {
                new CodeVariableAssignStatement("VR_Application", new CodeSnippetExpression("Password")),
            };
        }

        /// <summary>
        /// The timeout is written in seconds, so 5 gives VRGC_Timeout = 5s.
        /// </summary>
        private  static CodeStatement GenerateCode_VR_Timeout(int timeout)
        {
          var time=  new CodeSnippetExpression($"{timeout}s");
            return new CodeVariableAssignStatement("VRGC_Timeout",time);
        }

        private static CodeStatement GenerateCode_VR_Timeout_Extend(bool extend)
        {
            var ext = new CodeSnippetExpression(extend ? "Enable" : "Disable");
            return new CodeVariableAssignStatement("VR_Timeout_Extend", ext);
        }

        /// <summary>
        /// Joins the groups with "+", where -1 stands for VTG. For example, Key 1 with Groups [2,
        /// -1, 5] gives VRGC1 = VRG2+VTG+VRG5. An empty Groups list gives an empty value.
        /// </summary>
        private CodeStatement GenerateCode_VR_Group_Combo(VRComboItem combo)
        {
            var value = string.Empty;
            for (int i = 0; i < combo.Groups.Count; i++)
            {
                if (i>0)
                {
                    value+="+";
                }
                value += combo.Groups[i] == -1 ? "VTG" : $"{GROUP_NAME}{combo.Groups[i]}";
            }
            var exp = new CodeSnippetExpression(value.ToString());
            return new CodeVariableAssignStatement($"{COMBO_NAME}{combo.Key}", exp);
        }

        /// <summary>
        /// Each path becomes its own sub-expression holding one snippet. With no paths, the
        /// statement gets no initializer.
        /// </summary>
        private  CodeStatement GenerateState(State<string> state)
        {
            CodeIOStateStatement statement = new CodeIOStateStatement(state.Name);

            CodeExpressionCollection initializers = new CodeExpressionCollection();

            foreach (var item in state.Pathes)
            {
                CodeExpressionCollection codeExpressions = new CodeExpressionCollection();
                codeExpressions.Add(new CodeSnippetExpression(item));
                var codeExp = new CodeIOStateSubExpression(codeExpressions);
                initializers.Add(codeExp);
            }

            if (initializers.Count > 0)
            {
                var exp = new CodeIOStateExpression(initializers);
                statement.Initializer = exp;
            }

            return statement;
        }
        #endregion
    }

}
