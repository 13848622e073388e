/*
 * Parses the NX1 record section. It first checks that every statement is an assignment claimed
 * either by the shared token table (seven tokens) or by the record-item visitor. It then applies
 * each recognised setting to ParseInfo.Record through a per-token handler. After that, the
 * Talkback, AnimalTalks, SBC1, ADPCM and record-item visitors run their own passes. The algorithm
 * token is handled before the erasing, play-type and EQ tokens, because those handlers read the
 * chosen algorithm to decide whether to write the ADPCM or the SBC1 settings.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Record section visitor for NX1 series
    /// </summary>
    class NX1RecordVisitor : CodeVariableSectionVisitor
    {      
        /// <summary>
        /// Item visitor built with slim storage; Visit offers it every statement the token table
        /// does not claim, and Algorithm stores the chosen algorithm on it for the later handlers
        /// to read.
        /// </summary>
        private Visitor_Record_Item RecordItemVisitor
        {
            get;
        } = new Visitor_Record_Item() { Storage = StorageType.Slim };

        public NX1RecordVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // The four sub-visitors below are given this same service object, so they work against
            // the token table set here.
            Service = new CodeVariableAssignStmtService();
            Service.TokenTable = new List<string>{
                            "Storage", "Record_Algorithm", "Realtime_Erasing",
                            "Record_Play_Type", "Record_Play_EQ", 
                            Core.Token.Tokens_Record.KRecord_Timeout,
                            Core.Token.Tokens_Record.Skip_Tail                            
                        };              
            
            SBC1 = new Visitor_SBC1(this, Service);
            ADPCM = new Visitor_ADPCM(this, Service);
            Talkback = new Visitor_Talkback(this, Service);
            AnimalTalks = new Visitor_AnimalTalks(this, Service);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            
            foreach (var stmt in section.Statements)
            {
                var assignStmt = stmt as CodeVariableAssignStatement;
                // A statement becomes error 900 when it is not an assignment, or when neither the
                // token table nor the item visitor claims it; the loop then carries on with the
                // next statement.
                if (assignStmt == null
                    || (!Service.IsMatch(assignStmt) && !RecordItemVisitor.Accept(this,assignStmt)))
                {
                    Error(900, stmt);
                }
            }

            // Must run before the three handlers that follow, since they branch on
            // RecordItemVisitor.Algorithm; whatever algorithm is held at that point decides
            // between the ADPCM and SBC1 settings.
            Visit(Algorithm, "Record_Algorithm");

            Visit(Realtime_Erasing, "Realtime_Erasing");

            Visit(Play_Type, "Record_Play_Type");

            Visit(Play_EQ, "Record_Play_EQ");

            Visit(Skip_Tail, Core.Token.Tokens_Record.Skip_Tail);

            Visit(KeyboardRecordTimeout, Core.Token.Tokens_Record.KRecord_Timeout);

            // The sub-visitors run only after every token handler above has applied its value, in
            // this order, with the record-item pass last.
            Talkback.Visit();

            AnimalTalks.Visit();

            SBC1.Visit();

            ADPCM.Visit();

            RecordItemVisitor.Visit();

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        private Visitor_SBC1 SBC1
        {
            get;
        }

        private Visitor_ADPCM ADPCM
        {
            get;
        }
        
        private Visitor_Talkback Talkback
        {
            get;
        }

        private Visitor_AnimalTalks AnimalTalks
        {
            get;
        }

        private void Skip_Tail(CodeVariableAssignStatement stmt)
        {
            float value;
            string result;
            if (GetValue(stmt, out result) && TimeConverter.ConvertToMS(result, out value))
            {
                // Rounds the time up to a whole 100 ms step: 250 ms gives ceil(2.5) = 3, so 300;
                // 2001 ms becomes 2100 and fails the 100 to 2000 range check.
                int ms = (int)Math.Ceiling(value / 100.0) * 100;
                if (ms >= 100 && ms <= 2000)
                {
                    ParseInfo.Record.SkipTail = ms;
                }
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

        private void KeyboardRecordTimeout (CodeVariableAssignStatement stmt)
        {
            float value;
            string result;
            if (GetValue(stmt, out result) && TimeConverter.ConvertToMS(result, out value))
            {
                // Valid timeouts are 1 to 65535 ms; the float is truncated when stored, so 1.9 ms
                // is kept as 1.
                if (value>=1 && value<=65535)
                {
                    ParseInfo.Record.KeyboardRecordTimeout = (int)value;
                }
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Algorithm(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Matching is exact and case-sensitive; "SBC-1" and "SUBBAND" are two spellings
                // that select the same subband algorithm.
                switch (value)
                {
                    case "ADPCM5":
                        RecordItemVisitor.Algorithm = RecordAlgorithm.ADPCM5;
                        break;
                    case "SBC-1":
                    case "SUBBAND":
                        RecordItemVisitor.Algorithm = RecordAlgorithm.Subband;
                        break;
                    default:
                        ERROR_INVALID_VALUE(stmt);
                        break;
                }
            }
        }

        private void Realtime_Erasing(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Starts false, so a rejected value is reported and false is still written below.
                bool h = false;
                if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
                {
                    h = true;
                }
                else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
                {
                    h = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }

                // Only ADPCM5 selects the ADPCM settings; any other algorithm value writes the
                // SBC1 settings.
                if (RecordItemVisitor.Algorithm == RecordAlgorithm.ADPCM5)
                    ParseInfo.Record.ADPCM.Erase = h;
                else                
                    ParseInfo.Record.SBC1.Erase = h;
            }
        }

        private void Play_Type(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                int v = 0;
                // TYPE0 to TYPE2, in any letter case, map to 0 to 2; anything else is reported and
                // 0 is written.
                if (Regex.IsMatch(value, "^TYPE0$", RegexOptions.IgnoreCase))
                {
                    v = 0;
                }
                else if (Regex.IsMatch(value, "^TYPE1$", RegexOptions.IgnoreCase))
                {
                    v = 1;
                }
                else if (Regex.IsMatch(value, "^TYPE2$", RegexOptions.IgnoreCase))
                {
                    v = 2;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }

                if (RecordItemVisitor.Algorithm == RecordAlgorithm.ADPCM5)
                    ParseInfo.Record.ADPCM.DRC = v;
                else
                    ParseInfo.Record.SBC1.DRC = v;
            }
        }

        private void Play_EQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                int v = 0;
                // Only TYPE0 and TYPE1 are valid here, giving 0 or 1; a rejected value is reported
                // and stored as 0.
                if (IsMatch(value, "TYPE0"))
                {
                    v = 0;
                }
                else if (IsMatch(value, "TYPE1"))
                {
                    v = 1;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }

                if (RecordItemVisitor.Algorithm == RecordAlgorithm.ADPCM5)
                    ParseInfo.Record.ADPCM.EQ = v;
                else
                    ParseInfo.Record.SBC1.EQ = v;
            }
        }
    }
}
