/// <summary>
/// Carries assembler diagnostics and progress between processes as single console lines, and reads
/// them back. An error becomes a NyasmConsoleError, whose GetConsoleText writes "msg " followed by
/// JSON from JavaScriptSerializer, with the message text and each file name Base64-encoded from
/// UTF-8; progress becomes the line "progress N%". NyasmConsoleParser reverses this by trying the
/// error parser first and the progress parser second, and keeps the first success. The *Data
/// classes are plain property bags for the serializer, each convertible to or from its Base64 twin,
/// while NyasmConsoleError and NyasmLocation wrap them behind getters. QuanenoAssemblyInfo holds
/// product naming constants.
/// </summary>
internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "112715";
    public const string QuanenoRevision = "00";
    public const string QuanenoProductVersion = "1.94 [Build: 112715.00]";
    public const string QuanenoShortProductName = "NYASM 1.94";
    public const string QuanenoProductName = "NYASM 1.94";
}

namespace Quaneno.Assembly.UI.Core.Nyasm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Web.Script.Serialization;
    using Quaneno.Tools;
    using System.Text.RegularExpressions;

    /// <summary>
    /// JSON shape written after "msg ". GetData decodes MsgTextBase64 and each location's file name
    /// from Base64 back to UTF-8 text; a missing MsgTextBase64 or Locations makes it throw, which
    /// the error parser catches as a failed parse.
    /// </summary>
    internal class NyasmConsoleErrorBase64Data
    {
        public NyasmConsoleErrorData GetData()
        {
            var result = new NyasmConsoleErrorData
            {
                IsError = this.IsError,
                MsgCode = this.MsgCode,
                MsgText = Encoding.UTF8.GetString(Convert.FromBase64String(this.MsgTextBase64)),
                Locations = new NyasmLocationData[this.Locations.Length]
            };
            for (var i = 0; i < this.Locations.Length; ++i)
            {
                result.Locations[i] = this.Locations[i].GetData();
            }
            return result;
        }

        public bool IsError { get; set; }

        public int MsgCode { get; set; }

        public string MsgTextBase64 { get; set; }

        public NyasmLocationBase64Data[] Locations { get; set; }

    }

    /// <summary>
    /// Plain-text form that the error object stores; GetBase64Data is what GetConsoleText
    /// serializes, and it throws if MsgText or Locations is null.
    /// </summary>
    internal class NyasmConsoleErrorData
    {
        public NyasmConsoleErrorBase64Data GetBase64Data()
        {
            var result = new NyasmConsoleErrorBase64Data()
            {
                IsError = this.IsError,
                MsgCode = this.MsgCode,
                MsgTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.MsgText)),
                Locations = new NyasmLocationBase64Data[this.Locations.Length]
            };
            for (var i = 0; i < this.Locations.Length; ++i)
            {
                result.Locations[i] = this.Locations[i].GetBase64Data();
            }
            return result;
        }

        public bool IsError { get; set; }

        public int MsgCode { get; set; }

        public string MsgText { get; set; }

        public NyasmLocationData[] Locations { get; set; }

    }

    public sealed class NyasmConsoleError : EventArgs, IConsoleMessage
    {
        readonly NyasmConsoleErrorData _data;

        /// <summary>
        /// Copies the locations into an array once, so a lazy sequence is enumerated a single time.
        /// The data's location entries are the very NyasmLocationData objects of those locations,
        /// not copies.
        /// </summary>
        public NyasmConsoleError(bool isError, int msgCode, string msgText, IEnumerable<NyasmLocation> locations)
        {
            this.Locations = locations.ToArray();
            this._data = new NyasmConsoleErrorData
            {
                IsError = isError,
                MsgCode = msgCode,
                MsgText = msgText,
                Locations = new NyasmLocationData[this.Locations.Length]
            };
            for (var i = 0; i < this.Locations.Length; ++i)
            {
                this._data.Locations[i] = this.Locations[i].GetData();
            }
        }

        /// <summary>
        /// Used after parsing: keeps the given data object as is and wraps each of its location
        /// entries in a new NyasmLocation, so Locations and the data describe the same places.
        /// </summary>
        internal NyasmConsoleError(NyasmConsoleErrorData data)
        {
            this._data = data;
            this.Locations = new NyasmLocation[this._data.Locations.Length];
            for (var i = 0; i < this._data.Locations.Length; ++i)
            {
                this.Locations[i] = new NyasmLocation(this._data.Locations[i]);
            }
        }

        public NyasmLocation[] Locations { get; private set; }

        public bool IsError
        {
            get
            {
                return this._data.IsError;
            }
        }

        public int MsgCode
        {
            get
            {
                return this._data.MsgCode;
            }
        }

        public string MsgText
        {
            get
            {
                return this._data.MsgText;
            }
        }

        /// <summary>
        /// Example: a warning with MsgCode 5, text "x" and no locations yields "msg " followed by
        /// JSON holding IsError false, MsgCode 5, MsgTextBase64 "eA==" and an empty Locations
        /// array.
        /// </summary>
        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            return "msg " + serializer.Serialize(_data.GetBase64Data());
        }

        public override string ToString()
        {
            return this.GetConsoleText();
        }
    }

    internal class NyasmConsoleErrorParser : IConsoleMessageParser
    {
        /// <summary>
        /// Tries the Base64 form first; the pattern needs a braced body containing MsgTextBase64 in
        /// any case. If that pattern matches but deserializing or decoding fails, the method
        /// returns false at once and never tries the plain form.
        /// </summary>
        public bool TryParse(string text, out IConsoleMessage msg)
        {
            msg = null;
            var match = _regex.Match(text);
            if (match.Success)
            {
                text = match.Groups[1].Value;

                var serializer = new JavaScriptSerializer();
                try
                {
                    var data = serializer.Deserialize<NyasmConsoleErrorBase64Data>(text);
                    msg = new NyasmConsoleError(data.GetData());
                }
                catch
                {
                    return false;
                }
                return true;
            }
            // Fallback for lines whose JSON carries MsgText directly: any text after "msg " is
            // captured, and deserialization errors again yield false.
            match = _noBase64regex.Match(text);
            if (match.Success)
            {
                text = match.Groups[1].Value;

                var serializer = new JavaScriptSerializer();
                try
                {
                    var data = serializer.Deserialize<NyasmConsoleErrorData>(text);
                    msg = new NyasmConsoleError(data);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        readonly Regex _regex = new Regex(@"msg (\{.+MsgTextBase64.+\})", RegexOptions.IgnoreCase);
        /// <summary>
        /// Neither pattern is anchored, so "msg " may appear anywhere in the line, and the capture
        /// runs to the line's end.
        /// </summary>
        readonly Regex _noBase64regex = new Regex(@"msg (.+)");
    }

    /// <summary>
    /// Combines the error and progress parsers. Order matters because the first parser that
    /// succeeds decides the message; msg is null when none succeeds.
    /// </summary>
    internal class NyasmConsoleParser : IConsoleMessageParser
    {
        readonly IConsoleMessageParser[] _parsers;

        public NyasmConsoleParser()
        {
            _parsers = new IConsoleMessageParser[]
            {
                new NyasmConsoleErrorParser(),
                new NyasmConsoleProgressParser()
            };
        }

        public bool TryParse(string text, out IConsoleMessage msg)
        {
            foreach (var parser in _parsers)
            {
                if (parser.TryParse(text, out msg))
                {
                    return true;
                }
            }
            msg = null;
            return false;
        }
    }

    /// <summary>
    /// The base class also receives the value, so ProgressPercentage returns the same number as
    /// Progress.
    /// </summary>
    public sealed class NyasmConsoleProgress : ProgressChangedEventArgs, IConsoleMessage
    {
        public NyasmConsoleProgress(int progress)
            : this(progress, null)
        {
        }
        public NyasmConsoleProgress(int progress, object userState)
            : base(progress, userState)
        {
            this.Progress = progress;
        }

        public int Progress { get; private set; }

        public string GetConsoleText()
        {
            return string.Format("progress {0}%", Progress);
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    internal class NyasmConsoleProgressParser : IConsoleMessageParser
    {
        public bool TryParse(string text, out IConsoleMessage msg)
        {
            msg = null;
            var match = _regex.Match(text);
            if (!match.Success)
            {
                return false;
            }
            // Example: "building progress 42%" matches mid-text and yields 42; no upper bound is
            // checked, so "progress 250%" gives 250.
            var progress = int.Parse(match.Groups[1].Value);
            msg = new NyasmConsoleProgress(progress);
            return true;
        }

        readonly Regex _regex = new Regex(@"progress ([0-9]+)%");
    }

    /// <summary>
    /// Base64 twin of NyasmLocationData: Line and Col pass through unchanged, and only the file
    /// name is encoded.
    /// </summary>
    internal class NyasmLocationBase64Data
    {
        public NyasmLocationData GetData()
        {
            return new NyasmLocationData
            {
                FileName = Encoding.UTF8.GetString(Convert.FromBase64String(this.FileNameBase64)),
                Line = this.Line,
                Col = this.Col
            };
        }

        public string FileNameBase64 { get; set; }

        public int Line { get; set; }

        public int Col { get; set; }
    }

    internal class NyasmLocationData
    {
        public NyasmLocationBase64Data GetBase64Data()
        {
            return new NyasmLocationBase64Data
            {
                FileNameBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.FileName)),
                Line = this.Line,
                Col = this.Col
            };
        }

        public string FileName { get; set; }

        public int Line { get; set; }

        public int Col { get; set; }

    }

    /// <summary>
    /// Getter-only view over NyasmLocationData. GetData returns the same instance, so an error and
    /// its locations share those objects.
    /// </summary>
    public class NyasmLocation
    {
        readonly NyasmLocationData _data;

        public NyasmLocation(string filename, int line, int col)
        {
            _data = new NyasmLocationData { FileName = filename, Line = line, Col = col };
        }

        internal NyasmLocation(NyasmLocationData data)
        {
            this._data = data;
        }

        public string FileName
        {
            get
            {
                return this._data.FileName;
            }
        }

        public int Line
        {
            get
            {
                return this._data.Line;
            }
        }
        public int Col
        {
            get
            {
                return this._data.Col;
            }
        }

        internal NyasmLocationData GetData()
        {
            return _data;
        }
    }
}
