/*
 * Lets services read and change the debounce unit of the compiled program without holding the
 * program themselves.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.QCode.Compiler.NY9T.Model;

    internal class DebounceService : IDebounceService
    {
        #region Fields

        private QCodeProgram prog;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only the program reference is kept, so a value written through DebounceUnit is seen by
        /// anything else reading the same program.
        /// </summary>
        public DebounceService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Properties

        public int DebounceUnit
        {
            get
            {
                return this.prog.DebounceUnit;
            }
            set
            {
                this.prog.DebounceUnit = value;
            }
        }

        #endregion Properties
    }
}
