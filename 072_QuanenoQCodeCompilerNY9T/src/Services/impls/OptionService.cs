/*
 * Exposes the program's option block to other services. Each property and method forwards to
 * prog.Option at the time of the call, so changes made to the program's option after construction
 * are seen.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using ChipGroup = Quaneno.QCode.ChipGroup;

    internal class OptionService : IOptionService
    {
        #region Fields

        private QCodeProgram prog;

        #endregion Fields

        #region Constructors

        public OptionService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Properties

        public IMaskRom Body
        {
            get { return prog.Option.Body; }
        }

        public ChipFamily ChipFamily
        {
            get { return prog.Option.ChipFamily; }
        }

        /// <summary>
        /// Despite the property name, the value is the chip group taken from the option's
        /// ChipSeries, typed through the ChipGroup alias.
        /// </summary>
        public ChipGroup ChipSeries
        {
            get { return prog.Option.ChipSeries; }
        }

        public int Random
        {
            get { return prog.Option.Random; }
        }

        public ClockTimeBase Timebase
        {
            get { return prog.Option.Timebase; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The value is returned untyped. Callers cast it to whatever type the given option id
        /// holds.
        /// </summary>
        public object GetValue(OptionId id)
        {
            return prog.Option.GetValue(id);
        }

        /// <summary>
        /// Lets callers check that an option is set before reading it with GetValue.
        /// </summary>
        public bool IsOptionSet(OptionId id)
        {
            return prog.Option.IsOptionSet(id);
        }

        #endregion Methods
    }
}
