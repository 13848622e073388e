/*
 * Generates the I/O configuration section of NY4 code: port comments, matrix, direct ports and,
 * when any exist, input resistors. It has no touch-key or input-voltage options. CreatResistor
 * fills Resistors from the pin manager, and Generate hands the statements to ReplaceIOSection.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command;
using Quaneno.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using Quaneno.QCode.Refactor;
using Quaneno.Util;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Wpf
{
    class NY4_IOGenerator:IOCodeGenerator
    {
        #region Direct

        /// <summary>
        /// Same bracketed list as the NX1 generator but without the current-type part. It holds the
        /// used type, then input, trigger, initial and busy, each only when present in args as an
        /// IOArgumentType.
        /// </summary>
        protected override string Generate_Args(Dictionary<string, object> args, IOPinUsedType used)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Generate_Direct(used));
            if (args.ContainsKey(IoDirectTokens.INPUT))
            {
                object argValue = args[IoDirectTokens.INPUT];
                if (argValue is IOArgumentType)
                {
                    IOArgumentType type = (IOArgumentType)argValue;
                    sb.Append(", " + Generate_Input(type));
                }
            }

            if (args.ContainsKey(IoDirectTokens.TRIGGER))
            {
                object argValue = args[IoDirectTokens.TRIGGER];
                if (argValue is  IOArgumentType)
                {
                    IOArgumentType type = (IOArgumentType)argValue;
                    sb.Append(", " + Generate_Trigger(type));
                }
            }

            if (args.ContainsKey(IoDirectTokens.INITIAL))
            {
                object argValue = args[IoDirectTokens.INITIAL];
                if (argValue is  IOArgumentType)
                {
                    IOArgumentType type = (IOArgumentType)argValue;
                    sb.Append(", " + Generate_Initial(type));
                }
            }

            if (args.ContainsKey(IoDirectTokens.BUSY))
            {
                object type = args[IoDirectTokens.BUSY];
                if (type is  IOArgumentType)
                {
                    var t = (IOArgumentType)type;
                    sb.Append(", " + Generate_Busy(t));
                }
            }

            return string.Format("[{0}]", sb.ToString());
        }


        #endregion

        
        /// <summary>
        /// Not virtual, unlike the NX1 generator's Generate; statements reach ReplaceIOSection in
        /// the order they are added.
        /// </summary>
        public void Generate()
        {
            List<CodeStatement> Statements = new List<CodeStatement>();

            //Ic端口分布图标记
            Statements.AddRange(CommentGenerator_IO.CreateMatrixComment(this.MatrixIn, this.MatrixOut));
            Statements.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));
            
            //矩阵
            this.Generate_Matrix(Statements);
            //直接端口
           this.Generate_Direct(Statements);

            // An empty Resistors map, for example before CreatResistor has run, writes no resistor
            // option.
            if (this.Resistors.Count > 0)
            {
                //Input Resistor
                Statements.Add(CodeGenerator.CreateOption(IOCodeGenerator.INPUT_RESISTOR, IOCodeGenerator.Generate_MultiResistor(this.Resistors)));
            }

            ReplaceIOSection(Statements);
        }

        
         /// <summary>
         /// Covers matrix inputs, matrix outputs and direct pins that are not HIGH inputs. Each pin
         /// reads its own RESISTOR argument through PinManager, defaulting to PULL_HIGH. Unlike the
         /// NX1 version, no value is shared between neighbouring pins, and a pin visited twice
         /// keeps the last value written.
         /// </summary>
         public void CreatResistor(IoPinManager PinManager )
         {

             foreach (IoPin pin in this.MatrixIn)
             {
                 Dictionary<string, object> args;
                 PinManager.GetPin(pin, out args);

                 Resistors[pin] = args.ContainsKey(IoDirectTokens.RESISTOR)
                     ?
                       (IOArgumentType)(args[IoDirectTokens.RESISTOR])
                     : IOArgumentType.PULL_HIGH;
             }
             foreach (IoPin pin in this.MatrixOut)
             {
                 // A GND entry in the output list gets no resistor.
                 if (!pin.Equals(IoPin.GND))
                 {
                     Dictionary<string, object> args;
                     PinManager.GetPin(pin, out args);

                     Resistors[pin] = args.ContainsKey(IoDirectTokens.RESISTOR)
                        ?
                        (IOArgumentType)(args[IoDirectTokens.RESISTOR])
                        : IOArgumentType.PULL_HIGH;
                 }
             }

             foreach (KeyValuePair<IoPin, DirectProperty> item in Direct)
             {
                 // HIGH inputs are skipped. The cast runs only when the INPUT key exists, because
                 // || stops at the first true test.
                 if (!item.Value.Args.ContainsKey(IoDirectTokens.INPUT) ||
                     (IOArgumentType)item.Value.Args[IoDirectTokens.INPUT] != IOArgumentType.HIGH)
                 {

                     Dictionary<string, object> args;
                     // Looked up through PinManager, not taken from item.Value.Args as in the NX1
                     // generator.
                     PinManager.GetPin(item.Key, out args);

                     Resistors[item.Key] = args.ContainsKey(IoDirectTokens.RESISTOR)
                    ?
                       (IOArgumentType)(args[IoDirectTokens.RESISTOR])
                    :
                      IOArgumentType.PULL_HIGH;


                 }
             }
         }

    }
}
