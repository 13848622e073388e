/*
 * Holds a parsed background specification as a small tree. BgSpec wraps one BgSpecPair, the pair
 * holds two BgSpecItem entries, and ToString rebuilds the text as "&[first, second]", or as
 * "&[first]" when the second name is empty. Each item keeps its original text for output and a
 * lower-cased Name for comparison.
 */
namespace Quaneno.QCode.Compiler.NY45.Elements
{
    using Model;
    using Quaneno.Core;
    using Quaneno.QCode.Syntax;

    internal class BgSpecItem : QCodeElement
    {
        private readonly string _text;

        /// <summary>
        /// Name is lower-cased so that names compare without regard to case, while _text keeps the
        /// original casing for ToString. A null text throws at ToLower.
        /// </summary>
        public BgSpecItem(Location loc, string text)
        {
            this.Location = loc;
            this.Name = text.ToLower();

            this._text = text;
        }

        public string Name { get; set; }

        public override string ToString()
        {
            return this._text;
        }
    }

    internal class BgSpecPair : QCodeElement
    {
        public BgSpecPair(Location loc, BgSpecItem bg1, BgSpecItem bg2)
        {
            this.Location = loc;

            this.Bg1 = bg1;
            // A missing second item becomes an item with empty text, so Bg2 is not null after
            // construction and ToString can read its Name.
            if (bg2 == null)
                this.Bg2 = new BgSpecItem(loc, "");
            else
                this.Bg2 = bg2;
        }

        public BgSpecItem Bg1 { get; set; }
        public BgSpecItem Bg2 { get; set; }

        public void Swap()
        {
            BgSpecItem temp = this.Bg1;
            this.Bg1 = this.Bg2;
            this.Bg2 = temp;

        }

        public override string ToString()
        {
            // An empty second name prints only the first item, for example "a" rather than "a, ".
            if(string.IsNullOrEmpty(Bg2.Name))
                return Bg1.ToString();
            else
                return string.Format("{0}, {1}", this.Bg1, this.Bg2);
        }
    }

    internal class BgSpec : QCodeElement
    {
        public BgSpec(Location loc, BgSpecPair pair)
        {
            this.Location = loc;

            this.Pair = pair;
        }

        public BgSpecPair Pair { get; set; }

        public string Bg1 { get { return Pair.Bg1.Name; } }
        public string Bg2
        {
            get
            {
                if (Pair.Bg2 != null)
                    return Pair.Bg2.Name;
                else
                    return "";
            }
        }
        public ITextLocation Bg1Location { get { return Pair.Bg1.Location; } }
        public ITextLocation Bg2Location { get { return Pair.Bg2.Location; } }

        public override string ToString()
        {
            return string.Format("&[{0}]", this.Pair);
        }
    }
}
