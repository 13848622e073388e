/*
 * Emits the commands that drive the pins of one IO expander into a named output state.
 * collectInformation must run first, because it sets ExpId from the state name and both validate
 * and codegen read it. validate reports an expander that is not enabled. codegen builds a map from
 * pin to action in which every pin starts as NO_MODIFY, then overlays LOW or HIGH taken from the
 * state's Paths. It then writes one M_QCI_SetEXPxOut command for each expander port that has a
 * change, wrapping them in a comment and group markers.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.States;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeExpOutputState : Step
    {
        public string StateName { get; set; }
        /// <summary>
        /// Filled by collectInformation; validate treats -1 as having no expander and skips the
        /// enabled check.
        /// </summary>
        public int ExpId { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var expOutputStateService = provider.GetService<IIoExpanderOutputStateService>();
            ExpId = expOutputStateService.FetchExpanderId(this.StateName);
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var errors = serviceProvider.GetService<IErrorCollect>();
            var ioExpanderService = serviceProvider.GetService<IIoExpanderService>();

            // An ExpId of -1 short-circuits here, so no error is reported for it.
            if (ExpId != -1 && !ioExpanderService.IsEnabled(ExpId))
                errors.Add(Location, QCodeErrorId.IO_EXPANDER_IS_NOT_ENABLED, "IO Expander " + ExpId);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {

            var ioExpanderService = provider.GetService<IIoExpanderService>();
            var pinmapping = ioExpanderService.GetPinMapping(ExpId);

            var outputStateService = provider.GetService<IIoExpanderOutputStateService>();
            var outputState = outputStateService.Get(StateName);

            // Get all State needs
            Dictionary<PinName, QCodeOutputStateValueType> actions = new Dictionary<PinName, QCodeOutputStateValueType>();
            // Every pin starts as NO_MODIFY, so ports that the state never touches are filtered
            // out further down.
            foreach(var pin in pinmapping.Pins)
                actions[pin.Name] = QCodeOutputStateValueType.NO_MODIFY;

            // Pairs each direct output pin with its position; that position picks the entry in
            // outputState.Paths, so path i drives the i-th direct output pin.
            foreach (var r in pinmapping.DirectOutputPins.Select((o, i) => new Tuple<int, PinName>(i, o)))
            {
                int index = r.Item1;
                PinName pinName = r.Item2;

                // When Paths has fewer entries than there are direct output pins, the extra pins
                // get null here and keep NO_MODIFY.
                var outputval = outputState.Paths.ElementAtOrDefault(index);
                if (outputval == null)
                    continue;

                // Only LOW and HIGH overwrite the default; every other value type leaves the pin
                // as NO_MODIFY.
                switch (outputval.Type)
                {
                    case QCodeOutputStateValueType.LOW:
                    case QCodeOutputStateValueType.HIGH:
                        actions[pinName] = outputval.Type;
                        break;
                    default:
                        break;
                }
            }

            // Generate code for state.
            var ret = new NyasmCodeCollection();
            foreach (var port in IoExpanderHelper.GetExpanderPorts(this.ExpId))
            {
                var k = actions.Where(kvp => kvp.Key.Port == port);
                // A port gets a command only if at least one of its pins is LOW or HIGH.
                if (!k.All(kvp => kvp.Value == QCodeOutputStateValueType.NO_MODIFY))
                {
                    // Get Param of I2cPort
                    int extId, i2cPort;
                    // The bool result and extId are not used; only i2cPort goes into the command.
                    ioExpanderService.TryGetCodegenParam(port, out extId, out i2cPort);


                    var paramList = new List<INyasmExpression>();
                    paramList.Add(ExpId.AsExpression());
                    paramList.Add(i2cPort.AsExpression());

                    // Always six pin arguments per port, each found with First, which throws if
                    // pin 0-5 of this port is missing from actions. Example: pin 0 HIGH, pin 3
                    // LOW, the rest unchanged gives ExpId, i2cPort, 1, 2, 2, 0, 2, 2.
                    for (int i = 0; i < 6; i++)
                    {
                        switch (k.First(kvp => kvp.Key == PinName.Get(port, i)).Value)
                        {
                            case QCodeOutputStateValueType.HIGH: paramList.Add(1.AsExpression()); break;
                            case QCodeOutputStateValueType.LOW: paramList.Add(0.AsExpression()); break;
                            default: paramList.Add(2.AsExpression()); break;
                        }
                    }

                    var command = new NyasmCommand("M_QCI_SetEXPxOut", paramList);

                    ret.AddCode(command);
                }
            }

            // The header and group markers are added only when a command exists, so a state with
            // no changes yields an empty collection.
            if (ret.CodeCount > 0)
            {
                ret.InsertCode(0,
                    new NyasmCodeCollection()
                        .AddCode(new NyasmComment(StateName))
                        .AddCode(NyasmBeginGroupCode.Instance)
                );
                ret.AddCode(NyasmEndGroupCode.Instance);
            }

            return ret;
        }
    }
}
