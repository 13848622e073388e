/*
 * Holds the LVR voltage conversion and compatible-body bookkeeping shared by the body definitions.
 * Subclasses must implement OptionSetting and may override the voltage conversion;
 * PinOptionSetting does nothing unless overridden.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;
    using Factory;
    using System;
    using System.Linq;

    internal abstract class Abstract_Quaneno_Body_Definition : IQuaneno_Body_Definition {
        public abstract void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom);
        /// <summary>
        /// Maps a source LVR voltage for the target body. Only V4p2 is changed: it becomes V4p0
        /// unless targetId is listed in OptionFactory.NOT_V42_BODY. Every other voltage is returned
        /// as is.
        /// </summary>
        protected virtual LvrVoltage LvrVoltageConvert(MaskRomId targetId, LvrVoltage voltage) {
            if ((voltage == LvrVoltage.V4p2) && !OptionFactory.NOT_V42_BODY.Any(body => body == targetId)) return LvrVoltage.V4p0;
            return voltage;
        }
        public virtual void PinOptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom, NY8MicronPin sourcePin, NY8MicronPin targetPin) {
        }

        /// <summary>
        /// Adds the pair (source id, id) to the target's history. Nothing is added when source and
        /// target share an id, when the source already is id, or when the same pair is already
        /// present, so repeated calls never duplicate an entry.
        /// </summary>
        protected void AddCompatibleBody(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom, MaskRomId id) {
            //4.2V対応化を行った品番をCompatibleBodyHistoryに格納する。
            if (sourceMaskRom.Id != targetMaskRom.Id && sourceMaskRom.Id != id
                && (!targetMaskRom.CompatibleBodyHistory.Any(item => (item.Item1 == sourceMaskRom.Id) && (item.Item2 == id)))) {
                targetMaskRom.CompatibleBodyHistory.Add(Tuple.Create(sourceMaskRom.Id, id));
            }
        }
    }
}
