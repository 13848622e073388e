/*
 * Parses the NX1 PWM I/O section into ParseInfo.PWMIO. The constructor gives the section its own
 * statement service holding the two known tokens. Visit first reports every statement that is not
 * a matching variable assignment. It then reads the frame rate and then the pin list, each only
 * when its statement exists.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.PWMIO.NX1
{
    class PWMIOSectionVisitor : CodeVariableSectionVisitor
    {
        public PWMIOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service = new CodeVariableAssignStmtService();
            Service.TokenTable = new List<string>()
            {
                  // 1.1 Frame Rate
                  Tokens_QIO.PWM_FRAME_RATE,

                  Tokens_QIO.PWM_PIN
            };
        }

        public override ParseVisitResult Visit(Quaneno.CodeDom.QCode.CodeSection section)
        {
            CurrentSection = section;

            //
            // 检查所有语句是否是支持的语法
            //
            foreach (var item in CurrentSection.Statements)
            {
                var stmt = item as Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
                if (stmt == null || !Service.IsMatch(stmt))
                {
                    ERROR_INVALID_EXPRESSION(item);
                }
            }

            Visit(FreshRate, Tokens_QIO.PWM_FRAME_RATE);
            Visit(Pins, Tokens_QIO.PWM_PIN);

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        private void FreshRate(Quaneno.CodeDom.QCode.CodeVariableAssignStatement stmt)
        {
            int val;
            if (GetValue(stmt, out val))
            {
                // Only 7812 and 62500 are accepted, so any other number, such as 8000, falls
                // through to the invalid value error.
                if (val == 7812 || val == 62500)
                {
                    ParseInfo.PWMIO.HW_PWMIO_FrameRate = val;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }


        private void Pins(Quaneno.CodeDom.QCode.CodeVariableAssignStatement stmt)
        {
            string s;
            if (GetValue(stmt, out s))
            {
                // The value is split on commas with empty entries dropped, so "a,,b" gives "a" and
                // "b". Entries are not trimmed before IoPin.Create. Each entry that fails reports
                // an error, but the loop continues, so valid pins are still added.
                foreach (var item in s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IoPin value;
                    if (IoPin.Create(item, out value))
                    {
                        ParseInfo.PWMIO.Pins.Add(value);
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                    }
                }
            }
        }
    }
}
