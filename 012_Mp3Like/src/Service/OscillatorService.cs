/*
 * Builds the list of LVR choices offered for a high clock frequency, and converts between LVR enum
 * values and their decimal numbers. GetLvrModelList asks three per-frequency tables for the
 * default level, the warning level and the supported levels. GetLvrModels then wraps each
 * supported level in an LvrModel flagged against the first two. For each handled frequency, both
 * flagged levels are in the supported list: the warning is its lowest entry and the default its
 * middle one. The two static LvrTypeConvert overloads map a level to its number and back, and
 * share no state with the tables.
 */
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
        /// defaultType is returned through the out parameter, so a caller can select it without
        /// searching the collection. An unhandled frequency gives an empty collection and Unknow.
        /// </summary>
        public ObservableCollection<LvrModel> GetLvrModelList(HighClockFrequencyType type, out LvrTypes defaultType)
        {
            defaultType = this.GetDefaultLvrType(type);
            LvrTypes warningType = this.GetWarningLvrType(type);
            List<LvrTypes> supportList = this.GetSupportLvrList(type);

            return this.GetLvrModels(defaultType, warningType, supportList);
        }

        /// <summary>
        /// Gives the level marked IsWarning, which for each handled frequency is the lowest entry
        /// of its GetSupportLvrList list. For example, MHz12 gives Lvr16, from a list running Lvr20
        /// down to Lvr16.
        /// </summary>
        private LvrTypes GetWarningLvrType(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.MHz12:
                    return LvrTypes.Lvr16;
                case HighClockFrequencyType.MHz16:
                    return LvrTypes.Lvr18;
                case HighClockFrequencyType.MHz24:
                    return LvrTypes.Lvr22;
                case HighClockFrequencyType.MHz32:
                    return LvrTypes.Lvr25;
                default:
                    return LvrTypes.Unknow;
            }
        }

        /// <summary>
        /// Gives the level marked IsDefault, the middle of the five supported entries. For example,
        /// MHz24 gives Lvr24, between Lvr26 and Lvr22. If the tables change, this value must stay
        /// in the supported list or no model is marked default.
        /// </summary>
        private LvrTypes GetDefaultLvrType(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.MHz12:
                    return LvrTypes.Lvr18;
                case HighClockFrequencyType.MHz16:
                    return LvrTypes.Lvr20;
                case HighClockFrequencyType.MHz24:
                    return LvrTypes.Lvr24;
                case HighClockFrequencyType.MHz32:
                    return LvrTypes.Lvr27;
                default:
                    return LvrTypes.Unknow;
            }
        }

        /// <summary>
        /// Flags are set by equality with each listed level, so with no duplicate levels each flag
        /// lands on at most one model. The collection keeps the list's highest-to-lowest order.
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
        /// Each handled frequency offers five consecutive levels from highest to lowest. A new list
        /// is built on every call, so changing it affects no later call. Any other frequency gets
        /// an empty list.
        /// </summary>
        public List<LvrTypes> GetSupportLvrList(HighClockFrequencyType type)
        {
            switch (type)
            {
                case HighClockFrequencyType.MHz12:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.Lvr20,
                        LvrTypes.Lvr19,
                        LvrTypes.Lvr18,
                        LvrTypes.Lvr17,
                        LvrTypes.Lvr16
                    };
                case HighClockFrequencyType.MHz16:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.Lvr22,
                        LvrTypes.Lvr21,
                        LvrTypes.Lvr20,
                        LvrTypes.Lvr19,
                        LvrTypes.Lvr18
                    };
                case HighClockFrequencyType.MHz24:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.Lvr26,
                        LvrTypes.Lvr25,
                        LvrTypes.Lvr24,
                        LvrTypes.Lvr23,
                        LvrTypes.Lvr22
                    };
                case HighClockFrequencyType.MHz32:
                    return new List<LvrTypes>()
                    {
                        LvrTypes.Lvr29,
                        LvrTypes.Lvr28,
                        LvrTypes.Lvr27,
                        LvrTypes.Lvr26,
                        LvrTypes.Lvr25
                    };
                default:
                    return new List<LvrTypes>();
            }
        }
        /// <summary>
        /// Matches only doubles exactly equal to the literals 1.6 through 3.0 in steps of 0.1. So
        /// 2.4 maps to Lvr24, while 2.45 gives Unknow.
        /// </summary>
        public static LvrTypes LvrTypeConvert(double value)
        {
            if (value == 1.6)
            {
                return LvrTypes.Lvr16;
            }
            else if (value == 1.7)
            {
                return LvrTypes.Lvr17;
            }
            else if (value == 1.8)
            {
                return LvrTypes.Lvr18;
            }
            else if (value == 1.9)
            {
                return LvrTypes.Lvr19;
            }
            else if (value == 2.0)
            {
                return LvrTypes.Lvr20;
            }
            else if (value == 2.1)
            {
                return LvrTypes.Lvr21;
            }
            else if (value == 2.2)
            {
                return LvrTypes.Lvr22;
            }
            else if (value == 2.3)
            {
                return LvrTypes.Lvr23;
            }
            else if (value == 2.4)
            {
                return LvrTypes.Lvr24;
            }
            else if (value == 2.5)
            {
                return LvrTypes.Lvr25;
            }
            else if (value == 2.6)
            {
                return LvrTypes.Lvr26;
            }
            else if (value == 2.7)
            {
                return LvrTypes.Lvr27;
            }
            else if (value == 2.8)
            {
                return LvrTypes.Lvr28;
            }
            else if (value == 2.9)
            {
                return LvrTypes.Lvr29;
            }
            else if (value == 3)
            {
                // Lvr30 is reachable here even though no frequency table lists it as supported.
                return LvrTypes.Lvr30;
            }
            else
            {
                return LvrTypes.Unknow;
            }
        }

        /// <summary>
        /// Inverse of the double overload. Unknow and any other unlisted value return NaN, and
        /// since NaN equals nothing, feeding it back through the double overload yields Unknow.
        /// </summary>
        public static double LvrTypeConvert(LvrTypes type)
        {
            switch(type)
            {
                case LvrTypes.Lvr16: return 1.6;
                case LvrTypes.Lvr17: return 1.7;
                case LvrTypes.Lvr18: return 1.8;
                case LvrTypes.Lvr19: return 1.9;
                case LvrTypes.Lvr20: return 2.0;
                case LvrTypes.Lvr21: return 2.1;
                case LvrTypes.Lvr22: return 2.2;
                case LvrTypes.Lvr23: return 2.3;
                case LvrTypes.Lvr24: return 2.4;
                case LvrTypes.Lvr25: return 2.5;
                case LvrTypes.Lvr26: return 2.6;
                case LvrTypes.Lvr27: return 2.7;
                case LvrTypes.Lvr28: return 2.8;
                case LvrTypes.Lvr29: return 2.9;
                case LvrTypes.Lvr30: return 3.0;
                default: return double.NaN;
            }
        }
    }
}
