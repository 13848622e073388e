/*
 * Immutable pairing of a variable name with an expression string, both set once at construction.
 */
namespace Quaneno.QCode.Compiler
{
    public class GdbVariable
    {
        public GdbVariable(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; }

        public string Expression { get; }
    }
}
