using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Statements of the "I/O" section: a pin setting "PA.0 = [Direction:Input, Trigger:fall]", the
    /// key matrix "Matrix = [[inputs], [outputs]]", each setting item written "Key:value".
    /// </summary>
    internal static class CodeGenerator_IO
    {
        /// <summary>
        /// "Key:value"; an enum value is written by its description (the text the parser reads),
        /// and no value gives null.
        /// </summary>
        public static string CreateArg(string key, object value)
        {
            if (value == null)
            {
                return null;
            }
            var text = value is Enum e ? e.GetDescription() : Convert.ToString(value);
            return $"{key}:{text}";
        }

        /// <summary>
        /// The pin's setting statement; args is the whole bracketed list.
        /// </summary>
        public static CodeStatement CreateDirect(IoPin pin, string args)
        {
            return CodeGenerator.CreateOption(pin.ToString("F"), args);
        }

        public static CodeStatement CreateMatrixStatement(string name, IEnumerable<IoPin> inputs, IEnumerable<IoPin> outputs)
        {
            return CodeGenerator.CreateOption(name, $"[{PinList(inputs)}, {PinList(outputs)}]");
        }

        internal static string PinList(IEnumerable<IoPin> pins)
        {
            return "[" + string.Join(", ", pins.Select(p => p.ToString("F"))) + "]";
        }
    }

    /// <summary>
    /// The comment lines at the head of the "I/O" section that tell which pins the matrix and the
    /// direct keys take.
    /// </summary>
    internal static class CommentGenerator_IO
    {
        public static IEnumerable<CodeStatement> CreateMatrixComment(IList<IoPin> inputs, IList<IoPin> outputs)
        {
            var comments = new List<CodeStatement>();
            // A matrix needs pins on both sides, as Generate_Matrix writes it.
            if (inputs.Count * outputs.Count > 0)
            {
                comments.Add(new CodeCommentStatement("Matrix Input : " + string.Join(", ", inputs.Select(p => p.ToString("F")))));
                comments.Add(new CodeCommentStatement("Matrix Output: " + string.Join(", ", outputs.Select(p => p.ToString("F")))));
            }
            return comments;
        }

        /// <summary>
        /// With showEmpty false, a side without pins gets no line.
        /// </summary>
        public static IEnumerable<CodeStatement> CreateDirectComment(IList<IoPin> inputs, IList<IoPin> outputs, bool showEmpty)
        {
            var comments = new List<CodeStatement>();
            if (showEmpty || inputs.Count > 0)
            {
                comments.Add(new CodeCommentStatement("Direct Input : " + string.Join(", ", inputs.Select(p => p.ToString("F")))));
            }
            if (showEmpty || outputs.Count > 0)
            {
                comments.Add(new CodeCommentStatement("Direct Output: " + string.Join(", ", outputs.Select(p => p.ToString("F")))));
            }
            return comments;
        }
    }
}
