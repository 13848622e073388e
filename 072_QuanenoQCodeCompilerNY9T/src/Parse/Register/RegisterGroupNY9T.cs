/*
 * Describes a set of registers that must be placed together and ranks that set for allocation. The
 * constructor sorts each name into plain registers or priority registers by looking it up in fixed
 * name tables, and raises the group's priority to the level of the table the name came from. The
 * allocator reads Priority, the planned Page and both lists, and stores its choice in
 * AssignedPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
  internal class RegisterGroupNY9T
  {
    /// <summary>
    /// Names in this table count as plain registers but lift the group to PAGE0 priority.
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
      RegisterName.TEMP1_BACKUP,
      RegisterName.TEMP2_BACKUP,
      RegisterName.TEMP3_BACKUP,
      RegisterName.TEMP4_BACKUP,
      RegisterName._TEMP5,
      RegisterName._TEMP6};

    /// <summary>
    /// Each priorityN table maps its names to level PN; matched names go to the priority list
    /// instead of the plain list.
    /// </summary>
    private static RegisterName[] priority10RegisterNames = new[]{
      RegisterName.CALL0_RPT0,
      RegisterName.CALL0_RPT1,
      RegisterName.CALL0_RPT2,
      RegisterName.CALL0_RPT3};

    /// <summary>
    /// 32 names: the four RPT registers of each of ACTION1 to ACTION8, all at level P9.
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
      RegisterName.ACTION8_RPT3
    };


    private static RegisterName[] priority8RegisterNames = new[] {
      RegisterName.QIO_RPT0,
      RegisterName.QIO_RPT1,
      RegisterName.QIO_RPT2,
      RegisterName.QIO_RPT3      
    };


    private static RegisterName[] priority7RegisterNames = new[] {
      RegisterName.RPT0_BACKUP,
      RegisterName.RPT1_BACKUP,
      RegisterName.RPT2_BACKUP,
      RegisterName.RPT3_BACKUP
    };

    private static RegisterName[] priority6RegisterNames = new[] {
      RegisterName.CALL1_RPT0,
      RegisterName.CALL1_RPT1,
      RegisterName.CALL1_RPT2,
      RegisterName.CALL1_RPT3
    };

    private static RegisterName[] priority5RegisterNames = new[] {
      RegisterName.CALL2_RPT0,
      RegisterName.CALL2_RPT1,
      RegisterName.CALL2_RPT2,
      RegisterName.CALL2_RPT3
    };


    private static RegisterName[] priority4RegisterNames = new[] {
      RegisterName.CALL3_RPT0,
      RegisterName.CALL3_RPT1,
      RegisterName.CALL3_RPT2,
      RegisterName.CALL3_RPT3
    };

    private static RegisterName[] priority3RegisterNames = new[] {
      RegisterName.CALL6_RPT0,
      RegisterName.CALL6_RPT1,
      RegisterName.CALL6_RPT2,
      RegisterName.CALL6_RPT3
    };

    /// <summary>
    /// All three subroutine contexts share level P2, so a group from the subroutine collector puts
    /// all four of its names into the priority list.
    /// </summary>
    private static RegisterName[] priority2RegisterNames = new[] {
      RegisterName.SUB_FG_RPT0,
      RegisterName.SUB_FG_RPT1,
      RegisterName.SUB_FG_RPT2,
      RegisterName.SUB_FG_RPT3,
      RegisterName.SUB_BG1_RPT0,
      RegisterName.SUB_BG1_RPT1,
      RegisterName.SUB_BG1_RPT2,
      RegisterName.SUB_BG1_RPT3,
      RegisterName.SUB_BG2_RPT0,
      RegisterName.SUB_BG2_RPT1,
      RegisterName.SUB_BG2_RPT2,
      RegisterName.SUB_BG2_RPT3
    };

    private static RegisterName[] priority1RegisterNames = new RegisterName[] { 
    };

    private RegisterPage page;
    /// <summary>
    /// Counts of the names placed in each list; after construction they equal the list lengths.
    /// </summary>
    private int pRegCount = 0;
    private int regCount;

    private List<RegisterName> registers = new List<RegisterName>();
    private List<RegisterName> pRegisters = new List<RegisterName>();

    /// <summary>
    /// Starts at NONE; the table branches only ever move it to a level that compares higher.
    /// </summary>
    private RegisterGroupPriority priority = RegisterGroupPriority.NONE;

    /// <summary>
    /// -1 until a page is stored through AssignedPage.
    /// </summary>
    private int assignedPage = -1;


    /// <summary>
    /// Priorityは、ノンストップ行動、ストップ行動＞ サブルーチン＞汎用
    /// </summary>
    public RegisterGroupNY9T(RegisterPage page, params RegisterName[] names)
    {
      // The planned page is kept as given and is independent of which tables the names match.
      this.page = page;
      // Tables are checked in order and the first match wins; a name passed twice is added twice
      // and counted twice.
      foreach (var name in names)
      {
        if (Array.IndexOf(page0RegisterNames, name) != -1)
        {
          // Each branch raises priority only when the current level compares lower, so the matched
          // tables' highest level survives.
          if (priority < RegisterGroupPriority.PAGE0) priority = RegisterGroupPriority.PAGE0;
          regCount++;
          registers.Add(name);
        }
        else if (Array.IndexOf(priority10RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P10) priority = RegisterGroupPriority.P10;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority9RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P9) priority = RegisterGroupPriority.P9;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority8RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P8) priority = RegisterGroupPriority.P8;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority7RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P7) priority = RegisterGroupPriority.P7;
          pRegCount++;
          pRegisters.Add(name);

        }
        else if (Array.IndexOf(priority6RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P6) priority = RegisterGroupPriority.P6;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority5RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P5) priority = RegisterGroupPriority.P5;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority4RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P4) priority = RegisterGroupPriority.P4;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority3RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P3) priority = RegisterGroupPriority.P3;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority2RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P2) priority = RegisterGroupPriority.P2;
          pRegCount++;
          pRegisters.Add(name);
        }
        else if (Array.IndexOf(priority1RegisterNames, name) != -1)
        {
          if (priority < RegisterGroupPriority.P1) priority = RegisterGroupPriority.P1;
          pRegCount++;
          pRegisters.Add(name);
        }
        else
        {
          // An unlisted name counts as a plain register; priority becomes NONE only when it
          // currently compares below P1, so a group already at P1 or higher keeps its level.
          regCount++;
          registers.Add(name);
          if (priority < RegisterGroupPriority.P1) priority = RegisterGroupPriority.NONE;
        }
      }

    }

    public RegisterGroupPriority Priority
    {
      get
      {
        return priority;
      }
    }

    /// <summary>
    /// 配置予定ページ
    /// </summary>
    public RegisterPage Page
    {
      // Page the group was created for; the page actually chosen is held separately in
      // AssignedPage.
      get { return this.page; }
    }


    /// <summary>割り当てられたページ</summary>
    public int AssignedPage
    {
      get { return assignedPage; }
      set { this.assignedPage = value; }
    }

    /// <summary>
    /// 割り当てなければならないレジスタ名
    /// </summary>
    public List<RegisterName> Registers
    {
      // Returns the live list, so a caller's changes alter the group; RegisterCount does not
      // follow such changes.
      get { return this.registers; }
    }

    /// <summary>最もpriorityの高いレジスタ名</summary>
    public List<RegisterName> PriorityRegisters
    {
      // Also the live list; PriorityRegisterCount keeps the count taken at construction.
      get { return this.pRegisters; }
    }

    /// <summary>最もpriorityの高いレジスタ数</summary>
    public int PriorityRegisterCount
    {
      get { return pRegCount; }
    }

    /// <summary>レジスタ数</summary>
    public int RegisterCount
    {
      get { return this.regCount; }
    }


    /// <summary>
    /// Lists plain names first, then priority names, joined by commas; e.g. [PA_FD] and
    /// [CALL0_RPT0] give "(PA_FD, CALL0_RPT0)", and an empty group gives "()".
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      if (registers.Count > 0)
      {
        registers.ForEach(n => sb.Append(", " + n.ToString()));
      }

      if (pRegisters.Count > 0)
      {
        pRegisters.ForEach(n => sb.Append(", " + n.ToString()));
      }

      // Every name is appended with a leading ", ", so stripping the first two characters removes
      // only the separator before the first name.
      return string.Format("({0})", sb.ToString().StartsWith(", ") ? sb.ToString().Substring(2) : sb.ToString());
    }
  }
}
