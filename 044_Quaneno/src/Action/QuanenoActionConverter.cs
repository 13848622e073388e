/*
 * Validates conversion settings, channels, sections and output-port wiring, then turns channel
 * data into byte buffers keyed by output name. It picks a different back-end converter for each
 * chip series, based on the runtime type of the settings object. Public entry points dispatch on
 * that type to per-series methods, and each of those collects every validation error into one
 * failed result before it builds any converter settings. Single-channel and multi-channel paths
 * differ in file type (vix or vdx), in whether a ports state is passed along, and in how the
 * output key is named. The file-based entry points open a VioFile and feed its channels through
 * the same dispatchers, and all user-facing text comes from one message catalogue held in a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Action.Core;

using AcConSettings = Quaneno.ActionConverter.Action.ConvertSettings;
using AcDefinitions = Quaneno.ActionConverter.Action;

namespace Quaneno.Action
{
    /// <summary>
    /// Holds no state apart from the message catalogue. Public methods report validation and
    /// converter failures through an ActionConvertResult whose Result is Fail and whose
    /// ErrorMessages explain why.
    /// </summary>
    public class QuanenoActionConverter
    {
        #region Member

        /// <summary>
        /// Catalogue of user-facing texts addressed by numeric id plus formatting arguments; null
        /// is passed where a message takes none. Every validator and converter method draws its
        /// messages from this one instance.
        /// </summary>
        readonly ConvertMessageList _convertMessageList = new ConvertMessageList();

        #endregion

        #region basic method ConvertSingleChannel/ConvertMultiChannel/ValidateChannels

        /// <summary>
        /// Shared back end for the NY4, NY5, NY6 and NY7 single-channel paths, which differ only in
        /// the settings they validate and all arrive here with vix settings already built. The
        /// converter is given a one-element channel list and fills a dictionary of outputs; on
        /// success only the entry keyed by the channel's name is kept.
        /// </summary>
        private ActionConvertResult ConvertSingleChannel(AcConSettings settings, IChannel channel)
        {
            // Starts as Success and is only ever downgraded; callers read Result and ErrorMessages
            // together.
            var convertRes = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var converter = new Quaneno.ActionConverter.Action.NY4Converter();
                var dict = new Dictionary<string, List<byte>>();
                // The out parameter replaces the dictionary created on the line above, so whatever
                // the converter returns is what gets indexed below.
                var converterRes = converter.Convert(settings, new List<IChannel> { channel }, out dict);
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                {
                    // Indexing by channel.Name throws KeyNotFoundException if the converter keyed
                    // its output differently; the catch below turns that into a failed result with
                    // message 105 rather than letting it escape.
                    convertRes.ConvertData = new Dictionary<string, List<byte>>() { { channel.Name, dict[channel.Name] } };
                }
                else
                {
                    // No data is attached on failure; the converter's own messages copied below
                    // carry the reason.
                    convertRes.Result = ConvertResult.Fail;
                }

                // Converter errors and then warnings are both copied into ErrorMessages; only the
                // Type field tells a warning from an error, so consumers have to filter by Type
                // rather than by list.
                foreach (var error in converterRes.ErrorMessages.Select(error => new ConvertMessage { Type = ConvertMessageType.Error, Description = error.Message }))
                {
                    convertRes.ErrorMessages.Add(error);
                }
                foreach (var warnning in converterRes.WarningMessages.Select(warnning => new ConvertMessage { Type = ConvertMessageType.Warnning, Description = warnning.Message }))
                {
                    convertRes.ErrorMessages.Add(warnning);
                }
            }
            catch (Exception ex)
            {
                var msgEx = ex.Message;
                // Any exception from the converter, including a missing output key, marks the
                // whole result failed and adds one catalogue message 105 naming the channel.
                convertRes.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, channel.Name)
                };
                convertRes.ErrorMessages.Add(error);
            }

            return convertRes;
        }


        /// <summary>
        /// Copies the output-port layout into the converter's ports model, one Port per output port
        /// in the same order. Each pin index i takes the ActionLabel of output pin i as its
        /// CorrespondingActionLabel. Example: output pins labelled "A", "" and "B" give pins 0, 1
        /// and 2 the labels "A", "" and "B", so an unwired middle position keeps its place.
        /// </summary>
        private static AcDefinitions.PortsState OutputPortsToPortsState(OutputState outputState)
        {
            var portsState = new AcDefinitions.PortsState();
            foreach (var port in outputState.OutputPorts)
            {
                var acPort = new AcDefinitions.Port(port.Name, port.OutputPins.Count);
                for (int i = 0; i < acPort.Pins.Count; i++)
                {
                    var pin = port.OutputPins[i];
                    acPort.Pins[i].CorrespondingActionLabel = pin.ActionLabel;
                }
                portsState.Ports.Add(acPort);
            }

            return portsState;
        }


        /// <summary>
        /// Shared back end for the NY4 to NY7 multi-channel paths, which hand it vdx settings with
        /// a ports state. All channels go to one converter call and produce one combined output.
        /// The result keeps only the entry whose key is the file-name part of
        /// MultiChannelListFileName.
        /// </summary>
        private ActionConvertResult ConvertMultiChannel(AcConSettings settings, List<IChannel> channels)
        {
            var convertRes = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var converter = new Quaneno.ActionConverter.Action.NY4Converter();
                var dict = new Dictionary<string, List<byte>>();
                var converterRes = converter.Convert(settings, channels, out dict);
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                {
                    convertRes.ConvertData = new Dictionary<string, List<byte>>();
                    // Example: a MultiChannelListFileName ending in list.vdx gives the key
                    // "list.vdx". If the converter did not produce that key, the lookup throws and
                    // the catch reports failure.
                    var fileName = System.IO.Path.GetFileName(settings.MultiChannelListFileName);
                    convertRes.ConvertData.Add(fileName, dict[fileName]);
                }
                else
                {
                    convertRes.Result = ConvertResult.Fail;
                }

                // Errors and warnings are copied with plain loops, but to the same place as in the
                // single-channel helper: both land in ErrorMessages, told apart by Type.
                foreach (var error in converterRes.ErrorMessages)
                {
                    var convertMessage = new ConvertMessage { Type = ConvertMessageType.Error, Description = error.Message };
                    convertRes.ErrorMessages.Add(convertMessage);
                }
                foreach (var warnning in converterRes.WarningMessages)
                {
                    var convertMessage = new ConvertMessage { Type = ConvertMessageType.Warnning, Description = warnning.Message };
                    convertRes.ErrorMessages.Add(convertMessage);
                }
            }
            catch (Exception ex)
            {
                var msgEx = ex.Message;
                convertRes.Result = ConvertResult.Fail;
                // With no single channel to name, message 105 is filled with the fixed text "Multi
                // Channel".
                ConvertMessage error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error, 
                    Description = this._convertMessageList.GetMessage(105, "Multi Channel")
                };
                convertRes.ErrorMessages.Add(error);
            }

            return convertRes;
        }


        /// <summary>
        /// Maps the runtime settings type to the series name used in message 103, and the first
        /// matching is-check wins. Null settings or any type not listed give string.Empty, which
        /// callers replace with a generic label. Ny7ActionConvertSettings maps to "VALRATRA".
        /// </summary>
        private static string GetIcSeriesString(IActionConvertSettings settings)
        {
            var res = string.Empty;
            if (settings != null)
            {
                if (settings is Nx1ActionConvertSettings) res = "NX1";
                else if (settings is Ny1ActionConvertSettings) res = "NY1";
                else if (settings is Ny4ActionConvertSettings) res = "NY4";
                else if (settings is Ny5ActionConvertSettings) res = "NY5";
                else if (settings is Ny6ActionConvertSettings) res = "NY6";
                else if (settings is Ny7ActionConvertSettings) res = "VALRATRA";
                else if (settings is TelteNixActionConvertSettings) res = "TELTENIX";
                else if (settings is Ny9TActionConvertSettings) res = "NY9T";
            }

            return res;
        }

        /// <summary>
        /// Returns null when the file opened and a ready-made error otherwise, so callers test the
        /// return value before touching vioFile. On any exception from the VioFile constructor,
        /// vioFile stays null and message 4 is returned without the exception text.
        /// </summary>
        private ConvertMessage OpenVioFile(string filePath, out VioFile vioFile)
        {
            vioFile = null;
            ConvertMessage error = null;
            try
            {
                vioFile = new VioFile(filePath);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                vioFile = null;
                error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(4, null)
                };
            }
            return error;
        }

        /// <summary>
        /// Builds the error for a missing settings object: message 101 filled with "Convert
        /// settings". The same id is used with other names for null channels, sections and port
        /// collections.
        /// </summary>
        private ConvertMessage GenerateNullConvertSettingsMessage()
        {
            var msg = this._convertMessageList.GetMessage(101, "Convert settings");
            var error = new ConvertMessage
            {
                Type = ConvertMessageType.Error,
                Description = msg
            };
            return error;
        }

        /// <summary>
        /// Adds the message only if no existing entry has the same Type and the same Description.
        /// isUniqueMessage is true when such an entry already exists, so the message is added only
        /// when it is false. This keeps a message that every channel repeats during a file-wide
        /// merge down to one entry.
        /// </summary>
        static private void AddUniqueConvertMessage(ICollection<ConvertMessage> convertMessages, ConvertMessage addConvertMessage)
        {
            bool isUniqueMessage = convertMessages.Any(convertMessage => convertMessage.Type == addConvertMessage.Type
                && convertMessage.Description == addConvertMessage.Description);

            if (!isUniqueMessage) convertMessages.Add(addConvertMessage);
        }

        #endregion

        #region basic method Validate

        /// <summary>
        /// Both bounds are inclusive. With the 20 and 150 that every caller uses, 20 and 150 pass
        /// while 19.9 and 150.5 fail. Returns null when valid; on failure, message 201 carries the
        /// bounds formatted with ToString.
        /// </summary>
        private ConvertMessage ValidateFrameRate(double frameRate, double minimum, double maximum)
        {
            ConvertMessage error = null;
            if (frameRate < minimum || frameRate > maximum)
            {
                var msg = this._convertMessageList.GetMessage(201, minimum.ToString(), maximum.ToString());
                error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
            }
            return error;
        }

        /// <summary>
        /// Membership is tested with exact double equality, so 1.024 passes for NY4 but 1.0240001
        /// does not. A null list disables the check. The message id follows the number of allowed
        /// values, with one id for each count from one to five, and every list used in this class
        /// has between one and four entries.
        /// </summary>
        private ConvertMessage ValidateTimeBase(double timeBase, List<double> timeBaseList)
        {
            ConvertMessage error = null;
            if (timeBaseList != null && !timeBaseList.Contains(timeBase))
            {
                // The allowed values become strings in list order, so the message shows them as
                // configured; { 0.256, 1.024 } becomes "0.256" and "1.024".
                var checkStrings = new string[timeBaseList.Count];
                for (var i = 0; i < timeBaseList.Count; i++)
                {
                    checkStrings[i] = timeBaseList[i].ToString();
                }

                var msg = string.Empty;
                // Example: NY6's two-entry list selects id 202, which receives both strings as its
                // arguments.
                if (timeBaseList.Count == 1)
                    msg = this._convertMessageList.GetMessage(102, checkStrings);
                else if (timeBaseList.Count == 2)
                    msg = this._convertMessageList.GetMessage(202, checkStrings);
                else if(timeBaseList.Count == 3)
                    msg = this._convertMessageList.GetMessage(302, checkStrings);
                else if (timeBaseList.Count == 4)
                    msg = this._convertMessageList.GetMessage(402, checkStrings);
                else if (timeBaseList.Count == 5)
                    msg = this._convertMessageList.GetMessage(502, checkStrings);

                error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
            }
            return error;
        }

        /// <summary>
        /// Returns null for a usable channel. A null channel gives message 101 naming "Channel". A
        /// channel with fewer than two nodes gives message 1, so zero or one node is rejected and
        /// two is the minimum accepted.
        /// </summary>
        private ConvertMessage ValidateChannel(IChannel channel)
        {
            ConvertMessage error = null;
            if (channel == null)
            {
                var msg = this._convertMessageList.GetMessage(101, "Channel");
                error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
            }
            else
            {
                if (channel.Nodes.Count < 2)
                {
                    var msg = this._convertMessageList.GetMessage(1, null);
                    error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = msg
                    };
                }
            }
            return error;
        }
        /// <summary>
        /// Returns null rather than an empty list when every channel passes, and that null is what
        /// each caller tests for. A null collection gives one 101 error and an empty one gives
        /// message 2. Otherwise there is one entry per failing channel, in channel order.
        /// </summary>
        private List<ConvertMessage> ValidateChannels(ICollection<IChannel> channels)
        {
            List<ConvertMessage> errors = null;
            if (channels == null)
            {
                errors = new List<ConvertMessage>();
                var msg = this._convertMessageList.GetMessage(101, "Channels");
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
                errors.Add(error);
            }
            else
            {
                if (channels.Count > 0)
                {
                    foreach (var error in channels.Select(ValidateChannel).Where(msg => msg != null))
                    {
                        // The list is created only at the first failing channel, which keeps the
                        // null-means-valid contract.
                        if (errors == null) errors = new List<ConvertMessage>();
                        errors.Add(error);
                    }
                }
                else
                {
                    errors = new List<ConvertMessage>();
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(2, null)
                    };
                    errors.Add(error);
                }
            }
            return errors;
        }
        /// <summary>
        /// Same shape as ValidateChannels, applied to a section's channels. A null section gives
        /// message 101 naming "Section", and a section with no channels gives message 5. Otherwise
        /// each failing channel contributes its own message, and the method returns null when all
        /// pass.
        /// </summary>
        private List<ConvertMessage> ValidateSection(ISection section)
        {
            List<ConvertMessage> errors = null;
            if (section == null)
            {
                errors = new List<ConvertMessage>();
                var msg = this._convertMessageList.GetMessage(101, "Section");
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
                errors.Add(error);
            }
            else
            {
                if (section.Channels.Count > 0)
                {
                    foreach (var error in section.Channels.Select(ValidateChannel).Where(msg => msg != null))
                    {
                        if (errors == null) errors = new List<ConvertMessage>();
                        errors.Add(error);
                    }
                }
                else
                {
                    errors = new List<ConvertMessage>();
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(5, null)
                    };
                    errors.Add(error);
                }
            }
            return errors;
        }

        /// <summary>
        /// Checks that every wired output pin refers to an existing channel label. Null ports give
        /// a 101 error and an empty port collection gives message 3. A pin whose ActionLabel is
        /// string.Empty counts as unwired and is skipped. Any other label with no channel carrying
        /// the same Label yields message 301 with the label, port name and pin number; for example,
        /// pin 2 of port "PA" labelled "Walk" with no "Walk" channel produces one 301 message.
        /// </summary>
        private List<ConvertMessage> ValidateOutputPorts(List<IChannel> channels, ICollection<OutputPort> outputPorts)
        {
            List<ConvertMessage> errors = null;
            if (outputPorts == null)
            {
                errors = new List<ConvertMessage>();
                var msg = this._convertMessageList.GetMessage(101, "OutputPorts");
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = msg
                };
                errors.Add(error);
            }
            else
            {
                // With null channels the wiring cannot be checked, so nothing is reported here;
                // every caller runs ValidateChannels first, and that already reports the null
                // list.
                if (channels == null) return errors;
                if (outputPorts.Count > 0)
                {
                    foreach (var outputPort in outputPorts)
                    {
                        // Each non-empty pin is paired with whether any channel's Label matches
                        // it, and only the unmatched pins are kept; the channel search is linear
                        // for each pin.
                        foreach (var outputPin in outputPort.OutputPins
                            .Where(pin => pin.ActionLabel != string.Empty)
                            .Select(pin => new { pin, existed = channels.Any(ch => ch.Label == pin.ActionLabel) })
                            .Where(a => !a.existed)
                            .Select(a => a.pin))
                        {
                            if (errors == null) errors = new List<ConvertMessage>();
                            var msg = this._convertMessageList.GetMessage(301, outputPin.ActionLabel, outputPort.Name, outputPin.Number.ToString());
                            var error = new ConvertMessage
                            {
                                Type = ConvertMessageType.Error,
                                Description = msg
                            };
                            errors.Add(error);
                        }
                    }
                }
                else
                {
                    errors = new List<ConvertMessage>();
                    var msg = this._convertMessageList.GetMessage(3, null);
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = msg
                    };
                    errors.Add(error);
                }
            }
            return errors;
        }

        /// <summary>
        /// Returns null when the settings pass. NY4 accepts frame rates from 20 to 150 inclusive
        /// and exactly one of four time bases. Both checks run, so the caller sees every problem at
        /// once, frame rate first; frame rate 10 with time base 1.0 gives two messages, 201 then
        /// 402.
        /// </summary>
        private List<ConvertMessage> ValidateNy4ConvertSettings(Ny4ActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            // Allowed NY4 time bases; ValidateTimeBase compares against them by exact equality.
            var TimeBaseList = new List<double> { 0.256, 0.512, 1.024, 2.048 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                // Any frame-rate error becomes the first entry, and the time-base check below
                // still runs.
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }

        /// <summary>
        /// Same limits as NY4: frame rate 20 to 150 and the same four time bases. Null settings
        /// give the single 101 message.
        /// </summary>
        private List<ConvertMessage> ValidateNy5ConvertSettings(Ny5ActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            var TimeBaseList = new List<double> { 0.256, 0.512, 1.024, 2.048 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }


        /// <summary>
        /// NY6 narrows the time base to two values, so 0.512, which is valid for NY4 and NY5, fails
        /// here with message 202.
        /// </summary>
        private List<ConvertMessage> ValidateNy6ConvertSettings(Ny6ActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            var TimeBaseList = new List<double> { 0.256, 1.024 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }

        /// <summary>
        /// Same rules as NY6: frame rate 20 to 150 and a time base of 0.256 or 1.024.
        /// </summary>
        private List<ConvertMessage> ValidateNy7ConvertSettings(Ny7ActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            var TimeBaseList = new List<double> { 0.256, 1.024 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }

        /// <summary>
        /// TELTENIX allows three smaller time bases, so a failure reports message 302 listing
        /// 0.0625, 0.125 and 0.25. The frame-rate range is the usual 20 to 150.
        /// </summary>
        private List<ConvertMessage> ValidateTelteNixConvertSettings(TelteNixActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            var TimeBaseList = new List<double> { 0.0625, 0.125, 0.25 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }

        /// <summary>
        /// NY9T takes time bases of 1 or 4, so any other value, such as 2, yields message 202. The
        /// frame rate uses the usual 20 to 150 range.
        /// </summary>
        private List<ConvertMessage> ValidateNy9TConvertSettings(Ny9TActionConvertSettings settings)
        {
            List<ConvertMessage> errors = null;
            var TimeBaseList = new List<double> { 1, 4 };
            if (settings == null)
            {
                errors = new List<ConvertMessage>();
                var error = this.GenerateNullConvertSettingsMessage();
                errors.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    errors = new List<ConvertMessage> { err1 };
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (errors == null) errors = new List<ConvertMessage>();
                    errors.Add(err2);
                }
            }

            return errors;
        }
        #endregion

        #region per converter

        /// <summary>
        /// NX1 checks its settings here rather than through a separate settings validator: frame
        /// rate 20 to 150 and time base 0.25 or 1. Every problem, including a bad channel, is
        /// gathered into one failed result before returning. Settings are dereferenced only after
        /// that point, so null settings never reach the converter.
        /// </summary>
        private ActionConvertResult ConvertNx1SingleChannel(Nx1ActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var TimeBaseList = new List<double> { 0.25, 1 };
            if (settings == null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = this.GenerateNullConvertSettingsMessage();
                res.ErrorMessages.Add(error);
            }
            else
            {
                var err1 = this.ValidateFrameRate(settings.FrameRate, 20, 150);
                if (err1 != null)
                {
                    res = new ActionConvertResult(ConvertResult.Fail);
                    res.ErrorMessages.Add(err1);
                }

                var err2 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err2 != null)
                {
                    if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                    res.ErrorMessages.Add(err2);
                }
            }

            // The channel is validated even when the settings already failed, so one call reports
            // both kinds of problem.
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            // A non-null result at this point always means at least one validation failure;
            // success results are created only below.
            if (res != null) return res;

            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                // NX1 produces vix output. ListFileDirectory is the folder part of ListFilePath,
                // and for a bare file name GetDirectoryName returns an empty string.
                var convSettings = new AcConSettings
                {
                    Type = AcDefinitions.ConvertFileType.vix,
                    FrameRate = settings.FrameRate,
                    TimeBase = settings.TimeBase,
                    OutputListFile = settings.OutputListFile,
                    ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
                };
                var converter = new Quaneno.ActionConverter.Action.NX1Converter();
                // NX1Converter returns its data inside the result object instead of through an out
                // dictionary, and its whole Datas dictionary is taken as is.
                var converterRes = converter.Convert(convSettings, new List<IChannel> { channel });
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                    res.ConvertData = converterRes.Datas;
                else
                    res.Result = ConvertResult.Fail;

                foreach (var error in converterRes.ErrorMessages.Select(error => new ConvertMessage { Type = ConvertMessageType.Error, Description = error.Message }))
                {
                    res.ErrorMessages.Add(error);
                }
                foreach (var warnning in converterRes.WarningMessages.Select(warnning => new ConvertMessage { Type = ConvertMessageType.Warnning, Description = warnning.Message }))
                {
                    // On this path warnings go to WarnningMessages, whereas the NY4 to NY7 and
                    // NY9T paths put them in ErrorMessages with Type Warnning; the file-wide merge
                    // copies both lists.
                    res.WarnningMessages.Add(warnning);
                }
            }
            catch (Exception)
            {
                // channel is non-null here because ValidateChannel passed, so channel.Name is
                // usable in message 105.
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, channel.Name)
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// NY1 converts a whole section rather than a channel and checks only the time base, which
        /// must be exactly 7.8125 (message 102 otherwise); there is no frame-rate check. Section
        /// errors are appended after any settings error, and the converter runs only when both
        /// checks pass.
        /// </summary>
        private ActionConvertResult ConvertNy1SingleSection(Ny1ActionConvertSettings settings, ISection section)
        {
            ActionConvertResult res = null;
            var TimeBaseList = new List<double> { 7.8125 };
            if (settings == null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = this.GenerateNullConvertSettingsMessage();
                res.ErrorMessages.Add(error);
            }
            else
            {
                var err1 = this.ValidateTimeBase(settings.TimeBase, TimeBaseList);
                if (err1 != null)
                {
                    res = new ActionConvertResult(ConvertResult.Fail);
                    res.ErrorMessages.Add(err1);
                }
            }

            var sectionErrors = this.ValidateSection(section);
            if (sectionErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(sectionErrors);
            }
            // Any validation failure returns here, before the converter sees either the section or
            // the settings.
            if (res != null) return res;

            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var converter = new Quaneno.ActionConverter.Action.NY1Converter();
                List<byte> data;
                // The converter hands back a single byte list, which is stored under the section's
                // name.
                var converterRes = converter.Convert(section, out data);
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                {
                    res.ConvertData.Add(section.Name, data);
                }
                else
                {
                    // On converter failure only the generic message 105 with the section name is
                    // recorded; this path does not copy the converter's own messages.
                    res.Result = ConvertResult.Fail;
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(105, section.Name)
                    };
                    res.ErrorMessages.Add(error);
                }
            }
            catch (Exception)
            {
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, section.Name)
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Validates settings and channel, collecting every error, then builds vix settings and
        /// delegates to the shared helper. Period is passed through without a range check.
        /// </summary>
        private ActionConvertResult ConvertNy4SingleChannel(Ny4ActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy4ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            // settings is non-null here, because null settings would have produced an error and
            // returned above.
            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vix,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
            };
            // The helper owns the converter call and its exception handling, so this level needs
            // no try block.
            return this.ConvertSingleChannel(convSettings, channel);
        }

        /// <summary>
        /// Runs three validations in turn (settings, channels, then output-port wiring) and keeps
        /// every message from each before failing. Only when all pass are vdx settings built. The
        /// full ListFilePath becomes MultiChannelListFileName so the helper can find the combined
        /// output by its file name, and the port wiring is converted to a PortsState.
        /// </summary>
        private ActionConvertResult ConvertNy4MultiChannel(Ny4ActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy4ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            // Wiring is checked against the same channel list that will be converted, so a label
            // counts only if its channel is part of this conversion.
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vdx,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath),
                MultiChannelListFileName = settings.ListFilePath,
                PortsState = OutputPortsToPortsState(outputState)
            };
            return this.ConvertMultiChannel(convSettings, channels);
        }

        /// <summary>
        /// Same flow as the NY4 single-channel path; only the settings validator differs.
        /// </summary>
        private ActionConvertResult ConvertNy5SingleChannel(Ny5ActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy5ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vix,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
            };
            return this.ConvertSingleChannel(convSettings, channel);
        }

        /// <summary>
        /// Same flow as the NY4 multi-channel path, with NY5 validation.
        /// </summary>
        private ActionConvertResult ConvertNy5MultiChannel(Ny5ActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy5ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vdx,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath),
                MultiChannelListFileName = settings.ListFilePath,
                PortsState = OutputPortsToPortsState(outputState)
            };
            return this.ConvertMultiChannel(convSettings, channels);
        }

        /// <summary>
        /// Same flow as the NY4 single-channel path, with NY6's two-value time-base check.
        /// </summary>
        private ActionConvertResult ConvertNy6SingleChannel(Ny6ActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy6ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vix,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
            };
            return this.ConvertSingleChannel(convSettings, channel);
        }

        /// <summary>
        /// Same as the NY4 multi-channel path, except that DiscardRemainder is set to false
        /// explicitly; NY4 and NY5 leave it at the settings class's initial value.
        /// </summary>
        private ActionConvertResult ConvertNy6MultiChannel(Ny6ActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy6ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vdx,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath),
                MultiChannelListFileName = settings.ListFilePath,
                DiscardRemainder = false,
                PortsState = OutputPortsToPortsState(outputState)
            };
            return this.ConvertMultiChannel(convSettings, channels);
        }

        /// <summary>
        /// Identical to the NY6 single-channel path apart from the validator.
        /// </summary>
        private ActionConvertResult ConvertNy7SingleChannel(Ny7ActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy7ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vix,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
            };
            return this.ConvertSingleChannel(convSettings, channel);
        }

        /// <summary>
        /// Identical to the NY6 multi-channel path, including DiscardRemainder set to false, apart
        /// from the validator.
        /// </summary>
        private ActionConvertResult ConvertNy7MultiChannel(Ny7ActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy7ConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            var convSettings = new AcConSettings
            {
                Type = AcDefinitions.ConvertFileType.vdx,
                FrameRate = settings.FrameRate,
                TimeBase = settings.TimeBase,
                Period = settings.Period,
                OutputListFile = settings.OutputListFile,
                ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath),
                MultiChannelListFileName = settings.ListFilePath,
                DiscardRemainder = false,
                PortsState = OutputPortsToPortsState(outputState)
            };
            return this.ConvertMultiChannel(convSettings, channels);
        }

        /// <summary>
        /// TELTENIX uses its own converter, which returns the bytes directly, and a null return
        /// counts as failure with message 105. That converter returns no messages, so only
        /// catalogue messages appear on this path.
        /// </summary>
        private ActionConvertResult ConvertTelteNixSingleChannel(TelteNixActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateTelteNixConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                // TELTENIX has its own settings class and converter. It carries Extension but not the
                // vix/vdx Type.
                var convSettings = new Quaneno.Action.ActionConverter.TelteNixConvertSettings
                {
                    Extension = settings.Extension,
                    FrameRate = settings.FrameRate,
                    Period = settings.Period,
                    TimeBase = settings.TimeBase,
                    OutputListFile = settings.OutputListFile,
                    ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
                };
                var converter = new Quaneno.Action.ActionConverter.TELTENIXActionConverter();
                var data = converter.ConvertSingleChannel(convSettings, channel);
                if (data != null)
                {
                    // The output is keyed by channel name, matching the other single-channel
                    // paths.
                    res.ConvertData = new Dictionary<string, List<byte>>() { { channel.Name, data } };
                }
                else
                {
                    res.Result = ConvertResult.Fail;
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(105, channel.Name)
                    };
                    res.ErrorMessages.Add(error);
                }
            }
            catch (Exception)
            {
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, channel.Name)
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Validates the same way as the other multi-channel paths, then builds TELTENIX's own port
        /// model instead of a PortsState. The single output is keyed by the file-name part of
        /// ListFilePath.
        /// </summary>
        private ActionConvertResult ConvertTelteNixMultiChannel(TelteNixActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateTelteNixConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var convSettings = new Quaneno.Action.ActionConverter.TelteNixConvertSettings
                {
                    Extension = settings.Extension,
                    FrameRate = settings.FrameRate,
                    Period = settings.Period,
                    TimeBase = settings.TimeBase,
                    OutputListFile = settings.OutputListFile,
                    ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
                };

                // TELTENIX takes a port model where each pin refers to the channel itself instead of
                // its label. The pins keep their hardware order, and unwired pins are left with no
                // channel.
                var ports = new List<Quaneno.Action.ActionConverter.TelteNixPort>();
                foreach (var outputPort in outputState.OutputPorts)
                {
                    var port = new Quaneno.Action.ActionConverter.TelteNixPort { Name = outputPort.Name };
                    foreach (var outputPin in outputPort.OutputPins)
                    {
                        var pin = new Quaneno.Action.ActionConverter.TelteNixPin();
                        if (outputPin.ActionLabel != string.Empty)
                        {
                            // If several channels share a label, the first in list order is wired
                            // and the loop stops. Every non-empty label already has at least one
                            // match, because ValidateOutputPorts applied the same comparison.
                            foreach (var channel in channels.Where(ch => ch.Label == outputPin.ActionLabel))
                            {
                                pin.Channel = channel;
                                break;
                            }
                        }
                        port.Pins.Add(pin);
                    }
                    ports.Add(port);
                }

                var converter = new Quaneno.Action.ActionConverter.TELTENIXActionConverter();
                var data = converter.ConvertMultiChannel(convSettings, ports);
                if (data != null)
                {
                    res.ConvertData = new Dictionary<string, List<byte>>();
                    // Example: a ListFilePath ending in list.vdx gives the key "list.vdx". The key
                    // is built here rather than looked up in a converter dictionary.
                    var fileName = System.IO.Path.GetFileName(settings.ListFilePath);
                    res.ConvertData.Add(fileName, data);
                }
                else
                {
                    res.Result = ConvertResult.Fail;
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(105, "Multi Channel")
                    };
                    res.ErrorMessages.Add(error);
                }
            }
            catch (Exception)
            {
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, "Multi Channel")
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// NY9T has its own converter and also passes Extension through. On success the whole
        /// output dictionary is taken, so its keys are whatever the converter chose rather than
        /// being narrowed to the channel name.
        /// </summary>
        private ActionConvertResult ConvertNy9TSingleChannel(Ny9TActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy9TConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelError = this.ValidateChannel(channel);
            if (channelError != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.Add(channelError);
            }
            if (res != null) return res;

            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var convSettings = new AcConSettings
                {
                    Type = AcDefinitions.ConvertFileType.vix,
                    FrameRate = settings.FrameRate,
                    TimeBase = settings.TimeBase,
                    Period = settings.Period,
                    Extension = settings.Extension,
                    OutputListFile = settings.OutputListFile,
                    ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath)
                };
                Dictionary<string, List<byte>> dict;
                var converter = new Quaneno.ActionConverter.Action.Ny9TActionConverter();
                var converterRes = converter.Convert(convSettings, new List<IChannel> { channel }, out dict);
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                {
                    res.ConvertData = dict;
                }
                else
                {
                    res.Result = ConvertResult.Fail;
                }

                // Messages are copied whether or not the conversion succeeded; warnings share
                // ErrorMessages and are marked by Type.
                foreach (var error in converterRes.ErrorMessages)
                {
                    var convertMessage = new ConvertMessage { Type = ConvertMessageType.Error, Description = error.Message };
                    res.ErrorMessages.Add(convertMessage);
                }
                foreach (var warnning in converterRes.WarningMessages)
                {
                    var convertMessage = new ConvertMessage { Type = ConvertMessageType.Warnning, Description = warnning.Message };
                    res.ErrorMessages.Add(convertMessage);
                }
            }
            catch (Exception)
            {
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, channel.Name)
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Like the NY4 multi-channel path, but using the NY9T converter and passing Extension.
        /// Converter messages are copied only on success; on failure a single message 105 naming
        /// "Multi Channel" is recorded in their place.
        /// </summary>
        private ActionConvertResult ConvertNy9TMultiChannel(Ny9TActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            var settingsErrors = this.ValidateNy9TConvertSettings(settings);
            if (settingsErrors != null)
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(settingsErrors);
            }
            var channelsErrors = this.ValidateChannels(channels);
            if (channelsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(channelsErrors);
            }
            var outputPortsErrors = this.ValidateOutputPorts(channels, outputState.OutputPorts);
            if (outputPortsErrors != null)
            {
                if (res == null) res = new ActionConvertResult(ConvertResult.Fail);
                res.ErrorMessages.AddRange(outputPortsErrors);
            }
            if (res != null) return res;

            // Created as Success and downgraded only by the converter outcome or an exception.
            res = new ActionConvertResult(ConvertResult.Success);
            try
            {
                var convSettings = new AcConSettings
                {
                    Type = AcDefinitions.ConvertFileType.vdx,
                    FrameRate = settings.FrameRate,
                    TimeBase = settings.TimeBase,
                    Period = settings.Period,
                    Extension = settings.Extension,
                    OutputListFile = settings.OutputListFile,
                    ListFileDirectory = System.IO.Path.GetDirectoryName(settings.ListFilePath),
                    MultiChannelListFileName = settings.ListFilePath,
                    PortsState = OutputPortsToPortsState(outputState)
                };
                var dict = new Dictionary<string, List<byte>>();
                var converter = new Quaneno.ActionConverter.Action.Ny9TActionConverter();
                var converterRes = converter.Convert(convSettings, channels, out dict);
                if (converterRes.Result == Quaneno.ActionConverter.ConverterResults.Success)
                {
                    res.ConvertData = dict;
                    foreach (var error in converterRes.ErrorMessages.Select(error => new ConvertMessage { Type = ConvertMessageType.Error, Description = error.Message }))
                    {
                        res.ErrorMessages.Add(error);
                    }
                    foreach (var warnning in converterRes.WarningMessages.Select(warnning => new ConvertMessage { Type = ConvertMessageType.Warnning, Description = warnning.Message }))
                    {
                        res.ErrorMessages.Add(warnning);
                    }
                }
                else
                {
                    res.Result = ConvertResult.Fail;
                    var error = new ConvertMessage
                    {
                        Type = ConvertMessageType.Error,
                        Description = this._convertMessageList.GetMessage(105, "Multi Channel")
                    };
                    res.ErrorMessages.Add(error);
                }
            }
            catch (Exception)
            {
                res.Result = ConvertResult.Fail;
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(105, "Multi Channel")
                };
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Only NY1 settings are handled as sections. Any other type, or null, fails with message
        /// 103, which names the series from GetIcSeriesString or "Single section" when that string
        /// is empty.
        /// </summary>
        public ActionConvertResult ConvertSingleSection(IActionConvertSettings settings, ISection section)
        {
            ActionConvertResult res = null;
            if (settings is Ny1ActionConvertSettings)
            {
                var setting = settings as Ny1ActionConvertSettings;
                res = this.ConvertNy1SingleSection(setting, section);
            }
            else
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = new ConvertMessage { Type = ConvertMessageType.Error };
                var icSeries = GetIcSeriesString(settings);
                if (icSeries == string.Empty) icSeries = "Single section";
                error.Description = this._convertMessageList.GetMessage(103, icSeries);
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Dispatches on the settings type to the per-series single-channel method. NY1 settings
        /// are not accepted here and fail with message 103 naming "NY1"; null or unknown settings
        /// use the label "Single channel" instead.
        /// </summary>
        public ActionConvertResult ConvertSingleChannel(IActionConvertSettings settings, IChannel channel)
        {
            ActionConvertResult res;
            if (settings is Nx1ActionConvertSettings)
            {
                var setting = settings as Nx1ActionConvertSettings;
                res = this.ConvertNx1SingleChannel(setting, channel);
            }
            else if (settings is Ny4ActionConvertSettings)
            {
                var setting = settings as Ny4ActionConvertSettings;
                res = this.ConvertNy4SingleChannel(setting, channel);
            }
            else if (settings is Ny5ActionConvertSettings)
            {
                var setting = settings as Ny5ActionConvertSettings;
                res = this.ConvertNy5SingleChannel(setting, channel);
            }

            else if (settings is Ny6ActionConvertSettings)
            {
                var setting = settings as Ny6ActionConvertSettings;
                res = this.ConvertNy6SingleChannel(setting, channel);
            }
            else if (settings is Ny7ActionConvertSettings)
            {
                var setting = settings as Ny7ActionConvertSettings;
                res = this.ConvertNy7SingleChannel(setting, channel);
            }
            else if (settings is TelteNixActionConvertSettings)
            {
                var setting = settings as TelteNixActionConvertSettings;
                res = this.ConvertTelteNixSingleChannel(setting, channel);
            }
            else if (settings is Ny9TActionConvertSettings)
            {
                var setting = settings as Ny9TActionConvertSettings;
                res = this.ConvertNy9TSingleChannel(setting, channel);
            }
            else
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = new ConvertMessage { Type = ConvertMessageType.Error };
                var icSeries = GetIcSeriesString(settings);
                if (icSeries == string.Empty) icSeries = "Single channel";
                error.Description = this._convertMessageList.GetMessage(103, icSeries);
                res.ErrorMessages.Add(error);
            }

            return res;
        }
        #endregion

        #region whole batch and procedure

        /// <summary>
        /// Converts each channel of a VioFile separately and merges the outputs into one result. A
        /// missing file gives message 103 with the file name, and a file that cannot be opened
        /// gives message 4. A failing channel does not stop the loop: the result turns Fail,
        /// message 203 names the channel's label and name, and data from channels that succeeded
        /// stays in ConvertData.
        /// </summary>
        public ActionConvertResult ConvertSingleChannel(IActionConvertSettings settings, string filePath)
        {
            ActionConvertResult res = null;

            if (System.IO.File.Exists(filePath))
            {
                VioFile vioFile;
                var outputPortsErrorMsg = this.OpenVioFile(filePath, out vioFile);
                if (outputPortsErrorMsg != null)
                {
                    res = new ActionConvertResult(ConvertResult.Fail);
                    res.ErrorMessages.Add(outputPortsErrorMsg);
                }
                // Reached only when the file opened, so vioFile is non-null from here on.
                if (res == null)
                {
                    res = new ActionConvertResult(ConvertResult.Success) { ConvertData = new Dictionary<string, List<byte>>() };
                    // Each channel goes through the public dispatcher, so the series-specific
                    // validation runs once per channel.
                    foreach (var channel in vioFile.Channels)
                    {
                        try
                        {
                            var convertRes = this.ConvertSingleChannel(settings, channel);
                            if (convertRes.Result == ConvertResult.Success)
                            {
                                foreach (var chConData in convertRes.ConvertData)
                                {
                                    // Output keys must be unique across channels. The first
                                    // channel to produce a key keeps it, and a later one with the
                                    // same key flips the result to Fail and adds message 104 once
                                    // for that key. For example, two channels named "Run" on the
                                    // NY4 path leave one "Run" entry, taken from the first, plus a
                                    // 104 error.
                                    if (!res.ConvertData.ContainsKey(chConData.Key))
                                    {
                                        res.ConvertData.Add(chConData.Key, chConData.Value);
                                        // Messages are merged only for a newly added key and
                                        // deduplicated by Type and Description, so a warning
                                        // repeated by every channel shows once. A channel whose
                                        // keys all collide contributes no messages.
                                        foreach (var message in convertRes.WarnningMessages)
                                        {
                                            AddUniqueConvertMessage(res.WarnningMessages, message);
                                        }
                                        foreach (var message in convertRes.ErrorMessages)
                                        {
                                            AddUniqueConvertMessage(res.ErrorMessages, message);
                                        }
                                    }
                                    else
                                    {
                                        res.Result = ConvertResult.Fail;
                                        var message = this._convertMessageList.GetMessage(104, chConData.Key);
                                        var convMessage = new ConvertMessage { Type = ConvertMessageType.Error, Description = message };
                                        AddUniqueConvertMessage(res.ErrorMessages, convMessage);
                                    }
                                }
                            }
                            else
                            {
                                // For a failed channel only the summary message 203 is added; the
                                // detailed messages in convertRes are not merged on this path.
                                res.Result = ConvertResult.Fail;
                                var message = this._convertMessageList.GetMessage(203, channel.Label, channel.Name);
                                var convMessage = new ConvertMessage { Type = ConvertMessageType.Error, Description = message };
                                res.ErrorMessages.Add(convMessage);

                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception while converting one channel is reported like a failed
                            // conversion, with message 203, and the loop continues with the next
                            // channel.
                            var msgEx = ex.Message;
                            res.Result = ConvertResult.Fail;
                            var message = this._convertMessageList.GetMessage(203, channel.Label, channel.Name);
                            var convMessage = new ConvertMessage { Type = ConvertMessageType.Error, Description = message };
                            res.ErrorMessages.Add(convMessage);
                        }
                    }
                }
            }
            else
            {
                // Id 103, also used for an unsupported series, is filled with the file name here.
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(103, System.IO.Path.GetFileName(filePath))
                };
                res.ErrorMessages.Add(error);
            }
            return res;
        }
        #endregion


        #region multi-channel converter

        /// <summary>
        /// Dispatches on the settings type to the per-series multi-channel method. NX1 and NY1 have
        /// no multi-channel path and fail with message 103 naming their series; null or unknown
        /// settings use "Multi channel".
        /// </summary>
        public ActionConvertResult ConvertMultiChannel(IActionConvertSettings settings, List<IChannel> channels, OutputState outputState)
        {
            ActionConvertResult res = null;
            if (settings is Ny4ActionConvertSettings)
            {
                var setting = settings as Ny4ActionConvertSettings;
                res = this.ConvertNy4MultiChannel(setting, channels, outputState);
            }
            else if (settings is Ny5ActionConvertSettings)
            {
                var setting = settings as Ny5ActionConvertSettings;
                res = this.ConvertNy5MultiChannel(setting, channels, outputState);
            }
            else if (settings is Ny6ActionConvertSettings)
            {
                var setting = settings as Ny6ActionConvertSettings;
                res = this.ConvertNy6MultiChannel(setting, channels, outputState);
            }
            else if (settings is Ny7ActionConvertSettings)
            {
                var setting = settings as Ny7ActionConvertSettings;
                res = this.ConvertNy7MultiChannel(setting, channels, outputState);
            }
            else if (settings is TelteNixActionConvertSettings)
            {
                var setting = settings as TelteNixActionConvertSettings;
                res = this.ConvertTelteNixMultiChannel(setting, channels, outputState);
            }
            else if (settings is Ny9TActionConvertSettings)
            {
                var setting = settings as Ny9TActionConvertSettings;
                res = this.ConvertNy9TMultiChannel(setting, channels, outputState);
            }
            else
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = new ConvertMessage { Type = ConvertMessageType.Error };
                var icSeries = GetIcSeriesString(settings);
                if (icSeries == string.Empty) icSeries = "Multi channel";
                error.Description = this._convertMessageList.GetMessage(103, icSeries);
                res.ErrorMessages.Add(error);
            }

            return res;
        }

        /// <summary>
        /// Opens a VioFile and converts all of its channels together with the supplied outputState,
        /// whereas the single-channel file method converts them one by one. A missing file gives
        /// message 103 with its file name, and an unreadable file gives message 4.
        /// </summary>
        public ActionConvertResult ConvertMultiChannel(IActionConvertSettings settings, string filePath, OutputState outputState)
        {
            ActionConvertResult res = null;

            if (System.IO.File.Exists(filePath))
            {
                VioFile vioFile = null;
                var outputPortsErrorMsg = this.OpenVioFile(filePath, out vioFile);
                if (outputPortsErrorMsg != null)
                {
                    res = new ActionConvertResult(ConvertResult.Fail);
                    res.ErrorMessages.Add(outputPortsErrorMsg);
                }

                // vioFile is used only when opening succeeded, so the null that OpenVioFile sets
                // on failure is never dereferenced.
                if (res == null) res = this.ConvertMultiChannel(settings, vioFile.Channels, outputState);
            }
            else
            {
                res = new ActionConvertResult(ConvertResult.Fail);
                var error = new ConvertMessage
                {
                    Type = ConvertMessageType.Error,
                    Description = this._convertMessageList.GetMessage(103, System.IO.Path.GetFileName(filePath))
                };
                res.ErrorMessages.Add(error);
            }
            return res;
        }
        #endregion
    }
}
