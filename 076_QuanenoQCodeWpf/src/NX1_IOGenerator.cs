/*
 * Generates the I/O configuration section of NX1 code from the inherited pin collections MatrixIn,
 * MatrixOut, Direct and Resistors. Generate adds statements in a fixed order (port comments,
 * matrix, touch keys, direct ports, input resistors, input voltage) and passes them to
 * ReplaceIOSection. Generate_Args formats a direct pin's argument list. CreatResistor fills
 * Resistors from the pin manager, so it must run before Generate for the resistor option to
 * appear.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command;
using Quaneno.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Refactor;
using Quaneno.Util;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Wpf
{
   class NX1_IOGenerator:IOCodeGenerator
    {
       /// <summary>
       /// The getter creates an empty list on first read, so TouchGroups never returns null, even
       /// after null is assigned.
       /// </summary>
       private IList<TouchPAD> _TouchGroups;
       public IList<TouchPAD> TouchGroups
       {
           get { return _TouchGroups ?? (_TouchGroups = new List<TouchPAD>()); }
           set { _TouchGroups = value; }
       }
        public VoltageType InputVoltage { get; set; }

       

        /// <summary>
        /// Used as the TouchKey count. Generate_Touch writes nothing when it is zero or less, even
        /// if TouchGroups holds pads.
        /// </summary>
        public int TouchCount { get; set; }

        #region Direct

        /// <summary>
        /// Builds "[used, input, trigger, current, initial, busy]". Each part after the used type
        /// is added only when its key is present and its value is an IOArgumentType. The parts
        /// always keep this order, whatever order args holds.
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

            if (args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
            {
                object argValue = args[IoDirectTokens.CURRENT_TYPE];
                if (argValue is IOArgumentType)
                {
                    IOArgumentType type = (IOArgumentType)argValue;

                    // A user-defined current type is replaced by the value stored under CURRENT
                    // when that key exists; otherwise USERDEFINE itself is formatted.
                    if ((IOArgumentType)type == IOArgumentType.USERDEFINE)
                    {
                        if (args.ContainsKey(IoDirectTokens.CURRENT))
                        {
                            type = (IOArgumentType)args[IoDirectTokens.CURRENT];
                        }
                    }
                    sb.Append(", " + Generate_CurrentType(type));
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
                if (type is IOArgumentType)
                {
                    var t = (IOArgumentType)type;
                    sb.Append(", " + Generate_Busy(t));
                }
            }

            return string.Format("[{0}]", sb);
        }


        #endregion

        /// <summary>
        /// Writes the TouchKey count, then one TouchGroup option per pad with its two pins, Diff0,
        /// and Diff1 only when DiffCount1 is at least 10. A running index i numbers the keys in the
        /// trailing comment: a pad with Diff1 takes two indices, otherwise one. For example, pads
        /// with DiffCount1 of 20 and then 5 give ";TouchKey0, TouchKey1" and ";TouchKey2".
        /// </summary>
        protected void Generate_Touch(List<CodeStatement> Statements)
        {
            if (TouchCount > 0)
            {
                Statements.Add(CodeGenerator.CreateOption("TouchKey", string.Format("{0}", TouchCount)));

                int i = 0;
                foreach (TouchPAD pad in TouchGroups)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("PIN0:" + pad.PIN0.ToString("F") + ", ");
                    sb.Append("PIN1:" + pad.PIN1.ToString("F") + ", ");

                    string comment = string.Format(";TouchKey{0}", i);
                    sb.Append(string.Format("Diff0:{0}", pad.DiffCount0));
                    i++;

                    if (pad.DiffCount1 >= 10)
                    {
                        comment += string.Format(", TouchKey{0}", i);
                        sb.Append(string.Format(", Diff1:{0}", pad.DiffCount1));
                        i++;
                    }
                    else
                    {
                        comment = string.Empty.PadLeft(11) + comment;

                    }
                    Statements.Add(CodeGenerator.CreateOption("TouchGroup", string.Format("[{0}]  {1}", sb, comment)));
                }
            }
        }

       /// <summary>
       /// Maps 3V to "VIH7_VIL3"; 5V and any other value fall through to "VIH5_VIL2".
       /// </summary>
       protected static string GenerateInputVoltage(VoltageType type)
        {
            switch (type)
            {
                case VoltageType._3V:
                    return "VIH7_VIL3";
                case VoltageType._5V:
                default:
                    return "VIH5_VIL2";
            }
        }
        protected static string INPUT_VOLTAGE
        {
            get { return "Input_Voltage"; }
        }
       /// <summary>
       /// Returns the same name and value that Generate writes as the Input_Voltage option, but as
       /// assignment content.
       /// </summary>
       public static VariableAssignStatementContent CreateInputVoltage(VoltageType type)
        {
            return new VariableAssignStatementContent(INPUT_VOLTAGE, GenerateInputVoltage(type));
        }

        /// <summary>
        /// Virtual; IOGenerator_NX1EF overrides it to add a release option.
        /// </summary>
        public virtual void Generate()
        {
           
            List<CodeStatement> Statements = new List<CodeStatement>();

            //Ic端口分布图标记
            Statements.AddRange(CommentGenerator_IO.CreateMatrixComment(this.MatrixIn, this.MatrixOut));
            Statements.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));

            
            //矩阵
            this.Generate_Matrix(Statements);
            //Touch
            this.Generate_Touch(Statements);
            //直接端口
            this.Generate_Direct(Statements);
            if (this.Resistors.Count > 0)
            {
                //Input Resistor
                Statements.Add(CodeGenerator.CreateOption(IOCodeGenerator.INPUT_RESISTOR, IOCodeGenerator.Generate_MultiResistor(this.Resistors)));
            }
            if (this.InputVoltage != VoltageType._5V)
            {
                //Voltage
                Statements.Add(CodeGenerator.CreateOption(INPUT_VOLTAGE, GenerateInputVoltage(this.InputVoltage)));
            }

            ReplaceIOSection(Statements);
        }

        
         /// <summary>
         /// Assigns an input resistor to each MatrixIn pin, then to each Direct pin that is not a
         /// HIGH input. Each pin is compared with the last pin handled. If it is on the same port
         /// and in the same block of eight feet (feet / 8 equal), it copies that pin's resistor.
         /// Otherwise it takes its own RESISTOR argument, defaulting to PULL_HIGH. For example,
         /// feet 2 then 5 share the value from foot 2, but feet 7 then 8 do not.
         /// </summary>
         public void CreatResistor( IoPinManager PinManager )
         {

             //矩阵输入
             Quaneno.Core.MicronPort lport = unchecked((Quaneno.Core.MicronPort)(-1));
             int lfeet = -1;
             IOArgumentType lValue = IOArgumentType.FLOAT;

             foreach (IoPin pin in this.MatrixIn)
             {
                 Dictionary<string, object> args;
                 PinManager.GetPin(pin, out args);

                 if (lport == pin.Port
                     && lfeet / 8 == pin.Feet / 8)
                 {
                     Resistors[pin] = lValue;
                 }
                 else
                 {
                     Resistors[pin] = args.ContainsKey(IoDirectTokens.RESISTOR)
                         ?
                           (IOArgumentType)(args[IoDirectTokens.RESISTOR])
                         :
                           IOArgumentType.PULL_HIGH;
                 }
                 lport = pin.Port;
                 lfeet = pin.Feet;
                 // Read back so the next pin in the same block inherits the value just stored,
                 // whether it was copied or looked up.
                 lValue = this.Resistors[pin];
             }

             //直接端口
             foreach (KeyValuePair<IoPin, DirectProperty> item in Direct)
             {
                 // The tracker is not reset after the matrix loop, so the first direct pin can
                 // inherit from the last matrix input in its block. Direct pins read their
                 // arguments from DirectProperty.
                 Dictionary<string, object> args = item.Value.Args;
                 // HIGH inputs get no resistor and leave the tracker unchanged, so the next pin is
                 // compared with the last pin that did get one.
                 if (!args.ContainsKey(IoDirectTokens.INPUT) ||
                     (IOArgumentType)(args[IoDirectTokens.INPUT]) != IOArgumentType.HIGH)
                 {
                     if (
                         lport == item.Key.Port
                         && lfeet / 8 == item.Key.Feet / 8)
                     {
                         Resistors[item.Key] = lValue;
                     }
                     else
                     {
                         Resistors[item.Key] = args.ContainsKey(IoDirectTokens.RESISTOR)
                        ?
                           (IOArgumentType)(args[IoDirectTokens.RESISTOR])
                        :
                          IOArgumentType.PULL_HIGH;
                     }

                     lport = item.Key.Port;
                     lfeet = item.Key.Feet;
                     lValue = this.Resistors[item.Key];
                 }
             }
         }
    }
}
