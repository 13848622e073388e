/*
 * Builds a two-level rule table: a register type (R, F or S) maps to byte keys, and each byte key
 * maps to an IConvertRule. Subclasses supply the three inner tables through abstract getters. The
 * constructor stores the move table, register status and config first, because the base
 * constructor calls those getters through Initialization.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;
namespace Quaneno.BelnoRen.Core.Collection
{
    internal abstract class AbstractConversionDefinition : Dictionary<RegisterTypes, Dictionary<byte, IConvertRule>>
    {
        protected List<KeyValuePair<RegisterTypes, List<byte>>> MoveRegisterTable { get; private set; }
        protected Dictionary<RegisterTypes, List<bool>> RegisterStatus { get; private set; }
        protected ConvertConfig Config { get; private set; }

        internal AbstractConversionDefinition(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
        {
            this.MoveRegisterTable = moveRegisterTable;
            this.RegisterStatus = registerStatus;
            this.Config = config;
            // The three properties are set before this call because the subclass getters run here.
            // They run before any derived constructor body, so derived fields assigned in a
            // constructor are not set yet.
            this.Initialization();
        }

        private void Initialization()
        {                        
            // Each getter is called once, and the dictionary keeps the reference it returns.
            this[RegisterTypes.R] = this.RegisterR;
            this[RegisterTypes.F] = this.RegisterF;
            this[RegisterTypes.S] = this.RegisterS;
        }

        protected abstract Dictionary<byte, IConvertRule> RegisterR { get; }
        protected abstract Dictionary<byte, IConvertRule> RegisterF { get; }
        protected abstract Dictionary<byte, IConvertRule> RegisterS { get; }
    }
}
