/*
 * Copies the parsed sections of a program into the NY9T QCodeProgram passed to the constructor,
 * with one Set method per section kind. Action files, assembly blocks, symbols and tables are
 * rebuilt as NY9T types, and their names, locations and contents are copied over. Paths, states,
 * macros, sentences and subroutines are cast and stored as they are. Every entry goes into the
 * matching program collection under its section key.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class ModelInitializer : AbstractModelInitializer
    {
        QCodeProgram prog;
        IErrorCollect ec;

        public ModelInitializer(IErrorCollect ec, QCodeProgram prog)
        {
            this.prog = prog;
            this.ec = ec;
        }

        public override void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data)
        {
            foreach (KeyValuePair<string, QCodeActionFile> d in data)
            {
                // Only the file name and location carry over; the new NY9T action file is built
                // from the file name alone.
                var f = new NY9TQCodeActionFile(d.Value.FileName);
                f.Location = d.Value.Location;
                prog.ActionFileList.Add(d.Key, f);
            }
        }

        public override void SetActionIoSection(ActionIoModel data)
        {
            // Configs and pins are appended, so calling this twice accumulates both sets.
            prog.AioSection.Configs.AddRange(data.Configs);
            prog.AioSection.Pins.AddRange(data.Pins);
        }

        public override void SetAsmSection(QCodeElementCollection<QCodeAsm> data)
        {
            foreach (KeyValuePair<string, QCodeAsm> d in data)
            {
                var asm = new NY9TQCodeAsm();
                asm.Name = d.Value.Name;
                asm.Location = d.Value.Location;
                // Lines are appended to the new object's list, so each asm gets its own list
                // holding the same line elements.
                asm.Lines.AddRange(d.Value.Lines);
                prog.Asms.Add(d.Key, asm);
            }
        }

        public override void SetBackgroundSection(QCodeElementCollection<IQCodePath> data)
        {
            // Entries are split between two collections by runtime type; a value of any other path
            // type is not added to either.
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                if (d.Value is NY9TQCodeBgPath1)
                {
                    prog.Bg1Paths.Add(d.Key, (NY9TQCodeBgPath1)d.Value);
                }
                else if (d.Value is NY9TQCodeBgPath2)
                {
                    prog.Bg2Paths.Add(d.Key, (NY9TQCodeBgPath2)d.Value);
                }
            }
        }

        public override void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data)
        {
            foreach (KeyValuePair<string, IQCodeInputState> d in data)
            {
                // The direct cast throws InvalidCastException if a value is not a QCodeInputState;
                // the same holds for the casts in the Set methods below.
                prog.InputStates.Add(d.Key, (QCodeInputState)d.Value);
            }
        }

        public override void SetMacroSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                prog.Macros.Add(d.Key, (QCodeMacro)d.Value);
            }
        }

        public override void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data)
        {
            foreach (KeyValuePair<string, IQCodeOutputState> d in data)
            {
                prog.OutputStates.Add(d.Key, (QCodeOutputState)d.Value);
            }
        }

        public override void SetPathSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                prog.Paths.Add(d.Key, (NY9TQCodePath)d.Value);
            }
        }

        public override void SetQioCustomSection(QCodeAsm data)
        {
        }

        public override void SetSentenceSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                prog.Sentences.Add(d.Key, (QCodeSentence)d.Value);
            }
        }

        public override void SetSubroutineSection(QCodeElementCollection<IQCodePath> data)
        {
            foreach (KeyValuePair<string, IQCodePath> d in data)
            {
                prog.Subroutines.Add(d.Key, (QCodeSubroutine)d.Value);
            }
        }

        public override void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data)
        {
            foreach (KeyValuePair<string, QCodeSymbol> d in data)
            {
                // Every field is copied into a new NY9T symbol, and only the type is translated
                // through ConvertSymbolType.
                var symbol = new NY9TQCodeSymbol();
                var s = d.Value;
                symbol.Name = s.Name;
                symbol.Type = ConvertSymbolType(s.Type);
                symbol.NumberValue = s.NumberValue;
                symbol.RegisterValue = s.RegisterValue;
                symbol.PortValue = s.PortValue;
                symbol.Location = s.Location;
                prog.Symbols.Add(d.Key, symbol);
            }
        }

        /// <summary>
        /// Maps the four symbol kinds that have an NY9T counterpart; any other value, such as PIN
        /// or REGISTER_BIT, falls through to UNKNOWN.
        /// </summary>
        private NY9TSymbolType ConvertSymbolType(SymbolType symtype)
        {
            switch (symtype)
            {
                case SymbolType.NUMBER:
                    return NY9TSymbolType.NUMBER;
                case SymbolType.PORT:
                    return NY9TSymbolType.PORT;
                case SymbolType.REGISTER:
                    return NY9TSymbolType.REGISTER;
                case SymbolType.REGISTER8:
                    return NY9TSymbolType.REGISTER8;
            }
            return NY9TSymbolType.UNKNOWN;
        }

        public override void SetTableSection(QCodeElementCollection<QCodeTable> data)
        {
            foreach (KeyValuePair<string, QCodeTable> d in data)
            {
                var table = new NY9TQCodeTable();
                table.Name = d.Value.Name;
                // Each row is rebuilt operand by operand with NY9TOperandConverter, so a null
                // operand becomes a null cell in the NY9T row.
                foreach (var row in d.Value.Data)
                {
                    var newrow = new List<NY9TOperand>();
                    foreach (Operand o in row)
                    {
                        newrow.Add(NY9TOperandConverter.Convert(o));
                    }
                    table.addRow(newrow.ToArray());
                }
                prog.Tables.Add(d.Key, table);
            }
        }

        public override void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data)
        {
            foreach (KeyValuePair<string, IQCodeMarkState> d in data)
            {
                // Unlike the other sections, this stores through the indexer instead of Add.
                prog.ActionMarkStates[d.Key] = d.Value;
            }
        }

        public override void SetTouchkeyFileSection(QCodeTouchkeyFile file)
        {
            // A null file or a non-NY9T file fails this test, and the method returns without
            // changing the program's current TouchkeyFile.
            if(!(file is NY9TQCodeTouchkeyFile)){
                return;
            }
            prog.TouchkeyFile = file as NY9TQCodeTouchkeyFile;
        }
    }
}
