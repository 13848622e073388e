/*
 * Holds a voice table as an ordered list of steps, each with an instruction number and string
 * operands. CodeGen walks the steps in order and builds a text fragment per instruction from its
 * first operand, or for Set turns four wave codes into numbers. validate checks the table name
 * against the reserved names.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Resources;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    internal class QCodeVoiceTablePath
    {
        /// <summary>
        /// Get-only with an initializer and no setter, so it is always -1.
        /// </summary>
        public int Id { get; } = -1;
        public ITextLocation Location = null;
        public string Name = "";
        public List<QCodeVoiceTableStep> StepList = new List<QCodeVoiceTableStep>();

        public void Add(QCodeVoiceTableStep step)
        {
            StepList.Add(step);
        }

        public void SetData(QCodeProgram prog)
        { 
        
        }

        public void CodeGen(QCodeProgram prog)
        {
            List<string> data = new List<string>();

            //実行文の整理
            for (int i = 0; i < StepList.Count;i++ )
            {
                int inst = StepList[i].InstID;

                // Instruction numbers 1 to 5 are handled; any other value, including a step's
                // default of -1, is skipped.
                switch (inst)
                {
                    //wait命令
                    case 1:
                        int BANK = 0;

                        string sBANK = ",((mid0(T1_D0/4)/"+BANK;
                        string sT = ",low(T1_D0/4))";

                        data.Add(sBANK + sT);
                        break;

                    //wait time命令
                    case 2:
                        // InstList[0] is used three times to form the low, mid and high parts of
                        // the @@DATA_ label, so the step needs at least one operand.
                        data.Add(",((low(T1_D0_TM),low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "),high(@@DATA_" + StepList[i].InstList[0] + ")");
                        break;

                    //Set命令
                    case 3:
                        //開始時刻
                        string time = StepList[i].InstList[0];

                        //波形リスト
                        List<string> wavelist = new List<string>();
                        List<int> valuelist = new List<int>();

                        // Set needs InstList entries 0 to 4, the start time followed by four wave
                        // codes; fewer entries throw ArgumentOutOfRangeException.
                        wavelist.Add(StepList[i].InstList[1]);
                        wavelist.Add(StepList[i].InstList[2]);
                        wavelist.Add(StepList[i].InstList[3]);
                        wavelist.Add(StepList[i].InstList[4]);

                        // Codes map case-insensitively F to 1, Q to 2 and X to 0; any other code
                        // adds nothing, so "f","X","z","q" yields [1, 0, 2].
                        for (int j = 0; j < 4; j++)
                        {
                            if (wavelist[j].ToUpper() == "F")
                            {
                                valuelist.Add(1);
                            }

                            if (wavelist[j].ToUpper() == "Q")
                            {
                                valuelist.Add(2);
                            }

                            if (wavelist[j].ToUpper() == "X")
                            {
                                valuelist.Add(0);
                            }
                        }

                        break;


                    //PLAY_A命令
                    case 4:
                        // playa must be set on InstID 4 steps, since its vdxMode is read here.
                        if (StepList[i].playa.vdxMode)
                        {
                            data.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
                        }
                        else
                        {
                            data.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
                        }

                        break;

                    //PLAY_H命令
                    case 5:
                        // Pairs the low part of the @@DATA_ label with the mid and high parts of
                        // the same label with the _QIO suffix.
                        data.Add(",low(@@DATA_" + StepList[i].InstList[0] + "),mid(@@DATA_" + StepList[i].InstList[0] + "_QIO),high(@@DATA_" + StepList[i].InstList[0] + "_QIO)");
                        break;

                    default:
                        break;
                }
            }
        }

        public void validate(QCodeProgram prog)
        {
            // The name is lowered before the lookup, unlike in QCodeBgPath; the error still
            // reports the name as written.
            if (QCodeReservedNames.Exists(this.Name.ToLower()))
            {
                prog.Messages.Add(this.Location, QCodeErrorId.Path__0__is_reserved_variable_name, this.Name);
            }
        }


    }

    /// <summary>
    /// One voice table step: InstID selects the instruction, and InstList holds its string operands
    /// in order.
    /// </summary>
    internal class QCodeVoiceTableStep
    {
        public ITextLocation Location = null;

        private readonly string Name = "";
        /// <summary>
        /// Starts at -1, which matches no case in CodeGen until InstID is assigned.
        /// </summary>
        private int Inst = -1;
        public int InstID { get { return Inst; } set { Inst = value; } }
        public List<string> InstList = new List<string>();
        public Quaneno.QCode.Compiler.NY6.Model.Steps.StepPlayA playa;

        public void validate(QCodeProgram prog)
        {
            if (QCodeReservedNames.Exists(this.Name.ToLower()))
            {
                prog.Messages.Add(this.Location, QCodeErrorId.Path__0__is_reserved_variable_name, this.Name);
            }
        }
    }
}
