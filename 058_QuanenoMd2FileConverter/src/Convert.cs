/*
 * Turns MD2 input into an M5X conversion result, whether the input is a stream, a file path, MIDI
 * files or MIDI paths. Each public overload builds an Md2File, loads its sound bank through
 * TransIdbFileV2 while reporting 0 to 97 percent, then hands off to the internal overload. That
 * overload runs Conversion and exports the output within 97 to 99 percent. A finally block in the
 * loading overloads always reports 100 through the shared handler, and exceptions of some types
 * become error entries in the returned result instead of propagating. TryMd2InfoProvider
 * separately reads per-MIDI information without converting.
 */
using Quaneno.Audio.Idb2;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Md2FileConverter
{
    public class Convert
    {
        internal static Md2FileConvertToM5XFileResult ToM5XFile(Md2File md2File, Md2FileConverterOptions options, IProgressHandler handler)
        {
            // Conversion produces the result with its M5X files; exporting then writes them out
            // through the options' output provider.
            var result = new Conversion().Start(md2File.MidiFiles, md2File.IdbFile, options, handler);

            var resultExporter = new Md2FileConverterResultExporter(result, options);
            // Any export exception is caught and appended to Errors, so the caller still gets the
            // result, along with whatever was written before the failure.
            try
            {
                resultExporter.Export();
            }
            catch (Exception e)
            {
                result.Errors.Add(new Md2ConverterError(e.Message, false));
            }
            return result;
        }
        public static Md2FileConvertToM5XFileResult ToM5XFile(Stream md2FileStream, Md2FileConverterOptions options)
        {
            // Both progress ranges below report through this handler, and the finally block sends
            // 100 whether conversion returned, was turned into an error result or threw.
            OnceProgressHandler handler = new OnceProgressHandler(options.TotalProgress);
            try
            {
                using (var md2File = new Md2File(md2FileStream))
                {
                    var configure = new ReadTransIdbFileV2Configure(options.Token);
                    // Sound-bank loading fills 0 to 97 of overall progress; its percentage events
                    // are forwarded into this range.
                    var rangeProgressHandler = new RangeProgressHandler(handler, 0, 97);
                    configure.ProgressChange += (sender, e) =>
                    {
                        rangeProgressHandler.ProgressChange(e.ProgressPercentage);
                    };
                    // Loading happens inside the try, so a FaultException<string> or
                    // FormatException from it becomes an error result; other exceptions propagate.
                    md2File.IdbFile = new TransIdbFileV2(md2File.IdbFileName, true, configure);

                    return ToM5XFile(md2File, options, new RangeProgressHandler(handler, 97, 99));
                }

            }
            catch (Util.FaultException<string> e)
            {
                var result = new Md2FileConvertToM5XFileResult();
                result.Errors.Add(new Md2ConverterError(e.Message, false));
                return result;
            }
            catch (FormatException e)
            {
                var result = new Md2FileConvertToM5XFileResult();
                result.Errors.Add(new Md2ConverterError(e.Message, false));
                return result;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }
        public static Md2FileConvertToM5XFileResult ToM5XFile(string md2FileName, Md2FileConverterOptions options)
        {
            using (var md2FileStream = File.OpenRead(md2FileName))
            {
                return ToM5XFile(md2FileStream, options);
            }
        }
        /// <summary>
        /// Works like the stream overload, but the MIDI files come from the caller, and only
        /// FaultException&lt;string&gt; is turned into an error result here.
        /// </summary>
        public static Md2FileConvertToM5XFileResult ToM5XFile(IEnumerable<Core.Md2MidiFile> midiFiles,
            string idbFilePathName,
            Md2FileConverterOptions options)
        {
            OnceProgressHandler handler = new OnceProgressHandler(options.TotalProgress);
            try
            {
                var md2File = new Md2File();
                foreach (var midiFile in midiFiles)
                {
                    md2File.MidiFiles.Add(midiFile);
                }

                var configure = new ReadTransIdbFileV2Configure(options.Token);
                var rangeProgressHandler = new RangeProgressHandler(handler, 0, 97);
                configure.ProgressChange += (sender, e) =>
                {
                    rangeProgressHandler.ProgressChange(e.ProgressPercentage);
                };
                md2File.IdbFile = new TransIdbFileV2(idbFilePathName, true, configure);

                return ToM5XFile(md2File, options, new RangeProgressHandler(handler, 97, 99));
            }
            catch (Util.FaultException<string> e)
            {
                return new Md2FileConvertToM5XFileResult() { Errors = { new Md2ConverterError(e.Message, false) } };
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }
        public static Md2FileConvertToM5XFileResult ToM5XFile(IEnumerable<string> midiFilePathNames,
            string idbFilePathName,
            Md2FileConverterOptions options)
        {
            // Paths are wrapped before the inner overload's try block, so an exception from
            // Md2MidiFile construction reaches the caller directly.
            var md2File = new Md2File();
            foreach (var midiFilePathName in midiFilePathNames)
            {
                md2File.MidiFiles.Add(new Core.Md2MidiFile(midiFilePathName));
            }

            return ToM5XFile(md2File.MidiFiles, idbFilePathName, options);
        }

        /// <summary>
        /// Returns false with a null result on any exception, including read failures, instead of
        /// throwing.
        /// </summary>
        public static bool TryMd2InfoProvider(string md2FileName,
            out Md2InfoResult md2InfoResult)
        {
            try
            {
                var reader = QFile.Md2FileManager.Read(md2FileName);
                var midiInfos = new List<MidiInfo>();
                foreach (var item in reader.MidiDatas)
                {
                    var midiInfo = new MidiInfo(item.FileName, item.Datas, item.OutputChannel);
                    midiInfos.Add(midiInfo);
                }
                md2InfoResult = new Md2InfoResult((ChipFamily)80, midiInfos);
                return true;

            }
            catch (Exception)
            {
                md2InfoResult = null;
                return false;
            }
        }
    }
}
