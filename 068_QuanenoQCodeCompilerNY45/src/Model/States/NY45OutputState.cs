/*
 * Builds the NY45 output state's pin list. Each output pin from the IO info is paired by position
 * with a state value and turned into a pin output object. A port that does not hold exactly four
 * outputs then gets no-change outputs for whichever of feet 0 to 3 it lacks. Finally every entry,
 * padding included, collects its own information through the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Model.States
{
  internal class NY45OutputState: QCodeOutputState
  {
  	#region Fields

    public readonly List<IPinOutput> OutputList = new List<IPinOutput>();

		#endregion

		#region Methods

  	public void collectInformation(IServiceProvider provider)
    {
    	var ioInfo = provider.GetService<INY45IoInfo>();
      
      for(var i = 0; i < ioInfo.OutputPins.Count(); ++i)
      {
        var pin = ioInfo.OutputPins.ElementAt(i);
        // ElementAtOrDefault gives null when there are fewer state values than pins, and
        // createPinOutput turns null into a no-change output at NO_LOCATION.
        var path = Paths.ElementAtOrDefault(i);
        OutputList.Add(createPinOutput(path, pin.Name));
      }

      foreach(var port in ioInfo.OutputPins.Select(p => p.Port).OrderBy(p => p).Distinct())
      {
        // ports is a lazy query over OutputList, so each Count and Any call sees outputs added
        // earlier in this loop. For example, a port with outputs on feet 0 and 2 has a count of 2,
        // so feet 1 and 3 get no-change outputs.
        var ports = OutputList.Where(o => o.Pin.Port == port);
        if(ports.Count() != 4)
        {
          for(var index = 0; index < 4; ++index)
          {
            if(!ports.Any(o => o.Pin.Feet == index))
            {
              OutputList.Add(createPinOutput(null, Quaneno.QCode.PinName.Get(port, index)));
            }
          }
        }
      }
      
      foreach(var pin in OutputList)
      {
      	pin.CollectInformation(provider);
      }
    }

  	private IPinOutput createPinOutput(QCodeOutputStateValue path, Quaneno.QCode.PinName pin)
    {
    	if(path == null)
      {
        return new NoChangePinOutput(pin, Syntax.Location.NO_LOCATION);
      }
      switch(path.Type)
      {
        case QCodeOutputStateValueType.Z:
          return new NoChangePinOutput(pin, path.Location);
        // L and H share one class and differ only by the level passed first: 0 for L, 1 for H.
        case QCodeOutputStateValueType.L:
          return new LowHighPinOutput(0, pin, path.Location);
        case QCodeOutputStateValueType.H:
          return new LowHighPinOutput(1, pin, path.Location);
        case QCodeOutputStateValueType.F:
          return new FdPinOutput(pin, path.Location);
        case QCodeOutputStateValueType.DigitalPWMOrPFM:
          return new QioPinOutput(pin, path.Location);
        case QCodeOutputStateValueType.Variable:
          return new VdxPinOutput(path.NAME, pin, path.Location);
        case QCodeOutputStateValueType.AnalogPWMOrPFM:
        	return new AioPinOutput(pin, path.Location);
        default:
          return new UnknownPinOutput(path.Type, pin, path.Location);
      }
    }

		#endregion
  }
}
