/*
 * Reads the storage Mode and Location options, converts each to its enum with GetEnum, and stores
 * the result in ParseInfo.Options.StorageModual. A value that does not convert is reported and
 * leaves the field unchanged.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_Storage : OptionItemVisitor
    {
        public Visitor_Storage(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Both option names are registered at construction, so Visit can look them up.
            Service.TokenTable.AddRange(new[]
                {
                    Tokens_Storage.Mode,
                    Tokens_Storage.Location
                });
        }

        public override void Visit()
        {
            Visit(Mode, Tokens_Storage.Mode);
            Visit(Loaction, Tokens_Storage.Location);
        }

        private void Mode(CodeVariableAssignStatement stmt)
        {
            StorageMode value;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out value))
            {
                ParseInfo.Options.StorageModual.Mode = value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Loaction(CodeVariableAssignStatement stmt)
        {
            StorageLoaction value;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out value))
            {
                ParseInfo.Options.StorageModual.Location = value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
