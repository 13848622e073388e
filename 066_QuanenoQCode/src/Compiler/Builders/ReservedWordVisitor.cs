/*
 * Finds the first reserved keyword, pin or port token in a subtree and records what it holds. Once
 * one is found, _found makes AcceptNode stop descending into further nodes; AcceptToken does not
 * test _found itself. HasKeyword is set only by a reserved keyword, so a pin or port match leaves
 * ReservedWord at its default.
 */
namespace Quaneno.QCode.Compiler.Builders
{
    class ReservedWordVisitor:Syntax.QCodeSyntaxWalker
    {
        bool _found = false;

        public int Bit
        {
            get;
            private set;
        }

        public bool HasKeyword
        {
            get;
            private set;
        }

        public bool IsBit

        {
            get;
            private set;
        }

        public Pin Pin
        {
            get;
            private set;
        }

        public Quaneno.Core.MicronPort Port
        {
            get;
            private set;
        }

        public Syntax.ReservedWordId ReservedWord
        {
            get;
            private set;
        }

        public override void AcceptNode(Syntax.INode node)
        {
            if (_found) return;
            base.AcceptNode(node);
        }

        public override void AcceptToken(Syntax.IToken token)
        {
            if (token is Syntax.IReservedKeywordToken)
            {
                this.HasKeyword=true;
                this.ReservedWord = ((Syntax.IReservedKeywordToken)token).Id;

                // Only bit-carrying keywords set IsBit and Bit; for other keywords Bit stays at
                // its default, so read it only when IsBit is true.
                if (token is Syntax.ReservedWordBitToken)
                {
                    //token bit
                    this.IsBit = true;
                    this.Bit = ((Syntax.ReservedWordBitToken)token).Bit;
                }              
                _found = true;
            }
            else if (token is Syntax.PinToken)
            {
                //PortWithFeet

                var pin = (Syntax.PinToken)token;
                this.Pin = new Pin(pin.Port,pin.Feet);
                _found = true;
            }

            else if (token is Syntax.PortToken)
            {
                var port = (Syntax.PortToken)token;
                this.Port = port.Port;
                _found = true;
            }

        }
    
    }
}
