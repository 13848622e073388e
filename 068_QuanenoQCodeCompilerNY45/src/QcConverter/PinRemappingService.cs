/*
 * Answers pin remapping questions from the explicit pin pairs in the conversion config. A
 * dictionary holds the lookups, and the pairs themselves are kept exactly as given. The target
 * body's pins that no pair maps onto are also computed as the pins left unused after conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;

using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    internal class PinRemappingService : Quaneno.QCode.Syntax.Transform.IPinRemappingService
    {
        private Dictionary<PinName,PinName> map = new Dictionary<PinName, PinName>();
        /// <summary>
        /// Keeps every pair as given, including those with a null source. The map skips null
        /// sources, and if a source appears twice the later target wins.
        /// </summary>
        private List<Tuple<PinName,PinName>> mappingList;
        private List<PinName> notUsedPin;
        public PinRemappingService(IQcConvertConfig config){
            mappingList = config.PinRemapping.ToList();
            foreach(var item in config.PinRemapping){
                if (item.Item1 == null) {continue;}
                map[item.Item1]=item.Item2;
            }

            // Unused pins are the body pins minus every remap target. On N76 and N56 chips, port B
            // pins 0 to 5 are also excluded. For example, body pins A0, A1 and B0 with one pair
            // mapping onto A1 leave A0 on N76.
            var s = new HashSet<PinName>();
            // The cast assumes the target body implements IMicronMaskRom.
            var bodyPins = ((IMicronMaskRom)config.TargetBody).Pins.Select(x=>PinName.Get(x.Port,x.Feet));
            s.UnionWith(bodyPins);
            s.ExceptWith(config.PinRemapping.Select(x=>x.Item2));

            if (config.TargetBody.Family == ChipFamily.N76 || config.TargetBody.Family == ChipFamily.N56 ) {
                for (int i=0;i<=5;i++){
                    s.Remove(PinName.Get(MicronPort.B,i));
                }
            }

            notUsedPin = s.ToList();
        }
        IEnumerable<Tuple<PinName, PinName>> Quaneno.QCode.Syntax.Transform.IPinRemappingService.Mappings => mappingList;

        public IEnumerable<PinName> NotUsedPinAfterConvert => notUsedPin;

        /// <summary>
        /// Returns null when the pin has no mapping.
        /// </summary>
        public PinName GetRemappingPin(PinName originalPin)
        {
            if (map.TryGetValue(originalPin,out var result)) {
               return result;
            }else{
                return null;
            }
        }
        public bool IsPinNeedRemapping(PinName pin){
            return map.ContainsKey(pin);
        }
    }
}
