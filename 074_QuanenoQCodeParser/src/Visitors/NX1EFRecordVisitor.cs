/*
 * Validates the record section and stores its settings on the record parse info, either directly
 * or through a shared record-item visitor. The constructor builds one assignment service whose
 * token table lists the record keys, and passes it to the four codec sub-visitors. Visit first
 * checks that every statement is an assignment that the service or the record-item visitor
 * accepts. It then runs the key handlers in a fixed order, then the sub-visitors, and finally the
 * record-item visitor. Algorithm must run before the erasing, play-type and EQ handlers, because
 * those handlers read the chosen algorithm to decide where each value goes.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;

using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core.Service;
using System.Text.RegularExpressions;
using RComp = System.Text.RegularExpressions.Regex;
using RCompOption = System.Text.RegularExpressions.RegexOptions;


using Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF;
using Quaneno.QCode.Parser.Visitors.SectionVisitors;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors
{
    class NX1EFRecordVisitor : CodeVariableSectionVisitor
    {
        /// <summary>
        /// Holds the storage type and algorithm that this class's handlers set. It also accepts
        /// record item statements that are not listed in the token table.
        /// </summary>
        Visitor_Record_Item RecordItemVisitor { get; } = new Visitor_Record_Item();
        public NX1EFRecordVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
            // The sub-visitors created below get this same service, so they all see one token
            // table and one set of matched statements.
            Service = new CodeVariableAssignStmtService();
            Service.TokenTable = new List<string>(new string[]{
                "Storage", "Record_Algorithm","Realtime_Erasing",
                "Record_Play_Type","Record_Play_EQ",Tokens_Record.KRecord_Timeout,
                Tokens_Record.Skip_Tail
            });

            SBC1 = new Visitor_SBC1(this,Service);
            ADPCM = new Visitor_ADPCM(this, Service);
            Talkback = new Visitor_Talkback(this, Service);
            AnimalTalks = new Visitor_AnimalTalks(this, Service);

            
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (var statement in section.Statements)
            {
                var stmt = statement as CodeVariableAssignStatement;

                // By precedence this reads stmt == null || (!IsMatch && !Accept): a statement that
                // is not an assignment, or that neither the service nor the record-item visitor
                // claims, is reported as error 900.
                if (stmt == null || !Service.IsMatch(stmt) && !RecordItemVisitor.Accept(this, stmt))
                    this.Error(900, statement);
            }

            // Algorithm is handled first so that the algorithm-dependent handlers below route
            // their values to the ADPCM or SBC1 settings.
            this.Visit(Algorithm, "Record_Algorithm");
            this.Visit(Storage, "Storage");
            this.Visit(Realtime_Erasing, "Realtime_Erasing");
            this.Visit(Play_Type, "Record_Play_Type");
            this.Visit(Play_EQ, "Record_Play_EQ");
            this.Visit(Skip_Tail, Tokens_Record.Skip_Tail);
            this.Visit(KeyboardRecordTimeout, Tokens_Record.KRecord_Timeout);

            // The sub-visitors and the record-item visitor run only after all top-level keys are
            // handled, so the storage and algorithm are already set on the record-item visitor.
            Talkback.Visit();
            SBC1.Visit();
            ADPCM.Visit();
            AnimalTalks.Visit();
            RecordItemVisitor.Visit();

            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
        Visitor_SBC1 SBC1 { get; }
        Visitor_ADPCM ADPCM { get; }
        Visitor_Talkback Talkback { get; }
        Visitor_AnimalTalks AnimalTalks { get; }

        void Skip_Tail(CodeVariableAssignStatement stmt)
        {
            String value;
            float ms;
            if (GetValue(stmt, out value) && TimeConverter.ConvertToMS(value, out ms))
            {
                // Rounds up to the next 100 ms step. For example, 250 ms gives Ceiling(2.5) = 3,
                // so 300; 2050 ms becomes 2100 and falls outside 100..2000; 0 ms stays 0 and is
                // rejected.
                int t = (int)Math.Ceiling(ms / 100.0) * 100;

                if (t >= 100 && t <= 2000)
                    ParseInfo.Record.SkipTail = t;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void KeyboardRecordTimeout(CodeVariableAssignStatement stmt)
        {
            String value;
            float ms;
            if (GetValue(stmt, out value) && TimeConverter.ConvertToMS(value, out ms))
            {
                // The accepted range is 1..65535 ms, and the cast truncates, so 1.9 ms is stored
                // as 1.
                if (ms >= 1 && ms <= 65535)
                    ParseInfo.Record.KeyboardRecordTimeout = (int)ms;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Storage(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "SPI_Flash"))
                    RecordItemVisitor.Storage = StorageType.SPI0;
                else if (IsMatch(value, "Embedded_Flash"))
                    RecordItemVisitor.Storage = StorageType.EmbeddedFlash;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Algorithm(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                // These are exact, case-sensitive string comparisons. SBC-1 and SUBBAND both
                // select the subband algorithm.
                if (value == "ADPCM5")
                    RecordItemVisitor.Algorithm = RecordAlgorithm.ADPCM5;
                else if (value == "SBC-1" || value == "SUBBAND")
                    RecordItemVisitor.Algorithm = RecordAlgorithm.Subband;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Realtime_Erasing(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                bool erase = false;
                if (IsMatch(value, "Enable"))
                    erase = true;
                else if (IsMatch(value, "Disable"))
                    erase = false;
                else
                    ERROR_INVALID_VALUE(stmt);


                // ADPCM5 writes to the ADPCM settings. Any other algorithm value writes to the
                // SBC1 settings.
                switch (RecordItemVisitor.Algorithm)
                {
                    case RecordAlgorithm.ADPCM5:
                        ParseInfo.Record.ADPCM.Erase = erase;
                        break;
                    default:
                        ParseInfo.Record.SBC1.Erase = erase;
                        break;
                }
            }
        }
        void Play_Type(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                int drc = 0;

                // TYPE0, TYPE1 and TYPE2 map to the integers 0, 1 and 2, which are then stored as
                // DRC for the active algorithm.
                if (IsMatch(value, "TYPE0"))
                    drc = 0;
                else if (IsMatch(value, "TYPE1"))
                    drc = 1;
                else if (IsMatch(value, "TYPE2"))
                    drc = 2;
                else
                    ERROR_INVALID_VALUE(stmt);


                switch (RecordItemVisitor.Algorithm)
                {
                    case RecordAlgorithm.ADPCM5:
                        ParseInfo.Record.ADPCM.DRC = drc;
                        break;
                    default:
                        ParseInfo.Record.SBC1.DRC = drc;
                        break;
                }
            }
        }
        void Play_EQ(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                int eq = 0;
                // The patterns are anchored and case-insensitive, so only the whole word TYPE0 or
                // TYPE1 matches.
                if (RComp.IsMatch(value, @"^TYPE0$", RCompOption.IgnoreCase))
                    eq = 0;
                else if (RComp.IsMatch(value, @"^TYPE1$", RCompOption.IgnoreCase))
                    eq = 1;
                else
                    ERROR_INVALID_VALUE(stmt);


                switch (RecordItemVisitor.Algorithm)
                {
                    case RecordAlgorithm.ADPCM5:
                        ParseInfo.Record.ADPCM.EQ = eq;
                        break;
                    default:
                        ParseInfo.Record.SBC1.EQ = eq;
                        break;
                }
            }
        }
    }
}
