/*
 * Exposes a fixed set of melody-database settings (feature flags, an instrument count, a channel
 * limit and a mark flag) as read-write properties over the QCodeProgramOld it was given. Nothing
 * is stored here: each getter reads and each setter writes the matching field on the program. A
 * change made through this object is therefore seen by every other service built over the same
 * program, and a change made elsewhere is seen here.
 */
namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class MelodyDatabaseConfig : IMelodyDatabaseConfig
    {
        /// <summary>
        /// The program object that holds the real values. All twelve properties read and write
        /// through it, so it must be non-null before any of them is used.
        /// </summary>
        Model.QCodeProgramOld prog;

        public MelodyDatabaseConfig(Model.QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool hasAdSmooth
        {
            get
            {
                return prog.hasAdSmooth;
            }
            set
            {
                prog.hasAdSmooth = value;
            }
        }

        public bool hasAdsrMode
        {
            get
            {
                return prog.hasAdsrMode;
            }
            set
            {
                prog.hasAdsrMode = value;
            }
        }

        public bool hasInstrumentOver16
        {
            get
            {
                return prog.hasInstrumentOver16;
            }
            set
            {
                prog.hasInstrumentOver16 = value;
            }
        }

        public bool hasMelodyMarkOver16
        {
            get
            {
                return prog.hasMelodyMarkOver16;
            }
            set
            {
                prog.hasMelodyMarkOver16 = value;
            }
        }

        public bool hasPctMode
        {
            get
            {
                return prog.hasPctMode;
            }
            set
            {
                prog.hasPctMode = value;
            }
        }

        public bool hasTempo
        {
            get
            {
                return prog.hasTempo;
            }
            set
            {
                prog.hasTempo = value;
            }
        }

        public bool hasTenuto
        {
            get
            {
                return prog.hasTenuto;
            }
            set
            {
                prog.hasTenuto = value;
            }
        }

        public bool hasV5xMode
        {
            get
            {
                return prog.hasV5xMode;
            }
            set
            {
                prog.hasV5xMode = value;
            }
        }

        /// <summary>
        /// Stored exactly as given, so a zero or negative count passes through unchanged.
        /// </summary>
        public int InstrumentCount
        {
            get
            {
                return prog.InstrumentCount;
            }
            set
            {
                prog.InstrumentCount = value;
            }
        }

        public bool isM5xV2
        {
            get
            {
                return prog.isM5xV2;
            }
            set
            {
                prog.isM5xV2 = value;
            }
        }

        /// <summary>
        /// Passed straight to the program with no range check in either direction.
        /// </summary>
        public int maxCh
        {
            get
            {
                return prog.maxCh;
            }
            set
            {
                prog.maxCh = value;
            }
        }

        /// <summary>
        /// As with the flags above, the getter returns whatever was last written to the program,
        /// whether it came through this object or some other route.
        /// </summary>
        public bool mdbContainsMark
        {
            get
            {
                return prog.mdbContainsMark;
            }
            set
            {
                prog.mdbContainsMark = value;
            }
        }
    }
}
