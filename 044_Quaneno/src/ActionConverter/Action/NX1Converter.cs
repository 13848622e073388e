using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Action;
using Quaneno.Action.Core;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// Builds NX1 action data: each channel's level curve and marks in the single-channel (vix)
    /// encoding of the NY4 family converter, one byte list per channel.
    /// </summary>
    public class NX1Converter
    {
        /// <summary>
        /// The data is keyed by channel name.
        /// </summary>
        public NX1ConverterResult Convert(ConvertSettings settings, List<IChannel> channels)
        {
            var converter = new NY4Converter();
            var result = converter.Convert(settings, channels, out var datas);
            return new NX1ConverterResult(result.Result, datas,
                new List<IMessage>(result.WarningMessages), new List<IMessage>(result.ErrorMessages));
        }

        /// <summary>
        /// Converts the channels of an action file whose labels are in settings.EncodeLabels, or
        /// all of them when it is null. The data is keyed by channel label; a requested label the
        /// file lacks fails the conversion.
        /// </summary>
        public NX1ConverterResult Convert(ConvertSettings settings, string path)
        {
            VioFile file;
            try
            {
                file = new VioFile(path);
            }
            catch (Exception e)
            {
                return Failure(path, e.Message);
            }

            var labels = settings.EncodeLabels ?? file.Channels.Select(channel => channel.Label).ToList();
            var channels = new List<IChannel>();
            foreach (var label in labels.Distinct())
            {
                var channel = file.Channels.FirstOrDefault(item => item.Label == label);
                if (channel == null)
                {
                    return Failure(path, string.Format("Action label \"{0}\" is not found.", label));
                }
                channels.Add(channel);
            }

            settings.Type = ConvertFileType.vix;
            var result = Convert(settings, channels);
            if (result.Result != ConverterResults.Success)
            {
                return result;
            }

            var datas = channels.ToDictionary(channel => channel.Label, channel => result.Datas[channel.Name]);
            return new NX1ConverterResult(ConverterResults.Success, datas, result.WarningMessages, result.ErrorMessages);
        }

        static NX1ConverterResult Failure(string path, string message)
        {
            var error = new SignalMessage(Severity.Error, Path.GetFileName(path), message);
            return new NX1ConverterResult(ConverterResults.Fail, null, null, new List<IMessage> { error });
        }
    }
}
