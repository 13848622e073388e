/*
 * These commands open a dialog for one chip family's direct-key pins or input resistors and turn
 * the confirmed settings into generated code. Each direct-key command builds a view model from the
 * current project and shows it with ShowDialog. On confirmation it passes every pin to an IO
 * generator through AddDirect, with an argument dictionary keyed by IoDirectTokens. Most families
 * then call CreatResistor with the PinManager and Generate, while the VALRATRA generator calls
 * ReplaceSection instead. Input-resistor commands collect a pin-to-resistor map and pass it to
 * IOCodeGenerator, and NY9T001A reuses the static CreateArgs of NY9TDirectKeyCommand.
 */
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NY4;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.VALRATRA;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;
namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// NX1 is the only direct-key family here whose generator also receives the input voltage and
    /// the touch-key groups and count, besides the matrix pins.
    /// </summary>
    class NX1DirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = NX1DirectWindowViewModel.CreateViewModelCollection(CurrentProject);
            // When ShowDialog returns false, no generator is created and nothing is written.
            if (ShowDialog<View.IO.DirectKey.NX1DirectWindow>(vm))
            {
                var gen = new NX1_IOGenerator()
                {
                    InputVoltage = PinManager.InputVoltage,
                    MatrixIn = PinManager.MatrixInputs,
                    MatrixOut = PinManager.MatrixOutputs,
                    TouchGroups = CurrentProject.TouchKey.Keys,
                    TouchCount = CurrentProject.TouchKey.Count,
                };

                // Pins are added before CreatResistor and Generate run, the same order the NY4 and
                // NY9T commands use.
                this.Create_Direct(gen, vm);
                gen.CreatResistor(PinManager);
                gen.Generate();
            }
        }

        private void Create_Direct(NX1_IOGenerator manager, NX1DirectWindowViewModel vm)
        {
            foreach (var item in vm.Pins)
            {
                // The argument set comes from PinManager.GetPin, not from a new dictionary, so any
                // entries it already holds stay unless one of the token assignments below replaces
                // them.
                PinManager.GetPin(item.Pin, out var args);
                // These five tokens are assigned even when their value is EMPTY, unlike the NY4
                // and NY7 commands, which skip EMPTY values.
                args[Core.IoDirectTokens.INPUT] = item.InputType.Current;
                args[Core.IoDirectTokens.TRIGGER] = item.Trigger.Current;
                args[Core.IoDirectTokens.CURRENT_TYPE] = item.CurrentType.Current;
                args[Core.IoDirectTokens.INITIAL] = item.Initial.Current;
                args[Core.IoDirectTokens.BUSY] = item.Busy.Current;
                // CURRENT is added only for the two single-PWM current types and only when a
                // current is chosen; for example, SINGLE_OUTPUT_PWM with Current EMPTY leaves
                // CURRENT out.
                if (item.CurrentType.Current == Core.IOArgumentType.SINGLE_PWM_CURVE ||
                    item.CurrentType.Current == Core.IOArgumentType.SINGLE_OUTPUT_PWM)
                {
                    if (item.Current.Current != Core.IOArgumentType.EMPTY)
                    {
                        args[Core.IoDirectTokens.CURRENT] = item.Current.Current;
                    }
                }
                // The pin's Direct selection is passed as the pin's kind, and the argument set
                // goes with it.
                manager.AddDirect(item.Pin, item.Direct.Current, args);
            }

        }
    }
    /// <summary>
    /// The NY4 generator gets only the matrix inputs and outputs, and this family carries no
    /// current type or current value.
    /// </summary>
    class NY4DirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = NY4DirectViewModel.CreateViewModelCollection(CurrentProject);
            if (ShowDialog<View.IO.DirectKey.NY4DirectWindow>(vm))
            {
                var gen = new NY4_IOGenerator()
                {
                    MatrixIn = PinManager.MatrixInputs,
                    MatrixOut = PinManager.MatrixOutputs,
                };
                this.Create_Direct(gen, vm);
                gen.CreatResistor(PinManager);
                gen.Generate();
            }
        }

        private void Create_Direct(NY4_IOGenerator manager, NY4DirectViewModel vm)
        {
            foreach (var item in vm.Pins)
            {
                // A new dictionary is made for each pin and only non-EMPTY selections go into it,
                // so a pin with all four fields EMPTY is added with an empty dictionary.
                var ioArgs = new System.Collections.Generic.Dictionary<string, object>();
                if (item.InputType.Current != Core.IOArgumentType.EMPTY)
                {
                    ioArgs[Core.IoDirectTokens.INPUT] = item.InputType.Current;
                }

                if (item.Trigger.Current != Core.IOArgumentType.EMPTY)
                {
                    ioArgs[Core.IoDirectTokens.TRIGGER] = item.Trigger.Current;
                }

                if (item.Initial.Current != Core.IOArgumentType.EMPTY)
                {
                    ioArgs[Core.IoDirectTokens.INITIAL] = item.Initial.Current;
                }
                if (item.Busy.Current != Core.IOArgumentType.EMPTY)
                {
                    ioArgs[Core.IoDirectTokens.BUSY] = item.Busy.Current;
                }
                manager.AddDirect(item.Pin, item.Direct.Current, ioArgs);
            }

        }
    }
    /// <summary>
    /// NY7 pins go to the VALRATRA generator, which also receives the PinManager's input-resistor
    /// setting.
    /// </summary>
    class NY7DirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = NY7DirectViewModel.CreateViewModelCollection(CurrentProject);
            if (ShowDialog<View.IO.DirectKey.NY7DirectWindow>(vm))
            {
                var gen = new VALRATRA_IOGenerator()
                {
                    MatrixIn = PinManager.MatrixInputs,
                    MatrixOut = PinManager.MatrixOutputs,
                    InputResistor = PinManager.InputResistor,
                };

                // The per-pin loop is written inline here, with no separate Create_Direct helper.
                foreach (var item in vm.Pins)
                {
                    var ioArgs = new System.Collections.Generic.Dictionary<string, object>();
                    if (item.InputType.Current != Core.IOArgumentType.EMPTY)
                    {
                        ioArgs[Core.IoDirectTokens.INPUT] = item.InputType.Current;
                    }
                    if (item.Trigger.Current != Core.IOArgumentType.EMPTY)
                    {
                        ioArgs[Core.IoDirectTokens.TRIGGER] = item.Trigger.Current;
                    }
                    // CURRENT_TYPE is recorded when set, but this family never adds a CURRENT
                    // value.
                    if (item.CurrentType.Current != Core.IOArgumentType.EMPTY)
                    {
                        ioArgs[Core.IoDirectTokens.CURRENT_TYPE] = item.CurrentType.Current;
                    }
                    if (item.Initial.Current != Core.IOArgumentType.EMPTY)
                    {
                        ioArgs[Core.IoDirectTokens.INITIAL] = item.Initial.Current;
                    }
                    if (item.Busy.Current != Core.IOArgumentType.EMPTY)
                    {
                        ioArgs[Core.IoDirectTokens.BUSY] = item.Busy.Current;
                    }
                    gen.AddDirect(item.Pin, item.Direct.Current, ioArgs);

                }
                // VALRATRA writes by replacing the section directly, after all pins are added, instead
                // of the resistor and generate steps the other families use.
                gen.ReplaceSection();
            }
        }

    }
    /// <summary>
    /// This command differs from NY9TDirectKeyCommand only in its view model type, and it shares
    /// the NY9T dialog, generator and argument builder.
    /// </summary>
    class NY9T001ADirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = NY9T001ADirectViewModel.CreateViewModelCollection(CurrentProject);
            if (ShowDialog<View.IO.DirectKey.NY9TDirectWindow>(vm))
            {
                var gen = new NY9T_IOGenerator();
                this.Create_Direct(gen, vm);
                gen.CreatResistor(PinManager);
                gen.Generate();
            }
        }

        private void Create_Direct(NY9T_IOGenerator manager, NY9T001ADirectViewModel vm)
        {
            foreach (var item in vm.Pins)
            {
                // Detect pins are added with their Mode as the kind and an empty dictionary, and
                // they skip the PWM capability check.
                if (item.Mode.Current == Core.IOPinUsedType.Detect)
                {
                    manager.AddDirect(item.Pin, item.Mode.Current, new System.Collections.Generic.Dictionary<string, object>());
                    continue;
                }

                // The PinManager's PWM capability for the pin decides whether CreateArgs may
                // record current settings.
                var has_pwm = PinManager.PinHasCapability(item.Pin, Core.IOPinUsedType.PWM);

                NY9TDirectKeyCommand.CreateArgs(item, out var args, has_pwm);
                // PWM pins are added with Mode as their kind, and all other pins use their Direct
                // selection.
                if (item.Mode.Current == Core.IOPinUsedType.PWM)
                {
                    manager.AddDirect(item.Pin, item.Mode.Current, args);
                }
                else
                {
                    manager.AddDirect(item.Pin, item.Direct.Current, args);
                }
            }

        }
    }
    class NY9TDirectKeyCommand : SectionCommand
    {
        public override void Run()
        {
            // The flow matches the NY9T001A command: build the view model, confirm the dialog, add
            // the pins, then call CreatResistor and Generate.
            var vm = NY9TDirectViewModel.CreateViewModelCollection(CurrentProject);
            if (ShowDialog<View.IO.DirectKey.NY9TDirectWindow>(vm))
            {
                var gen = new NY9T_IOGenerator();
                this.Create_Direct(gen, vm);
                gen.CreatResistor(PinManager);
                gen.Generate();
            }
        }

        private void Create_Direct(NY9T_IOGenerator manager, NY9TDirectViewModel vm)
        {
            foreach (var item in vm.Pins)
            {
                // Detect pins take the same early path as in the NY9T001A command, with an empty
                // dictionary and no capability lookup.
                if (item.Mode.Current == Core.IOPinUsedType.Detect)
                {
                    manager.AddDirect(item.Pin, item.Mode.Current, new System.Collections.Generic.Dictionary<string, object>());
                    continue;
                }

                var has_pwm = PinManager.PinHasCapability(item.Pin, Core.IOPinUsedType.PWM);

                // CreateArgs is static, so the NY9T001A command calls it through this class's
                // name.
                CreateArgs(item, out var args, has_pwm);
                if(item.Mode.Current == Core.IOPinUsedType.PWM)
                {
                    manager.AddDirect(item.Pin, item.Mode.Current, args);
                }
                else
                {
                    manager.AddDirect(item.Pin, item.Direct.Current, args);
                }
        }
        }

        /// <summary>
        /// 創建
        /// </summary>
        public static void CreateArgs(IoDirectViewModel item,
            out System.Collections.Generic.Dictionary<string, object> args,
            bool canPWM)
        {
            // The dictionary is always new and holds only non-EMPTY selections, and which tokens
            // can appear depends on the Mode: Detect gives none, PWM gives only CONNECT and
            // current entries, and any other mode gives input, output, connect, current, initial
            // and busy entries.
            args = new System.Collections.Generic.Dictionary<string, object>();
            // This repeats the callers' Detect check, so a direct call for a Detect pin also
            // returns an empty dictionary.
            if (item.Mode.Current == Core.IOPinUsedType.Detect)
            {
                return;
            }
            if (item.Mode.Current == Core.IOPinUsedType.PWM)
            {
                // In PWM mode the input, output, initial and busy selections are ignored, even
                // when they are set.
                if (item.ConnectType.Current != Core.IOArgumentType.EMPTY)
                {
                    args[Core.IoDirectTokens.CONNECT] = item.ConnectType.Current;
                }
                // With canPWM false, current settings are dropped: a pin without PWM capability
                // but with CurrentType SINGLE_PWM_CURVE gets neither CURRENT_TYPE nor CURRENT.
                if (canPWM && item.CurrentType.Current != Core.IOArgumentType.EMPTY)
                {
                    args[Core.IoDirectTokens.CURRENT_TYPE] = item.CurrentType.Current;
                    if (item.CurrentType.Current == Core.IOArgumentType.SINGLE_PWM_CURVE ||
                        item.CurrentType.Current == Core.IOArgumentType.SINGLE_OUTPUT_PWM)
                    {
                        if (item.Current.Current != Core.IOArgumentType.EMPTY)
                        {
                            args[Core.IoDirectTokens.CURRENT] = item.Current.Current;
                        }
                    }
                }
                // Returning here keeps the general-mode entries below out of PWM pins.
                return;
            }

            // Each token below is added on its own, so a pin can carry any mix of them.
            if (item.InputType.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.INPUT] = item.InputType.Current;
            }
            if (item.OutputType.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.OUTPUT] = item.OutputType.Current;
            }

            if (item.ConnectType.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.CONNECT] = item.ConnectType.Current;
            }
            // The same canPWM gate and single-PWM CURRENT rule as in the PWM branch apply here.
            if (canPWM && item.CurrentType.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.CURRENT_TYPE] = item.CurrentType.Current;
                if (item.CurrentType.Current == Core.IOArgumentType.SINGLE_PWM_CURVE ||
                    item.CurrentType.Current == Core.IOArgumentType.SINGLE_OUTPUT_PWM)
                {
                    if (item.Current.Current != Core.IOArgumentType.EMPTY)
                    {
                        args[Core.IoDirectTokens.CURRENT] = item.Current.Current;
                    }
                }
            }
            if (item.Initial.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.INITIAL] = item.Initial.Current;
            }
            if (item.Busy.Current != Core.IOArgumentType.EMPTY)
            {
                args[Core.IoDirectTokens.BUSY] = item.Busy.Current;
            }
        }

    }
    /// <summary>
    /// The NX1 view model is built directly from the project's IoPinManager with no option table,
    /// unlike the NY4 resistor command.
    /// </summary>
    class NX1InputResistorCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NX1InputResistorViewModel(CurrentProject.IoPinManager);
            if (ShowDialog<View.IO.InputResistor.NX1InputResistorWindow>(vm))
            {
                // The map is keyed by pin, so if a pin appeared twice in vm.Pins, its later entry
                // would replace the earlier one.
                System.Collections.Generic.Dictionary<Core.IoPin, Core.IOArgumentType> Resistors
                    = new System.Collections.Generic.Dictionary<Core.IoPin, Core.IOArgumentType>();
                foreach (var item in vm.Pins)
                {
                    Resistors[item.Pin] = item.InputResistor;
                }
                // One input-resistor assignment is built from the combined resistor map, with a
                // flag that is false when the map is empty, and IOCodeGenerator then replaces the
                // IO variable assignment statements with it.
                IOCodeGenerator.ReplaceVariableAssignStatements_IO(
                    new VariableAssignStatementContent[]
                    {
                        IOCodeGenerator
                        .CreateInputResistor(
                            IOCodeGenerator.Generate_MultiResistor(Resistors), Resistors.Count>0)
                    });
            }
        }
    }
    /// <summary>
    /// NY4 gives its view model a fixed table of the resistor choices the dialog may offer.
    /// </summary>
    class NY4InputResistorCommand : SectionCommand
    {
        /// <summary>
        /// Only the weak and strong single-resistor types appear here, each paired with the label
        /// shown to the user.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<Core.IOArgumentType, string> Option =
                new System.Collections.Generic.Dictionary<Core.IOArgumentType, string>()
                {
                    {Core.IOArgumentType.SINGLE_RESISTOR_WEAK, "Weak (750K Ohm)" },
                    {Core.IOArgumentType.SINGLE_RESISTOR_STRONG,"Strong (33k Ohm)" },
                };
        public override void Run()
        {
            var vm = NY4InputResistorViewModel.Create(CurrentProject.IoPinManager, this.Option);
            if (ShowDialog<View.IO.InputResistor.NY4InputResistorWindow>(vm))
            {
                // The map is filled the same way as for NX1, one entry per pin from the dialog.
                System.Collections.Generic.Dictionary<Core.IoPin, Core.IOArgumentType> Resistors
                    = new System.Collections.Generic.Dictionary<Core.IoPin, Core.IOArgumentType>();
                foreach (var item in vm.Pins)
                {
                    Resistors[item.Pin] = item.InputResistor;
                }
                // The confirmed map goes through the same IOCodeGenerator steps as the NX1
                // command.
                IOCodeGenerator.ReplaceVariableAssignStatements_IO(
                    new VariableAssignStatementContent[]
                    {
                        IOCodeGenerator
                        .CreateInputResistor(
                            IOCodeGenerator
                            .Generate_MultiResistor(Resistors),Resistors.Count>0)
                    });
            }
        }
    }
}
