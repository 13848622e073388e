using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mp3Like.Model;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Service
{
    class OscillatorService
    {
        public OscillatorService() { }

        /// <summary>
        /// Builds the selectable LVR entries for one clock frequency. defaultType is always
        /// assigned, and it is NONE for an unknown frequency, which also gets an empty collection.
        /// </summary>
        public ObservableCollection<LvrModel> GetLvrModelList(HighClockFrequencyType type, out LvrTypes defaultType)
        {
            defaultType = this.GetDefaultLvrType(type);
            LvrTypes warningType = this.GetWarningLvrType(type);
            List<LvrTypes> supportList = this.GetSupportLvrList(type);

            return this.GetLvrModels(defaultType, warningType, supportList);
        }

        /// <summary>
        /// The warning level equals the lowest level in GetSupportLvrList for the same frequency.
        /// Keep the two switches in step, or no entry is flagged.
        /// </summary>
        private LvrTypes GetWarningLvrType(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.OSCHSE_12_288M:
                    return LvrTypes.LVR16;
                case HighClockFrequencyType.OSCHSE_16_384M:
                    return LvrTypes.LVR18;
                case HighClockFrequencyType.OSCHSE_24_576M:
                    return LvrTypes.LVR22;
                case HighClockFrequencyType.OSCHSE_32_768M:
                    return LvrTypes.LVR25;
                default:
                    return LvrTypes.NONE;
            }
        }

        /// <summary>
        /// The default level is always two steps above the warning level; for example, 24.576 MHz
        /// gives LVR24 against the warning level LVR22.
        /// </summary>
        private LvrTypes GetDefaultLvrType(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.OSCHSE_12_288M:
                    return LvrTypes.LVR18;
                case HighClockFrequencyType.OSCHSE_16_384M:
                    return LvrTypes.LVR20;
                case HighClockFrequencyType.OSCHSE_24_576M:
                    return LvrTypes.LVR24;
                case HighClockFrequencyType.OSCHSE_32_768M:
                    return LvrTypes.LVR27;
                default:
                    return LvrTypes.NONE;
            }
        }

        /// <summary>
        /// Flags are set by equality against each list entry, so a default or warning level that is
        /// not in lvrList marks no entry. For example, at 12.288 MHz the list LVR20..LVR16 gives
        /// IsDefault on LVR18 and IsWarning on LVR16.
        /// </summary>
        private ObservableCollection<LvrModel> GetLvrModels(LvrTypes defaultLvr, LvrTypes warningLvr, List<LvrTypes> lvrList)
        {
            ObservableCollection<LvrModel> modelList = new ObservableCollection<LvrModel>();
            foreach (LvrTypes type in lvrList)
            {
                LvrModel lvrModel = new LvrModel() {LvrType=type, IsDefault = type==defaultLvr, IsWarning =type==warningLvr };

                modelList.Add(lvrModel);
            }

            return modelList;
        }

        /// <summary>
        /// Each known frequency offers five consecutive levels, listed highest first. The default
        /// is always the middle entry and the warning level is always the last, lowest entry. An
        /// unknown frequency gets a new empty list rather than null.
        /// </summary>
        public List<LvrTypes> GetSupportLvrList(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.OSCHSE_12_288M:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.LVR20,
                        LvrTypes.LVR19,
                        LvrTypes.LVR18,
                        LvrTypes.LVR17,
                        LvrTypes.LVR16
                    };
                case HighClockFrequencyType.OSCHSE_16_384M:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.LVR22,
                        LvrTypes.LVR21,
                        LvrTypes.LVR20,
                        LvrTypes.LVR19,
                        LvrTypes.LVR18
                    };
                case HighClockFrequencyType.OSCHSE_24_576M:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.LVR26,
                        LvrTypes.LVR25,
                        LvrTypes.LVR24,
                        LvrTypes.LVR23,
                        LvrTypes.LVR22
                    };
                case HighClockFrequencyType.OSCHSE_32_768M:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.LVR29,
                        LvrTypes.LVR28,
                        LvrTypes.LVR27,
                        LvrTypes.LVR26,
                        LvrTypes.LVR25
                    };
                default:
                    return new List<LvrTypes>();
            }
        }
        /// <summary>
        /// Matches a voltage to its LVR level by exact double equality, so only values equal to the
        /// listed literals (1.6 to 3.0 in 0.1 steps) match. Any other value, including NaN, returns
        /// NONE.
        /// </summary>
        public static LvrTypes LvrTypeConvert(double value)
        {
            if (value == 1.6)
            {
                return LvrTypes.LVR16;
            }
            else if (value == 1.7)
            {
                return LvrTypes.LVR17;
            }
            else if (value == 1.8)
            {
                return LvrTypes.LVR18;
            }
            else if (value == 1.9)
            {
                return LvrTypes.LVR19;
            }
            else if (value == 2.0)
            {
                return LvrTypes.LVR20;
            }
            else if (value == 2.1)
            {
                return LvrTypes.LVR21;
            }
            else if (value == 2.2)
            {
                return LvrTypes.LVR22;
            }
            else if (value == 2.3)
            {
                return LvrTypes.LVR23;
            }
            else if (value == 2.4)
            {
                return LvrTypes.LVR24;
            }
            else if (value == 2.5)
            {
                return LvrTypes.LVR25;
            }
            else if (value == 2.6)
            {
                return LvrTypes.LVR26;
            }
            else if (value == 2.7)
            {
                return LvrTypes.LVR27;
            }
            else if (value == 2.8)
            {
                return LvrTypes.LVR28;
            }
            else if (value == 2.9)
            {
                return LvrTypes.LVR29;
            }
            else if (value == 3)
            {
                return LvrTypes.LVR2a;
            }
            else
            {
                return LvrTypes.NONE;
            }
        }

        /// <summary>
        /// This is the inverse of the double overload, with LVR2a mapping to 3.0. NONE or any
        /// unlisted level yields NaN, which compares unequal to everything, including itself, so
        /// callers must test the result with double.IsNaN.
        /// </summary>
        public static double LvrTypeConvert(LvrTypes type)
        {
            switch(type)
            {
                case LvrTypes.LVR16: return 1.6;
                case LvrTypes.LVR17: return 1.7;
                case LvrTypes.LVR18: return 1.8;
                case LvrTypes.LVR19: return 1.9;
                case LvrTypes.LVR20: return 2.0;
                case LvrTypes.LVR21: return 2.1;
                case LvrTypes.LVR22: return 2.2;
                case LvrTypes.LVR23: return 2.3;
                case LvrTypes.LVR24: return 2.4;
                case LvrTypes.LVR25: return 2.5;
                case LvrTypes.LVR26: return 2.6;
                case LvrTypes.LVR27: return 2.7;
                case LvrTypes.LVR28: return 2.8;
                case LvrTypes.LVR29: return 2.9;
                case LvrTypes.LVR2a: return 3.0;
                default: return double.NaN;
            }
        }
    }
}
