/*
 * Configures the input and output state commands for three I/O expanders, each as a thin subclass
 * of IOExpanderStateCommandBase. Each Input class sets the state type to input and names its input
 * and output sections. It also returns its chip from CurrentProject.IoExpander, the default name
 * prefixes and a title. Each Output class inherits all of this from the matching Input class and
 * only changes StateType. So both directions of one expander share the same section names.
 */
using Microsoft.Win32;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Command.IOExpanderState.Codegen;
using Quaneno.QCode.Wpf.Converter;
using Quaneno.QCode.Wpf.Editor;
using System.Windows;


namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NY5
{
    class InputStateCommand_EXP1 : Command.IOExpanderState.IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP1()
        {
            // Both section names are set here, so the output subclass reuses them unchanged.
            StateType = IOStateType.InputState;
            InputSection = "Input State Exp1";
            OutputSection = "Output State Exp1";
        }

        /// <summary>
        /// Read from CurrentProject on every access, so it reflects whichever project is current.
        /// </summary>
        public override IOExpanderChip Manager
        {
            get
            {
                return CurrentProject.IoExpander.EXP1;
            }
        }

        public override string DefaultInputName
        {
            get
            {
                return "InputExp1_";
            }
        }

        public override string DefaultOutputName
        {
            get
            {
                return "OutputExp1_";
            }
        }

        public override string Title
        {
            get
            {
                return "I/O State Expande 1";
            }
        }
    }

    /// <summary>
    /// The base constructor runs first and sets InputState; this constructor then overwrites it
    /// with OutputState.
    /// </summary>
    class OutputStateCommand_EXP1 : InputStateCommand_EXP1
    {
        public OutputStateCommand_EXP1()
        {
            StateType = IOStateType.OutputState;
        }
    }

    /// <summary>
    /// Same pattern as the first expander, bound to EXP2 with its own section names, prefixes and
    /// title.
    /// </summary>
    class InputStateCommand_EXP2 : Command.IOExpanderState.IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP2()
        {
            StateType = IOStateType.InputState;
            InputSection = "Input State Exp2";
            OutputSection = "Output State Exp2";
        }

        public override IOExpanderChip Manager
        {
            get
            {
                return CurrentProject.IoExpander.EXP2;
            }
        }

        public override string DefaultInputName
        {
            get
            {
                return "InputExp2_";
            }
        }

        public override string DefaultOutputName
        {
            get
            {
                return "OutputExp2_";
            }
        }

        public override string Title
        {
            get
            {
                return "I/O State Expande 2";
            }
        }
    }

    class OutputStateCommand_EXP2 : InputStateCommand_EXP2
    {
        public OutputStateCommand_EXP2()
        {
            StateType = IOStateType.OutputState;
        }
    }

    /// <summary>
    /// Same pattern again, bound to EXP3.
    /// </summary>
    class InputStateCommand_EXP3 : Command.IOExpanderState.IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP3()
        {
            StateType = IOStateType.InputState;
            InputSection = "Input State Exp3";
            OutputSection = "Output State Exp3";
        }
        public override IOExpanderChip Manager
        {
            get
            {
                return CurrentProject.IoExpander.EXP3;
            }
        }

        public override string DefaultInputName
        {
            get
            {
                return "InputExp3_";
            }
        }

        public override string DefaultOutputName
        {
            get
            {
                return "OutputExp3_";
            }
        }

        public override string Title
        {
            get
            {
                return "I/O State Expande 3";
            }
        }
    }

    class OutputStateCommand_EXP3 : InputStateCommand_EXP3
    {
        public OutputStateCommand_EXP3()
        {
            StateType = IOStateType.OutputState;
        }
    }
}
