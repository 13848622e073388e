/*
 * Shared pieces for voice-file sections. OptimizerFactory maps an integer level onto the
 * noise-filter EQ optimizer levels. VisitStatement registers a label and resolves its file name
 * and argument list. ParamRegex pulls "/name=value" options from text. Mark, Split and NoiseFilter
 * each turn one option name into an entry in an options dictionary and report whether they used
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quaneno.Core;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System.IO;

using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile
{
    internal class OptimizerFactory
    {
        /// <summary>
        /// Keys run in reverse: 3 gives Level1, 0 gives Level4 and -3 gives Level7.
        /// </summary>
        static Dictionary<int, NoiseFilterEqOptimizerType> DictOptimizer { get; } = new Dictionary<int, NoiseFilterEqOptimizerType>
        {
            {3, NoiseFilterEqOptimizerType.Level1},
            {2, NoiseFilterEqOptimizerType.Level2},
            {1, NoiseFilterEqOptimizerType.Level3},
            {0, NoiseFilterEqOptimizerType.Level4},
            {-1, NoiseFilterEqOptimizerType.Level5},
            {-2, NoiseFilterEqOptimizerType.Level6},
            {-3, NoiseFilterEqOptimizerType.Level7}
        };

        /// <summary>
        /// Any value outside -3 to 3 returns false, with the optimizer set to the enum value cast
        /// from -1.
        /// </summary>
        public static bool GetOptimizerType(int value, out NoiseFilterEqOptimizerType optimizer)
        {
            if (DictOptimizer.ContainsKey(value))
            {
                optimizer = DictOptimizer[value];
                return true;
            }
            optimizer = (NoiseFilterEqOptimizerType)(-1);
            return false;
        }
    }

    /// <summary>
    /// 语音解析。
    /// </summary>
    abstract class VoiceFileVisitorBase : CodeVariableSectionVisitor
    {
        public VoiceFileVisitorBase(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        /// <summary>
        /// 文件不存在错误。
        /// </summary>
        protected void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(402, obj, arg);
        }

        /// <summary>
        /// 参数错误。
        /// </summary>
        protected void ERROR_INVALID_FILE_ARGUMENT(CodeObject obj)
        {
            // Reports error 409 over the given object's span.
            Error(409, obj);
        }
        
        /// <summary>
        /// 访问音效语句。
        /// </summary>
        /// <param name="stmt">语句</param>
        protected bool VisitStatement(CodeVariableStatement stmt, out string label, out string fileName, out string fullPath, out CodeExpressionCollection args)
        {
            args = null;
            fileName = string.Empty;
            fullPath = string.Empty;
            label = stmt.Name;
            // Unlike the LED strip visitor, a duplicate label here reports error 401 but
            // processing goes on. A duplicate "Bell" with a valid file therefore still returns
            // true with all outputs set.
            if (Visitor.SymbolTable.ContainsKey(label))
            {
                Error(401, stmt.StartLocation,
                    new CodeLocation(stmt.StartLocation.Line, stmt.StartLocation.Column + label.Length), label);
            }
            else
            {
                Visitor.SymbolTable[label] = new Symbol(label, SymbolType.VoiceFile);
            }
            CodeFileNameExpression fileNameExpression = stmt.InitExpression as CodeFileNameExpression;
            if (fileNameExpression == null)
            {
                ERROR_INVALID_EXPRESSION(stmt.InitExpression);
                return false;
            }
            // args holds the file name expression's argument collection. It stays null only when
            // the method returns false before this point.
            args = fileNameExpression.Argses;
            fileName = fileNameExpression.FileName.ToString().Trim();


            if (!GetFullFilePath(fileName, Visitor.WorkingDirectory, out fullPath))
            {
                ERROR_INVALID_EXPRESSION(fileNameExpression.FileName);
                return false;
            }
            if (!File.Exists(fullPath))
            {
                // A missing file is reported, but the method still returns true with the resolved
                // path.
                ERROR_FILE_NOT_FOUND(fileNameExpression.FileName, fileName);
            }
            return true;
        }

        /// <summary>
        /// Captures options of the form "/name" or "/name=value"; both parts are word characters
        /// with an optional leading minus, e.g. "/F=-2" gives param F and value -2; a value may
        /// hold inner minus signs too, as "/algorithm=SBC-1" does.
        /// </summary>
        public static Regex ParamRegex { get; } = new Regex("\\/[\\t ]*(?<param>(\\-?\\w+))([\\t ]*=(?<value>(\\-?\\w+(\\-\\w+)*)))?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// The option name must be exactly "M", ignoring case. It stores MARK as true and returns
        /// true, so the caller knows the option was used; any other name leaves options unchanged.
        /// </summary>
        protected bool Mark(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "M"))
            {
                options["MARK"] = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern for "S", which stores SPLIT as true.
        /// </summary>
        protected bool Split(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "S"))
            {
                options["SPLIT"] = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// "NI" turns the noise filter off by storing false under NOISEFILTER.
        /// </summary>
        protected bool NoiseFilter(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "NI"))
            {
                options["NOISEFILTER"] = false;
                return true;
            }
            return false;
        }
    }
}
