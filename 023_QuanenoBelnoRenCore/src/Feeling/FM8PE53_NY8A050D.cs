/*
 * Defines the three register rule tables RegisterR, RegisterF and RegisterS for one conversion.
 * Each table holds 16 entries keyed by the register constants R0_INDF through RF_TRIMVALUE. The
 * constructor only hands the move table, the per-register status lists and the config to
 * AbstractConversionDefinition. Every rule is built from those same objects, so rules share state
 * only through them. Each getter builds a fresh dictionary of fresh rule objects on every read.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection {
    class FM8PE53_NY8A050D : AbstractConversionDefinition {
        /// <summary>
        /// Nothing is stored here. The three arguments reach the rules through the
        /// MoveRegisterTable, RegisterStatus and Config members used in the getters.
        /// </summary>
        internal FM8PE53_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }
        /// <summary>
        /// In the R table only R5_PORTA and R7_PORTC get Rule_Move_R. R0, R1, R2 and R6 get
        /// Rule_UnMove with 0xFF. R9, RA and RB get Rule_UnMove with the narrower bytes 0x3F, 0x03
        /// and 0xF0. The remaining registers get Rule_Feeling rules.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR {
            get {
                // Two reads of this property give different rule objects that are built from the
                // same RegisterStatus and MoveRegisterTable. R8_PIR1 and RE_IOCB use the _First
                // variants, which take no byte or flag. R3, R4, RC, RD and RF each pass a byte and
                // a flag, and only R4 passes true. RC and RD share 0x37, while RF passes 0xFF.
                // FM8PE53_NY8A051A changes exactly these three bytes.
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R1_TMR0,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R2_PCL,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R3_STATUS,new Rule_Feeling_R3(RegisterStatus,Config,0x7F,false)},
                        { Register.R4_FSR,new Rule_Feeling_R4(RegisterStatus,Config,0xC0,true)},
                        { Register.R5_PORTA,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                        { Register.R7_PORTC,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Feeling_R8_First(RegisterStatus,Config) },
                        { Register.R9_PCLATH, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                        { Register.RA_INTCON, new Rule_UnMove(RegisterStatus, Config, 0x03) },
                        { Register.RB_ADCON0,new Rule_UnMove(RegisterStatus,Config,0xF0)},
                        { Register.RC_TRISC,new Rule_Feeling_RC(RegisterStatus,Config,0x37,false)},
                        { Register.RD_TRISD,new Rule_Feeling_RD(RegisterStatus,Config,0x37,false)},
                        { Register.RE_IOCB,new Rule_Feeling_RE_First(RegisterStatus,Config) },
                        { Register.RF_TRIMVALUE,new Rule_Feeling_RF(RegisterStatus,Config,0xFF,false)}        
                };
            }
        }

        /// <summary>
        /// In the F table every register gets Rule_Move_F except two. R3_STATUS gets
        /// Rule_Feeling_F3. R6_PORTB keeps Rule_UnMove with 0xFF, as in the R table, so it is the
        /// one port that is never moved in either table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF {
            get {
                // Rule_Move_F is the only rule here that receives MoveRegisterTable. The two
                // exceptions are built from RegisterStatus and Config alone.
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R1_TMR0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R2_PCL,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R3_STATUS,new Rule_Feeling_F3(RegisterStatus,Config)},
                        { Register.R4_FSR,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R5_PORTA,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                        { Register.R7_PORTC,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R9_PCLATH,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RA_INTCON,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RB_ADCON0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RC_TRISC,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RD_TRISD,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RE_IOCB,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RF_TRIMVALUE ,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                };
            }
        }

        /// <summary>
        /// In the S table every register gets Rule_Move_S, R6_PORTB included. So this table has no
        /// Rule_UnMove or Rule_Feeling entry, unlike R and F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS {
            get {
                // Because R6_PORTB is moved here but not in R or F, its handling depends on which
                // of the three tables the base class consults.
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R1_TMR0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R2_PCL,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R3_STATUS,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R4_FSR,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R5_PORTA,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                        { Register.R7_PORTC,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R9_PCLATH,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RA_INTCON,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RB_ADCON0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RC_TRISC,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RD_TRISD,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RE_IOCB,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RF_TRIMVALUE ,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                };
            }
        }

    }
}
