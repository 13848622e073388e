/*
 * Stores each message text as an attribute on its MessageId value and reads it back by reflection.
 * Messages.Get maps an id to its en_US text, and the conversion steps put that text into
 * ConvertResult.Message.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Quaneno.QFan.Converter
{
    enum Lang
    {
        en_US,
    }

    /// <summary>
    /// Attaches one text in one language to an enum member. Both values are set only through the
    /// constructor.
    /// </summary>
    class MessageAttribute : Attribute
    {
        public MessageAttribute(Lang type, String message)
        {
            Type = type;
            Message = message;
        }

        public Lang Type
        {
            get;
            private set;
        }

        public String Message
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Each member's text comes from its Message attribute. Some texts end in ": " because the
    /// callers append the exception message to them.
    /// </summary>
    enum MessageId
    {
        [Message(Lang.en_US, "Build project failed!")]
        CONVERT_BUILD_FAIL,

        [Message(Lang.en_US, "Generate checklist failed!")]
        CONVERT_CHECKLIST_FAIL,

        [Message(Lang.en_US, "Error cleaning old result files: ")]
        CONVERT_CLEAN_FAIL,

        [Message(Lang.en_US, "Error copying result files: ")]
        CONVERT_COPY_FAIL,

        [Message(Lang.en_US, "Error adding files to .spiprj file: ")]
        CONVERT_SPI_ADD_FAIL,

        [Message(Lang.en_US, "Error occurred when creating empty .spiprj file.")]
        CONVERT_SPI_ENC_CREATE_EMPTY_FAIL,

        [Message(Lang.en_US, "Conver .spiprj failed!")]
        CONVERT_SPI_FAIL,

        [Message(Lang.en_US, "LED Data 0 / 1 cannot be the same.")]
        INVALID_NX1_LED_TYPE,

        [Message(Lang.en_US, "No Sentence.")]
        INVALID_NO_SENTENCE,

        [Message(Lang.en_US, "Sentence contains no steps.")]
        INVALID_SENTENCE_EMPTY,

        [Message(Lang.en_US, "At most 65535 sentences in NX1.")]
        INVALID_SENTENCE_OUT_OF_RANGE_NX1,

        [Message(Lang.en_US, "At most 65535 steps in single sentence in NX1.")]
        INVALID_STEP_OUT_OF_RANGE_NX1,

        [Message(Lang.en_US, "NYASM is not installed.")]
        TOOL_NYASM_NOT_INSTALLED,

        [Message(Lang.en_US, "DALSAFEN_NX1 is not installed.")]
        TOOL_DALSAFEN_NX1_NOT_INSTALLED,

        [Message(Lang.en_US, "SPI_Encoder is not installed.")]
        TOOL_SPI_ENCODER_NOT_INSTALLED,

        [Message(Lang.en_US, "SPI_Encoder version is too old. Please check if the latest version of SPI_Encoder is properly installed.")]
        TOOL_SPI_ENCODER_TOO_OLD

    }

    /// <summary>
    /// Gives the text of a message (en_US, the one language the texts are in).
    /// </summary>
    static class Messages
    {
        /// <summary>
        /// Falls back to the identifier's name when it has no text in the language.
        /// </summary>
        public static String Get(MessageId id)
        {
            // The field is looked up by member name. It is null only when the id is not a named
            // member, for example (MessageId)99.
            FieldInfo field = typeof(MessageId).GetField(id.ToString());
            // The first attribute in en_US is used. If there is none, text stays null.
            MessageAttribute text = field == null ? null : field.GetCustomAttributes(typeof(MessageAttribute), false)
                .OfType<MessageAttribute>().FirstOrDefault(m => m.Type == Lang.en_US);
            // An id cast from a number outside the enum comes back as that number; for example,
            // (MessageId)99 gives "99".
            return text != null ? text.Message : id.ToString();
        }
    }
}
