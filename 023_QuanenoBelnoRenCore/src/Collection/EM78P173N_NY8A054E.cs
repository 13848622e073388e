/*
 * Reuses everything from EM78P173N_NY8A054D except the RegisterF table, which it replaces with its
 * own mapping from register byte to IConvertRule. The constructor passes the move register table,
 * register status and config to the base and adds nothing else. The new table's rules are built
 * from those same inherited members, so only the F-register handling differs from the base class.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Conversion for ProType EM78P173N -> NY8A054E
    /// </summary>
    internal class EM78P173N_NY8A054E : EM78P173N_NY8A054D
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EM78P173N_NY8A054E"/> class.
        /// </summary>
        /// <param name="moveRegisterTable">The move register table.</param>
        /// <param name="registerStatus">The register status.</param>
        /// <param name="config">The config.</param>
        internal EM78P173N_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,registerStatus,config)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the register F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Builds a fresh dictionary and fresh rule objects on each read. A change a caller
            // makes to the returned table, or to a rule in it, affects only that copy, and two
            // reads never share instances.
            get
            {
                // Keys 0 through 15 each appear once; a repeated key in this initializer would
                // throw ArgumentException on every read. Only the Rule_Move_F entries take
                // MoveRegisterTable. The Rule_UnMove entries at 5, 6 and 12 each get a single
                // number (15, 63 and 55), and keys 11, 13, 14 and 15 use separate Elan rules.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {1, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {2, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {3, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {4, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {5, new Rule_UnMove(RegisterStatus,Config,15)},
                    {6, new Rule_UnMove(RegisterStatus,Config,63)},
                    {7, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {9, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {10, new Rule_Move_F(this.MoveRegisterTable,RegisterStatus,Config)},
                    {11, new Rule_Elan_FB_Second(RegisterStatus,Config,8,true)},
                    {12, new Rule_UnMove(RegisterStatus,Config,55)},
                    {13, new Rule_Elan_FD_First(RegisterStatus,Config)},
                    {14, new Rule_Elan_FE_First(RegisterStatus,Config,131,false)},
                    {15, new Rule_Elan_FF_First(RegisterStatus,Config)},
                };
            }
        }

        #endregion Properties
    }
}
