/*
 * Computes initial control and data register values for each port from the configured pin list and
 * publishes them as assembler definitions. Each pin ORs its bit, chosen by Feet, into per-port
 * accumulators, so pins on the same port combine. Afterwards one _CtrlInit definition and one
 * _DataInit definition are written for every port that had any pin.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
  internal class IoPinCollector : INyasmDefinitionProvider, INyasmContentProvider
  {
    public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }
    public void Collect(IServiceProvider provider)
    {
      var pins = provider.GetService<IIxbeZoIoInfo>();
      var options = provider.GetService<IOptionService>();
      // dmap gathers control bits and tmap gathers data bits; a port not yet in either map starts
      // at 0.
      var dmap = new Dictionary<MicronPort, int>();
      var tmap = new Dictionary<MicronPort, int>();
      foreach (var pin in pins.Pins)
      {
        var dval = 0;
        var tval = 0;
        if (dmap.ContainsKey(pin.Port))
          dval = dmap[pin.Port];
        if (tmap.ContainsKey(pin.Port))
          tval = tmap[pin.Port];
        // Output and IrOut leave the control bit clear, serial data out sets only the control bit,
        // and input-like modes set both bits. For example, an Input pin at Feet 3 and a HIGH
        // Output pin at Feet 0 on one port give control 0x08 and data 0x09.
        switch (pin.Mode)
        {
          case PinMode.Output:
            dval |= (0 << pin.Feet);
            switch (pin.OutputInitState)
            {
              case OutputInitial.HIGH:
                tval |= (1 << pin.Feet);
                break;
              case OutputInitial.LOW:
                tval |= (0 << pin.Feet);
                break;
            }
            break;
          case PinMode.SerialDTOut:
            dval |= (1 << pin.Feet);
            break;
          case PinMode.IrOut:
            dval |= (0 << pin.Feet);
            // The IR data bit is set only when the IrCarry option is present and is Positive.
            if (options.IsOptionSet(OptionId.IrCarry))
            {
              var ircarry = (IrCarry)options.GetValue(OptionId.IrCarry);
              switch (ircarry)
              {
                case IrCarry.Negative:
                  tval |= (0 << pin.Feet);
                  break;
                case IrCarry.Positive:
                  tval |= (1 << pin.Feet);
                  break;
              }
            }
            break;
          // These modes add no bits, but the write-back below still records their port, so it gets
          // definitions holding whatever other pins set, or 0.
          case PinMode.WkupLow:
          case PinMode.WkupHigh:
          case PinMode.PwmOut:
          case PinMode.EvntDRIn:
          case PinMode.User:
            break;
          case PinMode.Input:
          case PinMode.SerialDRIn:
          case PinMode.AnalogIn:
          case PinMode.AnalogInPullup:
            dval |= (1 << pin.Feet);
            tval |= (1 << pin.Feet);
            break;
        }
        dmap[pin.Port] = dval;
        tmap[pin.Port] = tval;
      }
      foreach (var port_value_pair in dmap)
      {
        // The port key is formatted into the name, so its text form decides the symbol name.
        defs.Add(new NyasmDefinition
        {
          Name = string.Format("{0}_CtrlInit", port_value_pair.Key),
          Value = CodegenHelper.AsExpression(port_value_pair.Value)
        });
      }
      foreach (var port_value_pair in tmap)
      {
        defs.Add(new NyasmDefinition
        {
          Name = string.Format("{0}_DataInit", port_value_pair.Key),
          Value = CodegenHelper.AsExpression(port_value_pair.Value)
        });
      }
    }

    private List<INyasmDefinition> defs = new List<INyasmDefinition>();
  }
}
