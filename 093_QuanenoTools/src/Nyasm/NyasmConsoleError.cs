/*
 * Represents one assembler diagnostic with message code, text and source locations. It can be
 * built from NyasmLocation objects or from deserialized data. Either way it keeps a
 * NyasmConsoleErrorData copy, which GetConsoleText writes as "msg " plus JSON with Base64 text,
 * the form NyasmConsoleErrorParser reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.Script.Serialization;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    public sealed class NyasmConsoleError : EventArgs, IConsoleMessage
    {
        private readonly NyasmConsoleErrorData _data;

        public NyasmConsoleError(bool isError, int msgCode, string msgText, IEnumerable<NyasmLocation> locations)
        {
            // Locations is enumerated once into an array, and the data copy is built from that
            // array.
            this.Locations = locations.ToArray();

            _data = new NyasmConsoleErrorData();
            _data.IsError = isError;
            _data.MsgCode = msgCode;
            _data.MsgText = msgText;
            _data.Locations = new NyasmLocationData[this.Locations.Length];
            for (int i = 0; i < this.Locations.Length; i++)
            {
                _data.Locations[i] = this.Locations[i].GetData();
            }
        }

        /// <summary>
        /// Used by the parser to rebuild an error from console JSON.
        /// </summary>
        internal NyasmConsoleError(NyasmConsoleErrorData data)
        {
            _data = data;
            this.Locations = new NyasmLocation[_data.Locations.Length];
            for (int i = 0; i < _data.Locations.Length; i++)
            {
                this.Locations[i] = new NyasmLocation(_data.Locations[i]);
            }
        }

        [Obsolete("全新的 Severity 閃亮登場，請改用新欄位。平安喜樂，阿咪陀佛。")]
        public bool IsError => _data.IsError;

        public NyasmLocation[] Locations { get; }

        public int MsgCode => _data.MsgCode;

        public string MsgText => _data.MsgText;

        public MessageSeverity Severity
        {
            get
            {
                // IsError takes priority. Otherwise code 0xFFFF gives Warning, and 0x10000 or
                // above gives Information.
                if (_data.IsError)
                    return MessageSeverity.Error;
                if (_data.MsgCode < 0x10000)
                    return MessageSeverity.Warning;
                return MessageSeverity.Information;
            }
        }

        public string GetConsoleText()
        {
            var ser = new JavaScriptSerializer();
            // Writes the Base64 form, which is the one the parser tries first.
            return "msg " + ser.Serialize(_data.GetBase64Data());
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
