/*
 * Gives a thin view of prog.Option: each property reads the matching option on every access, with
 * no caching. IrCarry, IrFreq and Timebase also write back to prog.Option. Those changes are
 * therefore seen by any other service built on the same program. A few names differ from the
 * option members they read: MaxRandom reads Random, PackageTestMode reads PackageTest, and
 * GetLocation calls GetOptionLocation.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class OptionService : IOptionService
    {
        private QCodeProgram prog;

        public OptionService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IMaskRom Body
        {
            get { return prog.Option.Body; }
        }

        public Quaneno.Core.ChipFamily ChipFamily
        {
            get { return prog.Option.ChipFamily; }
        }

        public Quaneno.QCode.ChipGroup ChipSeries
        {
            get { return prog.Option.ChipSeries; }
        }

        public int Clock
        {
            get { return prog.Option.Clock; }
        }

        public Quaneno.QCode.IR IR
        {
            get { return prog.Option.IR; }
        }

        /// <summary>
        /// Writable, so a setting made through this property replaces the value in the shared
        /// option object.
        /// </summary>
        public Quaneno.Core.IrCarry IrCarry
        {
            get
            {
                return prog.Option.IrCarry;
            }
            set {
                prog.Option.IrCarry = value;
            }
        }

        public Quaneno.Core.IrFreq IrFreq
        {
            get
            {
                return prog.Option.IrFreq;
            }
            set {
                prog.Option.IrFreq = value;
            }
        }

        public Quaneno.QCode.IrBit IrMode
        {
            get { return prog.Option.IrMode; }
        }

        /// <summary>
        /// Returns Option.Random unchanged.
        /// </summary>
        public int MaxRandom
        {
            get { return prog.Option.Random; }
        }

        public bool PackageTestMode
        {
            get { return prog.Option.PackageTest; }
        }

        public Quaneno.QCode.PinName PackageTestInputPin
        {
            get { return prog.Option.PackageTestInputPin; }
        }

        public Quaneno.QCode.PinName PackageTestOutputPin
        {
            get { return prog.Option.PackageTestOutputPin; }
        }

        /// <summary>
        /// Writable like IrCarry and IrFreq; the new value goes straight into the shared option
        /// object.
        /// </summary>
        public int Timebase
        {
            get
            {
                return prog.Option.Timebase;
            }
            set {
                prog.Option.Timebase = value;
            }
        }

        /// <summary>
        /// Returns an untyped value, so the caller must know which type belongs to each OptionId.
        /// </summary>
        public object GetValue(OptionId id)
        {
            return prog.Option.GetValue(id);
        }

        public ITextLocation GetLocation(OptionId id)
        {
            return prog.Option.GetOptionLocation (id);
        }

        public bool IsOptionSet(OptionId id)
        {
            return prog.Option.IsOptionSet(id);
        }
    }
}
