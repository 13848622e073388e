/*
 * Reuses the PIC16C54 conversion and changes only which register-conversion definition is used for
 * each target mask-ROM ID. Of the 25 IDs, MDS32783, MDS32785, MDS32798 and MDS32819 use
 * PIC12F508_NY8A054A, and the other 21 use PIC12F508_NY8A051A. Each definition is built with the
 * same move-register table, register status and Config.
 */
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Inherits mnemonic renaming, rule tables and ConvertAction from PIC16C54, so any change there
    /// also changes how this chip's programs are converted.
    /// </summary>
    internal class PIC12F508 : PIC16C54
    {
        /// <summary>
        /// Each read builds a new dictionary with new definition objects. This override replaces
        /// the whole table rather than adding to it, so an ID missing here is unavailable for this
        /// chip even if PIC16C54 lists it. Bare Config is the same property as this.Config.
        /// </summary>
        protected override Dictionary<Quaneno.Core.MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<Quaneno.Core.MaskRomId, AbstractConversionDefinition>
        {
            { Quaneno.Core.MaskRomId.MDS32791 , new PIC12F508_NY8A051A (this.MoveRegisterTable, this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32801 , new PIC12F508_NY8A051A (this.MoveRegisterTable, this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32821 , new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,   this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32768, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,   this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32772, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32774, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32781, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32787, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32788, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32794, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32805, new PIC12F508_NY8A051A (this.MoveRegisterTable,this.RegisterStatus,   this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32813, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32814, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32815, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32816, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32810, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32769, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32773, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32782, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32789, new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { Quaneno.Core.MaskRomId.MDS32783 ,new PIC12F508_NY8A054A (this.MoveRegisterTable,  this.RegisterStatus, Config ) } ,
            { Quaneno.Core.MaskRomId.MDS32785 ,new PIC12F508_NY8A054A (this.MoveRegisterTable, this.RegisterStatus, Config )} ,
            { Quaneno.Core.MaskRomId.MDS32798 ,new PIC12F508_NY8A054A (this.MoveRegisterTable,  this.RegisterStatus,  Config )} ,
            { Quaneno.Core.MaskRomId.MDS32819 ,new PIC12F508_NY8A054A (this.MoveRegisterTable,  this.RegisterStatus, Config )} ,
            { Quaneno.Core.MaskRomId.MDS32770 ,new PIC12F508_NY8A051A (this.MoveRegisterTable,  this.RegisterStatus,  Config )} ,
        };

    }
}
