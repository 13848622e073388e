/*
 * Holds the register names that a collector wants placed together on one register page and sorts
 * them into two lists while it is built. Static tables decide where each name goes: one table for
 * page 0, and one per priority tier. They decide whether a name is an ordinary or a priority
 * register and which tier it lifts the group to; names found in no table are ordinary. After
 * construction only AssignedPage can change. It starts at -1 and is set through its public setter,
 * while Page keeps the page the collector asked for. ToString lists ordinary names before priority
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers {
    /// <summary>
    /// A group of 'segments' for register preectve spaces.
    /// </summary>
    internal class RegisterGroup {
        #region Members ------------------------------------

        /// <summary>
        /// Names here are filed as ordinary registers but still raise the group to the PAGE0 tier,
        /// unlike the tier tables below, whose names go to the priority list.
        /// </summary>
        private static RegisterName[] page0RegisterNames = new[] {
            RegisterName.PA_STATE,
            RegisterName.PA_FD,
            RegisterName.PA_QIO,
            RegisterName.PAM,
            RegisterName.PB_STATE,
            RegisterName.PB_FD,
            RegisterName.PB_QIO,
            RegisterName.PBM,
            RegisterName.PC_STATE,
            RegisterName.PC_FD,
            RegisterName.PC_QIO,
            RegisterName.PD_STATE,
            RegisterName.PD_FD,
            RegisterName.PD_QIO,
            RegisterName.PE_STATE,
            RegisterName.PE_FD,
            RegisterName.PE_QIO,
            RegisterName.PF_STATE,
            RegisterName.PF_FD,
            RegisterName.PF_QIO,
            RegisterName.PG_STATE,
            RegisterName.PG_FD,
            RegisterName.PG_QIO,
            RegisterName.PH_STATE,
            RegisterName.PH_FD,
            RegisterName.PH_QIO,
            RegisterName.TEMP1_BACKUP,
            RegisterName.TEMP2_BACKUP,
            RegisterName.TEMP3_BACKUP,
            RegisterName.TEMP4_BACKUP,
        };

        /// <summary>
        /// The tier tables run from P10 down. The constructor checks them in that order after
        /// page0RegisterNames, so a name listed in two tables is filed by the first one that holds
        /// it.
        /// </summary>
        private static RegisterName[] priority10RegisterNames = new[] {
            RegisterName.CALL0_RPT0,
            RegisterName.CALL0_RPT1,
            RegisterName.CALL0_RPT2,
            RegisterName.CALL0_RPT3,
        };

        /// <summary>
        /// Four RPT names for each of the eight action channels, 32 entries, all in tier P9.
        /// </summary>
        private static RegisterName[] priority9RegisterNames = new[] {
            RegisterName.ACTION1_RPT0,
            RegisterName.ACTION1_RPT1,
            RegisterName.ACTION1_RPT2,
            RegisterName.ACTION1_RPT3,
            RegisterName.ACTION2_RPT0,
            RegisterName.ACTION2_RPT1,
            RegisterName.ACTION2_RPT2,
            RegisterName.ACTION2_RPT3,
            RegisterName.ACTION3_RPT0,
            RegisterName.ACTION3_RPT1,
            RegisterName.ACTION3_RPT2,
            RegisterName.ACTION3_RPT3,
            RegisterName.ACTION4_RPT0,
            RegisterName.ACTION4_RPT1,
            RegisterName.ACTION4_RPT2,
            RegisterName.ACTION4_RPT3,
            RegisterName.ACTION5_RPT0,
            RegisterName.ACTION5_RPT1,
            RegisterName.ACTION5_RPT2,
            RegisterName.ACTION5_RPT3,
            RegisterName.ACTION6_RPT0,
            RegisterName.ACTION6_RPT1,
            RegisterName.ACTION6_RPT2,
            RegisterName.ACTION6_RPT3,
            RegisterName.ACTION7_RPT0,
            RegisterName.ACTION7_RPT1,
            RegisterName.ACTION7_RPT2,
            RegisterName.ACTION7_RPT3,
            RegisterName.ACTION8_RPT0,
            RegisterName.ACTION8_RPT1,
            RegisterName.ACTION8_RPT2,
            RegisterName.ACTION8_RPT3,
        };

        /// <summary>
        /// Each of the tables for P8 through P3 holds one set of four names, RPT0 to RPT3 or their
        /// backups.
        /// </summary>
        private static RegisterName[] priority8RegisterNames = new[] {
            RegisterName.QIO_RPT0,
            RegisterName.QIO_RPT1,
            RegisterName.QIO_RPT2,
            RegisterName.QIO_RPT3,
        };

        private static RegisterName[] priority7RegisterNames = new[] {
            RegisterName.RPT0_BACKUP,
            RegisterName.RPT1_BACKUP,
            RegisterName.RPT2_BACKUP,
            RegisterName.RPT3_BACKUP,
        };

        private static RegisterName[] priority6RegisterNames = new[] {
            RegisterName.CALL1_RPT0,
            RegisterName.CALL1_RPT1,
            RegisterName.CALL1_RPT2,
            RegisterName.CALL1_RPT3,
        };

        private static RegisterName[] priority5RegisterNames = new[] {
            RegisterName.CALL2_RPT0,
            RegisterName.CALL2_RPT1,
            RegisterName.CALL2_RPT2,
            RegisterName.CALL2_RPT3,
        };

        private static RegisterName[] priority4RegisterNames = new[] {
            RegisterName.CALL3_RPT0,
            RegisterName.CALL3_RPT1,
            RegisterName.CALL3_RPT2,
            RegisterName.CALL3_RPT3,
        };

        private static RegisterName[] priority3RegisterNames = new[] {
            RegisterName.CALL6_RPT0,
            RegisterName.CALL6_RPT1,
            RegisterName.CALL6_RPT2,
            RegisterName.CALL6_RPT3,
        };

        /// <summary>
        /// The only tier table with TEMP entries: a foreground set and two background subroutine
        /// sets, five names each.
        /// </summary>
        private static RegisterName[] priority2RegisterNames = new[] {
            RegisterName.SUBROUTINE_FG_RPT0,
            RegisterName.SUBROUTINE_FG_RPT1,
            RegisterName.SUBROUTINE_FG_RPT2,
            RegisterName.SUBROUTINE_FG_RPT3,
            RegisterName.SUBROUTINE_FG_TEMP,
            RegisterName.SUBROUTINE_BG1_RPT0,
            RegisterName.SUBROUTINE_BG1_RPT1,
            RegisterName.SUBROUTINE_BG1_RPT2,
            RegisterName.SUBROUTINE_BG1_RPT3,
            RegisterName.SUBROUTINE_BG1_TEMP,
            RegisterName.SUBROUTINE_BG2_RPT0,
            RegisterName.SUBROUTINE_BG2_RPT1,
            RegisterName.SUBROUTINE_BG2_RPT2,
            RegisterName.SUBROUTINE_BG2_RPT3,
            RegisterName.SUBROUTINE_BG2_TEMP,
        };

        private static RegisterName[] priority1RegisterNames = new RegisterName[] {            
        };

        /// <summary>
        /// The page the collector requested, fixed at construction.
        /// </summary>
        private RegisterPage page;
        /// <summary>
        /// Increased together with each add to pRegisters in the constructor, so after construction
        /// it equals that list's length.
        /// </summary>
        private int pRegCount;
        /// <summary>
        /// Paired the same way with registers, and it includes page-0 names.
        /// </summary>
        private int regCount;
        private List<RegisterName> registers = new List<RegisterName>();
        private List<RegisterName> pRegisters = new List<RegisterName>();
        /// <summary>
        /// Starts at NONE and is changed only by the constructor.
        /// </summary>
        private RegisterGroupPriority priority = RegisterGroupPriority.NONE;
        /// <summary>
        /// Stays -1 until AssignedPage is set.
        /// </summary>
        private int assignedPage = -1;

        #endregion Members ---------------------------------

        #region Constructor --------------------------------

        /// <summary>
        /// Sorts the names in argument order. An empty names array leaves both lists empty, both
        /// counts at zero and priority at NONE. Example: ACTION_MARK_STATE_PAGE with
        /// ACTION_MARK_STATE1 and ACTION_MARK_STATE2, as the action mark collector passes them,
        /// finds neither name in any table. Both become ordinary registers, RegisterCount is 2 and
        /// priority stays NONE.
        /// </summary>
        public RegisterGroup(RegisterPage page, params RegisterName[] names) {
            this.page = page;
            foreach(RegisterName name in names) {
                // Page-0 names count toward RegisterCount, not toward PriorityRegisterCount.
                if (Array.IndexOf(page0RegisterNames, name) != -1) {
                    // Every tier check only raises priority. The result is therefore the greatest
                    // tier among the names under RegisterGroupPriority's ordering, whatever order
                    // they arrive in. PA_STATE followed by CALL0_RPT0 ends at whichever of PAGE0
                    // and P10 compares greater.
                    if (priority < RegisterGroupPriority.PAGE0) {
                        priority = RegisterGroupPriority.PAGE0;
                    }
                    regCount++;
                    registers.Add(name);
                } else if (Array.IndexOf(priority10RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P10) {
                        priority = RegisterGroupPriority.P10;
                    }                    
                    // Each tier branch files the name in pRegisters and increases pRegCount.
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority9RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P9) {
                        priority = RegisterGroupPriority.P9;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority8RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P8) {
                        priority = RegisterGroupPriority.P8;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority7RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P7) {
                        priority = RegisterGroupPriority.P7;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority6RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P6) {
                        priority = RegisterGroupPriority.P6;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority5RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P5) {
                        priority = RegisterGroupPriority.P5;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority4RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P4) {
                        priority = RegisterGroupPriority.P4;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority3RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P3) {
                        priority = RegisterGroupPriority.P3;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority2RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P2) {
                        priority = RegisterGroupPriority.P2;
                    }
                    pRegCount++;
                    pRegisters.Add(name);
                } else if (Array.IndexOf(priority1RegisterNames, name) != -1) {
                    if (priority < RegisterGroupPriority.P1) {
                        priority = RegisterGroupPriority.P1;
                    }                    
                    pRegCount++;
                    pRegisters.Add(name);
                } else {
                    // A name found in no table is an ordinary register.
                    regCount++;
                    registers.Add(name);
                    if (priority < RegisterGroupPriority.P1) {
                        priority = RegisterGroupPriority.NONE;
                    }
                }
            }
        }

        #endregion Constructor -----------------------------

        #region Properties & Events ------------------------

        /// <summary>
        /// Gets the priority of this <seealso cref="RegisterGroup" />, which is the highest
        /// priority of the registers it holds.
        /// </summary>
        /// <value>{priority} {read-only}</value>
        public RegisterGroupPriority Priority {
            get {
                return priority;
            }
        }
        
        /// <summary>
        /// Gets the page which this <seealso cref="RegisterGroup"/> will be placed on.
        /// <para>{read-only}</para>
        /// </summary>
        public RegisterPage Page {
            get {
                return page;
            }
        }

        /// <summary>
        /// Gets or sets the assigned page for this <seealso cref="RegisterGroup"/>.
        /// </summary>
        /// <value>{number} {read-write}</value>
        public int AssignedPage {
            // Returns -1 until a value is stored; the setter accepts any int without checks.
            get { return assignedPage; }
            set { assignedPage = value; }
        }
        
        /// <summary>
        /// Gets a read-only collection of the <seealso cref="RegisterName"/>s which are a part of this group
        /// and will need to be placed together on a register page.
        /// </summary>
        /// <value>{'register collection'}</value>
        public List<RegisterName> Registers {
            // The list the constructor filled: ordinary and page-0 names, in argument order.
            get {
                return registers; 
            }
        }

        /// <summary>
        /// Gets a read-only collection of the <seealso cref="RegisterName"/>s which are a part of this group
        /// and will need to be placed top priority on a register page.
        /// </summary>
        /// <value>{'register collection'}</value>
        public List<RegisterName> PriorityRegisters {
            // Names from the tier tables, in argument order regardless of their tier.
            get {
                return pRegisters;
            }
        }

        /// <summary>
        /// Gets the total amount of a priority registers used in this <seealso cref="RegisterGroup"/>.
        /// </summary>
        /// <value>{number}</value>
        public int PriorityRegisterCount {
            // Counts only tier-table names. For the action mark collector's groups, which use no
            // tier names, it is 0.
            get {
                return pRegCount;
            }
        }

        /// <summary>
        /// Gets the total amount of normal registers used in this <seealso cref="RegisterGroup"/>.
        /// </summary>
        /// <value>{number}</value>
        public int RegisterCount {
            // Includes page-0 names; for a DKEY group of BUF, OLD and KEY names it is 3.
            get {
                return regCount;
            }
        }

        #endregion // Properties & Events
         
        #region Finalization and Lifetime ------------------
        
        /// <summary>
        /// Converts the instance of this <seealso cref="RegisterGroup"/> to its string representation.
        /// </summary>
        /// <returns>{string}</returns>
        public override string ToString() {
            // Example: registers [PA_STATE, LVD_Temp] and pRegisters [CALL0_RPT0] build ",
            // PA_STATE, LVD_Temp, CALL0_RPT0".
            StringBuilder sb = new StringBuilder();
            if (registers.Count > 0) {
                registers.ForEach(n => sb.Append(", " + n.ToString()));
            }

            if (pRegisters.Count > 0) {
                pRegisters.ForEach(n => sb.Append(", " + n.ToString()));
            }

            // Drops the leading ", " that every Append adds, then wraps the text in parentheses.
            // The example reads (PA_STATE, LVD_Temp, CALL0_RPT0), and a group with no names gives
            // ().
            return string.Format("({0})", sb.ToString().StartsWith(", ") ? sb.ToString().Substring(2) : sb.ToString());
        }

        #endregion // Finalization and Lifetime
    }
}
