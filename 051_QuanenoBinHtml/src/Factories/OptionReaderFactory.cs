/*
 * Builds the option reader for a wrapped bin file. It loads the option document for the chip, then
 * picks a reader class, an option map and a rule map, first by exact chip series and, failing
 * that, by chip family. The one loaded document goes to whichever reader is returned, and the maps
 * are new instances on every call. For a family that neither switch lists the method returns null,
 * so callers have to handle a missing reader.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Maps;
using Quaneno.Bin.Html.OptionReader;
using Quaneno.Bin.Html.Res;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Factories
{
    internal static class OptionReaderFactory
    {
        public static IBinfileOptionReader Get(IBinFileWrap binfile, ConfigData config)
        {
            var loader = new OptionLoader();

            // InternalConfirmTable documents read the InternalOption resource and every other
            // DocType reads CmtOption; below, DocType is used again only for the QSpeech check.
            var path = config.DocType == DocType.InternalConfirmTable ? OpRes.InternalOption : OpRes.CmtOption;
            // The document is loaded before any case is chosen, so it is loaded even when the
            // method goes on to return null.
            var doc = loader.Load(path, binfile.GetChip());

            // Series cases come first: a series listed here always gets its own reader and rule
            // map, even when its family also has a case in the fallback switch further down.
            switch(binfile.GetSeries())
            {
                case ChipSeries.NY1A:
                // NY1A/NY1TA and NY1B/NY1TB/NY1TD share Ny1Reader and NY1OptionMap and differ only
                // in the rule map passed.
                case ChipSeries.NY1TA: return new Ny1Reader(config, doc, new NY1OptionMap(), new NY1ARuleMap());
                case ChipSeries.NY1B:
                case ChipSeries.NY1TB:
                case ChipSeries.NY1TD: return new Ny1Reader(config, doc, new NY1OptionMap(), new NY1BRuleMap());
                
                case ChipSeries.NY2A:
                case ChipSeries.NY2AA:
                case ChipSeries.NY2TA: return new Ny2Reader(config, doc, new NY2OptionMap(), new NY2AA_RuleMap());
                case ChipSeries.NY2B:
                case ChipSeries.NY2BA:
                case ChipSeries.NY2TB: return new Ny2Reader(config, doc, new NY2OptionMap(), new NY2BA_RuleMap());
                case ChipSeries.NY2C:
                case ChipSeries.NY2CA: return new Ny2Reader(config, doc, new NY2OptionMap(), new NY2CA_RuleMap());
                case ChipSeries.NY2D:
                case ChipSeries.NY2DA: return new Ny2Reader(config, doc, new NY2OptionMap(), new NY2DA_RuleMap());
                
                // Every NY3 series uses NY3OptionMap; apart from the NY3BB/NY3BM/NY3WD group,
                // which gets Ny3BbReader, they all use Ny3Reader and differ only in the rule map.
                case ChipSeries.NY3AA: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3AaRuleMap());
                case ChipSeries.NY3AB:
                case ChipSeries.NY3AB_O:
                case ChipSeries.NY3WA_O:
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3AcRuleMap());
                case ChipSeries.NY3AC:
                case ChipSeries.NY3AE_O:
                case ChipSeries.NY3WA:
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3AbRuleMap());
                case ChipSeries.NY3BA: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3BA_RuleMap());
                case ChipSeries.NY3BB:
                case ChipSeries.NY3BM:
                case ChipSeries.NY3WD:
                    return new Ny3BbReader(config, doc, new NY3OptionMap(), new NY3BB_RuleMap());

                case ChipSeries.NY3CA: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3CA_RuleMap());
                case ChipSeries.NY3B021D: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3B021DRuleMap());
                case ChipSeries.NY3CB:
                case ChipSeries.NY3PB: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3CB_RuleMap());
                case ChipSeries.NY3PE:
                case ChipSeries.NY3WE: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3PE_RuleMap());
                case ChipSeries.NY3DA: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3DA_RuleMap());
                case ChipSeries.NY3DB:
                case ChipSeries.NY3PA: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3DB_RuleMap());
                case ChipSeries.NY3PD: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3PD_RuleMap());
                case ChipSeries.NY3LA: return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3LA_RuleMap());
                case ChipSeries.NY3MA:
                case ChipSeries.NY3PC: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3MA_RuleMap());
                case ChipSeries.NY3WA4Bit: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3WA4BitRuleMap());
                case ChipSeries.NY3WA5Bit: 
                    return new Ny3Reader(config, doc, new NY3OptionMap(), new NY3WA5BitRuleMap());

                // From here the series cases use MicronOptionMap; NY9UP02 and NY9US01 get their
                // own reader classes, and NY9UP02B reuses Ny45Reader with the NY9UP01 rule map.
                case ChipSeries.NY7TA: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY7RuleMap());
                case ChipSeries.NY7PA:
                case ChipSeries.NY7PB: return new Ny45Reader(config, doc, new MicronOptionMap(), new Ny7BRuleMap());
                case ChipSeries.NY9TS02A: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9TS02A_RuleMap());
                case ChipSeries.NY9UA: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9URuleMap());
                case ChipSeries.NY9UB: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9UBRuleMap());
                case ChipSeries.NY9UP01: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9UP01RuleMap());
                case ChipSeries.NY9UP02: return new NY9UP02AReader(config, doc, new MicronOptionMap(), new NY9UP02RuleMap());
                case ChipSeries.NY9UP02B: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9UP01RuleMap());

                // 把 s01 增加進 rulemap
                case ChipSeries.NY9US01: return new NY9US01Reader(config, doc, new MicronOptionMap(), new NY9US01ARuleMap());

                // Reached only for a series with no case above; the choice then falls to the chip
                // family.
                default:
                    switch(binfile.GetChip().ChipFamily)
                    {
                        case ChipFamily.NY4:
                            // The QSpeech reader is chosen only when the tool format is
                            // NY45_QSpeech and the document is not an internal confirm table; for
                            // example, an InternalConfirmTable with NY45_QSpeech still gets
                            // Ny45Reader. Both readers receive the same rule map.
                            if(config.SpecifyToolFormat == ToolId.NY45_QSpeech && config.DocType != DocType.InternalConfirmTable)
                            {
                                return new Ny45QSpeechReader(config, doc, new MicronOptionMap(), new NY4RuleMap());
                            }
                            return new Ny45Reader(config, doc, new MicronOptionMap(), new NY4RuleMap());

                        case ChipFamily.NY5_NoSound:
                            if(config.SpecifyToolFormat == ToolId.NY45_QSpeech && config.DocType != DocType.InternalConfirmTable)
                            {
                                return new Ny45QSpeechReader(config, doc, new MicronOptionMap(), new NY5RuleMap());
                            }
                            return new Ny45Reader(config, doc, new MicronOptionMap(), new NY5RuleMap());

                        case ChipFamily.NY5:
                        case ChipFamily.NY5B:
                            if(config.SpecifyToolFormat == ToolId.NY45_QSpeech && config.DocType != DocType.InternalConfirmTable)
                            {
                                return new Ny45QSpeechReader(config, doc, new MicronOptionMap(), new IxbeZoRuleMap());
                            }
                            return new Ny45Reader(config, doc, new MicronOptionMap(), new IxbeZoRuleMap());

                        // NY6, NY8/NY8B, NY8F9, TELTENIX, NY9_M037 and NX1/NX1B have no QSpeech
                        // variant and always get Ny45Reader.
                        case ChipFamily.NY6: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY6RuleMap());
                        case ChipFamily.NY8:
                        case ChipFamily.NY8B: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY8_RuleMap());
                        case ChipFamily.NY8F9: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY8E_RuleMap());
                        case ChipFamily.TELTENIX: return new Ny45Reader(config, doc, new MicronOptionMap(), new TELTENIX_RuleMap());
                        case ChipFamily.NY9_M037: return new Ny45Reader(config, doc, new MicronOptionMap(), new NY9T_RuleMap());
                        case ChipFamily.NX1B:
                        case ChipFamily.NX1: return new Ny45Reader(config, doc, new MicronOptionMap(), new NX1RuleMap());
                        // SPI is the only family here without MicronOptionMap: it pairs SpiReader
                        // with SpiFlashOptionMap and SpiRuleMap.
                        case ChipFamily.SPI: return new SpiReader(config, doc, new SpiFlashOptionMap(), new SpiRuleMap());
                    }

                    // Any family with no case here, such as NY1, NY2, NY3 or NY9_M101 when its
                    // series matched nothing above, ends with null.
                    return null;
            }

        }

    }
}
