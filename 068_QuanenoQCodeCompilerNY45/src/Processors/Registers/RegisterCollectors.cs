using Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers {
    /// <summary>
    /// A collection of register collectors for the NY5 compiler.
    /// </summary>
    internal class RegisterCollectorsNY5 : IRegisterCollectorCollection {

        /// <summary>
        /// Constructs a new collection of <seealso cref="IRegisterCollector"/>s for the NY5 compiler, using the defined order
        /// for filling register pages.
        /// </summary>
        public RegisterCollectorsNY5() {
            // Collectors yields the collectors in the order they are added here, and that order
            // sets the order in which register pages are filled.
            collectors.Add(new ScankeyRegisterCollectorNY5());
            collectors.Add(new DirectkeyRegisterCollector());
            collectors.Add(new MatrixkeyRegisterCollector());
            collectors.Add(new ActionmarkRegisterCollector());
            collectors.Add(new SubroutineRegisterCollector());
            // This list matches the NY4 list in its middle four collectors. It differs in the
            // scan-key collector at the start and in this last one, which asks for melody
            // rapid-off registers where NY4 asks for low-voltage detection.
            collectors.Add(new MelodyRapidOffCollector());
        }

        /// <summary>
        /// This is a collection of <seealso cref="IRegisterCollector"/>s that 
        /// collect the unique system requests that will require
        /// a register in order to be preserved and not overwritten 
        /// while running the QCode program.
        /// <para>{read}</para>
        /// </summary>
        public System.Collections.Generic.IEnumerable<IRegisterCollector> Collectors {
            // Returns the internal list itself, so callers enumerate it in constructor order.
            get { return collectors; }
        }

        private System.Collections.Generic.List<IRegisterCollector> collectors = new System.Collections.Generic.List<IRegisterCollector>();
    }

    /// <summary>
    /// A collection of register collectors for the NY4 compiler.
    /// </summary>
    internal class RegisterCollectorsNY4 : IRegisterCollectorCollection {

        /// <summary>
        /// Constructs a new collection of <seealso cref="IRegisterCollector"/>s for the NY4 compiler, using the defined order
        /// for filling register pages.
        /// </summary>
        public RegisterCollectorsNY4() {
            collectors.Add(new ScankeyRegisterCollectorNY4());
            collectors.Add(new DirectkeyRegisterCollector());
            collectors.Add(new MatrixkeyRegisterCollector());
            collectors.Add(new ActionmarkRegisterCollector());
            collectors.Add(new SubroutineRegisterCollector());
            // The last entry is the low-voltage detection collector. It adds groups only when the
            // program config enables it.
            collectors.Add(new LvdRegisterCollector());
        }

        /// <summary>
        /// This is a collection of <seealso cref="IRegisterCollector"/>s that 
        /// collect the unique system requests that will require
        /// a register in order to be preserved and not overwritten 
        /// while running the QCode program.
        /// <para>{read}</para>
        /// </summary>
        public System.Collections.Generic.IEnumerable<IRegisterCollector> Collectors {
            // Returns the internal list itself, so callers enumerate it in constructor order.
            get { return collectors; }
        }

        private System.Collections.Generic.List<IRegisterCollector> collectors = new System.Collections.Generic.List<IRegisterCollector>();
    }
}
