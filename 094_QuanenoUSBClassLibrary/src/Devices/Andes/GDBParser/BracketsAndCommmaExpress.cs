/*
 * Splits a flat text form of GDB/MI output into nested pieces by character splitting alone.
 * SquareExpress takes the text after the first '[' and cuts it at each '}'. Each piece becomes a
 * CurlyExpress, which takes the text after its first '{' and splits it on commas, and each comma
 * item becomes an EqualExpress key/value pair. UpdateAllWatchParser uses this chain to read
 * changelist entries.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    class CurlyBracketsExpress
    {
        public CurlyBracketsExpress(string expr)
        {
            // Trim('}') removes every trailing '}' and any leading ones. Example: 'x={a=1}}' has
            // '{' at index 2, so Substring(3) gives 'a=1}}' and trimming leaves 'a=1'. With no
            // '{', IndexOf returns -1 and the whole string is kept.
            Express = expr.Substring(expr.IndexOf('{') + 1).Trim('}');
        }

        public string Express { get; }

        public override string ToString()
        {
            return Express;
        }
    }

    class SquareBracketsExpress
    {
        public SquareBracketsExpress(string expr)
        {
            // Example: 'changelist=[{a=1}]' becomes '{a=1}]' after the '[' and '{a=1}' once
            // trailing ']' characters are trimmed.
            Express = expr.Substring(expr.IndexOf('[') + 1).Trim(']');
        }

        public string Express { get; }

        public override string ToString()
        {
            return Express;
        }
    }

    class EqualExpress
    {
        public EqualExpress(string expre)
        {
            // Empty pieces are dropped and only the first two are used, so 'a=b=c' gives Value
            // 'b'. Example: 'name="w1"' gives Key 'name' and Value 'w1'. Spaces around '=' stay in
            // Key or Value, since only the whole input is trimmed and Value loses only quotes.
            // With no '=', Value stays null.
            var temps = expre.Trim().Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
            Key = temps[0];
            if (temps.Length > 1)
            {
                Value = temps[1].Trim('"');
            }

        }

        public string Key { get; }

        public string Value { get; }

        public override string ToString()
        {
            return Key + " = " + Value;
        }
    }

    class CommmaExpress
    {
        public CommmaExpress(string expr)
        {
            // Empty entries are dropped, so 'a=1,,b=2' yields two items.
            Items = expr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string[] Items { get; }
    }

    class CurlyExpress
    {
        /// <summary>
        /// Items keeps the raw comma pieces, and SubExpress holds the same pieces in order, parsed
        /// as key/value pairs.
        /// </summary>
        public CurlyExpress(string expre)
        {
            Express = new CurlyBracketsExpress(expre).Express;
            Items = new CommmaExpress(Express).Items;
            foreach (var item in Items)
            {
                SubExpress.Add(new EqualExpress(item));
            }
        }

        public string Express { get; }

        public string[] Items { get; }

        public System.Collections.Generic.IList<EqualExpress> SubExpress { get; } =
            new System.Collections.Generic.List<EqualExpress>();

        public override string ToString()
        {
            return Express;
        }
    }

    class SquareExpress
    {
        public SquareExpress(string expr)
        {
            var temps = new SquareBracketsExpress(expr);
            Express = temps.Express;
            // Example: '{a=1},{b=2}' splits into '{a=1' and ',{b=2', and CurlyBracketsExpress then
            // discards the text up to each '{'. Pieces of three characters or fewer, such as a
            // separating ', ', are skipped.
            var items = Express.Split(new[] { '}' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in items)
            {
                if (item.Length > 3)
                {
                    SubExpress.Add(new CurlyExpress(item));
                }
            }
        }

        public string Express { get; }


        public System.Collections.Generic.IList<CurlyExpress> SubExpress { get; } =
            new System.Collections.Generic.List<CurlyExpress>();

        public override string ToString()
        {
            return Express;
        }
    }
}
