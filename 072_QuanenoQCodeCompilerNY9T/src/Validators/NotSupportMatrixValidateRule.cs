/*
 * Rejects matrix settings outright: each Apply looks up its matrix statement, at whole-IO or
 * per-pin level, and raises the illegal-setting error at that statement's location when one is
 * present. No other property of the statement is checked.
 */
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	class NotSupportMatrixValidateRule : IIoPinValidatorRule, IIoValidatorRule
	{
		public void Apply( NY9TIoSetting setting, IErrorCollect ec )
		{
			var matrixSetting = setting.GetStatementNodes( NY9TIoStatementType.IO_MATRIX );
			if ( matrixSetting != null )
			{
				ec.Add( matrixSetting.Location, QCodeErrorId.IOPIN_ILEGAL_SETTING );
			}
		}

		public void Apply( NY9TIoPinSetting setting, IErrorCollect ec )
		{
			var matrixSetting = setting.GetStatementNodes( NY9TIoStatementType.IOPIN_MATRIX );
			if ( matrixSetting != null )
			{
				ec.Add( matrixSetting.Location, QCodeErrorId.IOPIN_ILEGAL_SETTING );
			}
		}
	}
}
