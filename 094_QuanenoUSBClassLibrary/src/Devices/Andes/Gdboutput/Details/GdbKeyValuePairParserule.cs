/*
 * Collects a run of comma-separated entries into one GdbMiOutputPropertyMap. An identifier
 * followed by '=' takes its value from the base rule. An identifier followed by ',' or the end
 * token becomes a key-only entry. The loop stops at the first token that is neither an identifier
 * nor a comma, returning the map built so far.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    internal class GdbKeyValuePairParseRule : AbstractParseRule
    {
        private readonly IParseErrorOutput errorOutput;

        public GdbKeyValuePairParseRule(IParseErrorOutput errorOutput)
        {
            this.errorOutput = errorOutput;
        }

        public override bool Support(IGdbMiLexer lexer)
        {
            return lexer.Peek() == GdbMiTokenType.Identifier;
        }

        public override bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            var pair = new GdbMiOutputPropertyMap();
            node = pair;
            var exists = true;

            do
            {
                var token = lexer.Peek();
                switch (token)
                {
                    case GdbMiTokenType.Identifier:
                        var key = lexer.CurrentText;
                        lexer.Next();
                        token = lexer.Next();
                        // The ',' or end token is consumed here, so the next pass starts at the
                        // following entry. An identifier followed by any other token is dropped
                        // without an error.
                        if (token == GdbMiTokenType.Comma ||
                           token == GdbMiTokenType.End)
                        {
                            pair.Add(key, new GdbMiOutputKeyOnly(key));
                        }
                        else if (token == GdbMiTokenType.Equal)
                        {
                            IGdbMiOutputNode v;
                            if (!base.TryProcess(lexer, out v))
                            {
                                this.errorOutput.Add(this.GetType().Name +
                                    " expected '=' or ',' , but " + token);
                                // A value that fails to parse aborts the whole map; node still
                                // refers to the partial map.
                                return false;
                            }
                            pair.Add(key, v);
                        }
                        break;
                    case GdbMiTokenType.Comma:
                        lexer.Next();
                        break;
                    default:
                        exists = false;
                        break;
                }
            } while (exists);

            // Leaving the loop always returns true, even when no entry was added.
            return true;
        }
    }
}
