namespace Quaneno.QCode.Compiler.Messages
{
    using Quaneno.Core;
    using Quaneno.Util;
    using Quaneno.QCode.Compiler.Util;
    /// <summary>
    /// Builds warnings, errors and info messages with chip specific wording substituted into the
    /// text.
    /// </summary>
    internal static class MessageIdConverter
    {
        /// <summary>
        /// Convert warn id
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="message"></param>
        /// <param name="warnId"></param>
        /// <param name="body"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static QCodeMessage Convert(ITextLocation loc, string message, QCodeWarningId warnId, IMaskRom body, params object[] args)
        {
            // The same text pipeline serves all three message kinds, differing only in the id type
            // and the message class.
            var msg = convertMessage(message, body, args);
            return new QCodeWarning(loc, msg, warnId);
        }

        /// <summary>
        /// Resolve the message.
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="message"></param>
        /// <param name="errorId"></param>
        /// <param name="body"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static QCodeMessage Convert(ITextLocation loc, string message, QCodeErrorId errorId, IMaskRom body, params object[] args)
        {
            var msg = convertMessage(message, body, args);
            return new QCodeError(loc, msg, errorId);
        }

        /// <summary>
        /// Resolve the message for infomation
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="message"></param>
        /// <param name="infoId"></param>
        /// <param name="body"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static QCodeMessage Convert(ITextLocation loc, string message, QCodeInfoId infoId, IMaskRom body, params object[] args)
        {
            var msg = convertMessage(message, body, args);
            return new QCodeInfo(loc, msg, infoId);
        }

        /// <summary>
        /// The string conversion.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="body"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string convertMessage(string message, IMaskRom body, params object[] args)
        {
            // Chip placeholders are only filled when a real chip is known; otherwise they stay in
            // the text for string.Format.
            if (body != null && body.Id != MaskRomId.NONE)
            {
                // Named placeholders are substituted before the positional ones, so the message
                // text may use both kinds together.
                message = message.Inject(new
                {
                    family = body.Family.GetDescription(),
                    chipgroup = body.GetChipGroup().GetDescription(),
                    product = convertBodyString(body.Id),
                });
            }
            // Positional arguments go in last; any brace left over from an unfilled name
            // placeholder makes string.Format throw FormatException.
            return string.Format(message, args); 
        }

        /// <summary>
        /// Convert the body id.
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private static string convertBodyString(MaskRomId body)
        {
            // This package variant is shown by its short product name instead of the enum name.
            if (body == MaskRomId.NX1EV_QFP80)
            {
                return "NX1EV";
            }
            return body.ToString();
        }
    }
}
