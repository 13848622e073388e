/*
 * Gives FM8PE55 its own register-conversion map on top of FM8PE54. Only
 * ConvertRegisterRuleCollections is overridden, and FM8PE54 also overrides nothing else, so
 * ConvertAction, MoveIr and the instruction rules come unchanged from FM8PE53 through two levels
 * of inheritance. The map uses the same 25 MaskRomId keys and grouping, with FM8PE55_ classes in
 * place of FM8PE54_ ones.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// FM8PE55 derives from FM8PE54, but nothing from the FM8PE54 map survives here, because the
    /// override below replaces it.
    /// </summary>
    internal class FM8PE55 : FM8PE54
    {
        /// <summary>
        /// This map is used in place of the FM8PE54 map, not merged with it. Any id to be supported
        /// by FM8PE55 must be listed here even when FM8PE54 already has it.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // Runs on every access and returns a new dictionary, so changes a caller makes to it
            // do not carry over.
            get
            {
                // NY8A050D, F and H share the 050D class, eleven NY8A051 ids share 051A, NY8A051D
                // takes 051C, and NY8A054E and G share 054E. A repeated key would throw
                // ArgumentException here.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>()
                {
                    { MaskRomId.NY8A050D  , new FM8PE55_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050F  , new FM8PE55_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050H  , new FM8PE55_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051A  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051C  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051D  , new FM8PE55_NY8A051C(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051F  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051G  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051J  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051K  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051N  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051O  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051P  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051Q  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051R  , new FM8PE55_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A052E  , new FM8PE55_NY8A052E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053A  , new FM8PE55_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053C  , new FM8PE55_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053F  , new FM8PE55_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053H  , new FM8PE55_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054A  , new FM8PE55_NY8A054A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054D  , new FM8PE55_NY8A054D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054E  , new FM8PE55_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054G  , new FM8PE55_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A056A  , new FM8PE55_NY8A056A(MoveRegisterTable, RegisterStatus, Config)  },
                 };
            }
        }
    }
}
