/*
 * Chooses an ice memory data processor for an emulator by matching substrings in the body name,
 * and logs which family it picked. The checks run in a fixed order and the first match wins, so
 * the order of branches decides the result when a name matches more than one. A name that matches
 * nothing yields null.
 */
using Miviria.Core;
using System;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
	public static class IceMemoryDataProcessorFactory
	{
		
		public static IIceMemoryDataProcessor CreateIceMemoryDataProcessor(IEmulator emulator,string bodyName)
		{
			// Contains is a case-sensitive substring search, so "NY4" does not match here; a null
			// bodyName throws.
			if (bodyName.Contains("ny4")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY4###");
				return new Ny4IceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("ny5")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY5###");
				return new Ny5IceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("ny6")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY6###");
				return new Ny6IceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("valratra")) {
				LoggingService.Info("###Ice Memory Data Processor change to VALRATRA###");
				return new Ny7IceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("ny8")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY8###");
				return new Ny8IceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("ny9t")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY9T###");
				return new Ny9TIceMemoryDataProcessor(emulator, bodyName);
			}
			
			else if (bodyName.Contains("ny9u") && bodyName.Contains("b")) {
				LoggingService.Info("###Ice Memory Data Processor change to NY9UB###");
				return new Ny9UbIceMemoryDataProcessor(emulator, bodyName);
			}

			// Callers must check for null before using the result.
			return null;
		}
	}
}
