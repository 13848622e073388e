/*
 * Turns a string operand into data words. The string is encoded to bytes, each byte becomes one
 * numeric operand, and the resulting data-word statement is handed to the context to process like
 * any other.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Text;
    using Quaneno.Assembly.Asm.Expressions;
    using Quaneno.Assembly.Asm.Service;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45DataWordStringStatement : AbstractStatement
    {
        private readonly string _str;

        #region Constructors

        public NY45DataWordStringStatement(
            ISrcLoc location,
            string str)
            : base(location)
        {
            _str = str;
        }

        #endregion Constructors

        #region Methods

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            // Encoding.Default depends on the platform, so the byte count for non-ASCII text can
            // differ. For "AB" the bytes are 65 and 66, giving two words, and an empty string
            // gives an empty operand list.
            byte[] bytes = Encoding.Default.GetBytes(_str);
            IExpression[] params_strs = new IExpression[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                params_strs[i] = new NumberExpression(Location, bytes[i]);
            }

            context.DoStatement(new Ny45DataWordStatement(Location, params_strs));
        }

        #endregion Methods
    }
}
