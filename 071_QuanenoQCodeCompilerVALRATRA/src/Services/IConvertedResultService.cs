/*
 * An indexer with both get and set, keyed by voice file, that holds the converted voice info for
 * each voice.
 */
using Quaneno.Bin;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IConvertedResultService
    {
        IConvertedVoiceInfo this [ IQCodeVoiceFile voice ] { get;set;}
    }
}
