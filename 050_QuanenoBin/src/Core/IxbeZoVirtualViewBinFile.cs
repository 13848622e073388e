/*
 * Builds the OTP image for this chip kind's bin files and trims unused output pins from speech
 * steps. GetOtpBuffer runs an ordered set of checks and returns an error result at the first
 * failure. Only after all checks pass does an OTP modifier rewrite the loaded buffer. DeletePins
 * cuts each step's output map down to the pins that the speech info displays.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using System.Collections.Generic;


namespace Quaneno.Bin.Core
{
    internal class IxbeZoVirtualViewBinFile : IxbeZoViewBinFile
    {
        internal IxbeZoVirtualViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        { }


        /// <summary>
        /// The target must be in the NY3P02S/NY5P02 or NY3P03S/NY5P03 families. A loaded buffer
        /// must exist before its length can be compared with the target's ROM size.
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            if (OtpManager.GetBodies(ChipFamily.NY3P02S_NY5P02Series, ChipFamily.NY3P03S_NY5P03Series)
                .All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }

            if (OtpBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);

            var otp = OtpManager.GetBody(id, revision);
            // The size limit is checked on the buffer as loaded, before the modifier changes it.
            if (otp.RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);

            Option<SwitchType> reset;
            // This rejects the bin only when the option is present and set to Disable. A bin
            // without an ExternalReset option passes.
            if (!otp.Supports(OtpFunction.DisableResetOption) && 
                TryGetOption(OptionItem.ExternalReset, out reset) && (reset.Value == SwitchType.Disable)) 
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_OPTION, new Dictionary<string, string> { 
                    { "OTP_ID", EnumEx.GetDescription(id)}, { "OPTION_NAME", "Reset"}});
            }
                
            
            var otpModify = GetOtpModify(id, revision, config);
            otpModify.Execute();

            return new BinBufferResult(otpModify.OtpBuffer);
        }

        /// <summary>
        /// Any exception from the base conversion is swallowed and reported as false.
        /// </summary>
        internal bool Convert(Configure.Core.QuanenoRiffIxbeZoVirtualConfigBlockInfo configBlockInfo)
        {
            try
            {
                return base.Convert(configBlockInfo);
            }
            catch
            {
                return false;
            }
        }


        #region Speech
        protected override void DeletePins(QuanenoRiffNY4QSpeechInfo qSpeechInfo)
        {
            List<PinType> unusedPin = null; // 記錄未選取的Pin腳，並將其在Step中output刪除
            foreach (var stepSpeech in Sentences)
            {
                foreach (var item in stepSpeech.Value.OfType<IxbeZoVirtualStep>())
                {
                    // The pins to drop are taken once, from the first IxbeZoVirtualStep met: they
                    // are the OutputSignal keys not in DisplayPins. That list is then removed from
                    // every later step in the same table set. ToList copies the keys, so no
                    // dictionary is changed while it is being enumerated.
                    if (unusedPin == null)
                        unusedPin = item.OutputSignal.Where(pin =>
                                                    !qSpeechInfo.DisplayPins.Contains(pin.Key))
                                                .Select(pin => pin.Key)
                                                .ToList();

                    foreach (var pin in unusedPin)
                        item.OutputSignal.Remove(pin);
                }
            }

            unusedPin = null; // 記錄未選取的Pin腳，並將其在Step中output刪除
            // A null second table set becomes an empty dictionary, which skips the loop. unusedPin
            // was reset so the list is taken afresh from this set's first step.
            foreach (var stepSpeech in Sentences_2nd ?? new Dictionary<StepTableType, List<IStep>>())
            {
                foreach (var item in stepSpeech.Value.OfType<IxbeZoVirtualStep>())
                {
                    if (unusedPin == null)
                        unusedPin = item.OutputSignal.Where(pin =>
                                                    !qSpeechInfo.DisplayPins.Contains(pin.Key))
                                                .Select(pin => pin.Key)
                                                .ToList();

                    foreach (var pin in unusedPin)
                        item.OutputSignal.Remove(pin);
                }
            }
        }
        #endregion
    }
}
