/*
 * Models a background reference written as a bracketed pair. BgSpecItem keeps one name lowercased
 * for comparison and keeps the original text for display. BgSpecPair holds two items and puts an
 * empty item in place of a missing second one. BgSpec exposes the pair's names and locations and
 * renders it as &[...].
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model
{
    class BgSpecItem
    {
        readonly string _text;
        public BgSpecItem(Location loc, string text)
        {
            Location = loc;
            Name = text.ToLower();
            _text = text;
        }

        public string Name { get; set; }

        public ITextLocation Location { get; set; }

        public override string ToString()
        {
            return _text;
        }
    }
    class BgSpecPair
    {
        public BgSpecPair(Location loc, BgSpecItem bg1, BgSpecItem bg2)
        {
            Location = loc;
            Bg1 = bg1;
            // Putting an empty item here keeps Bg2 non-null, so ToString and BgSpec.Bg2Location
            // can dereference it; an empty Name then marks the second slot as absent.
            Bg2 = (bg2 == null) ? new BgSpecItem(loc, "") : bg2;
        }

        public BgSpecItem Bg1 { get; set; }

        public BgSpecItem Bg2 { get; set; }

        public ITextLocation Location { get; set; }

        public void Swap()
        {
            var tmp = Bg1;
            Bg1 = Bg2;
            Bg2 = tmp;
        }

        public override string ToString()
        {
            // With an empty second name only the first item is printed, e.g. "A" instead of "A, ".
            return (string.IsNullOrEmpty(Bg2.Name)) ? Bg1.ToString() : $"{Bg1}, {Bg2}";
        }
    }
    class BgSpec
    {

        public BgSpec(Location loc, BgSpecPair pair)
        {
            Location = loc;
            Pair = pair;
        }

        public BgSpecPair Pair { get; set; }

        public string Bg1 => Pair.Bg1.Name;

        public string Bg2 => (Pair.Bg2 == null) ? "" : Pair.Bg2.Name;

        public ITextLocation Bg1Location => Pair.Bg1.Location;

        public ITextLocation Bg2Location => Pair.Bg2.Location;

        public ITextLocation Location { get; set; }

        public override string ToString() => $"&[{Pair}]";
    }
}
