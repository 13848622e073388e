/*
 * Builds a status text for the viewed sample in the most recently selected sync. The inputs are
 * the viewed sample index, the selected sync indexes, the loaded TelrevanFile and a title prefix.
 * Any missing piece or any failure gives an empty string.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    internal class QIOSignalToStringConverter : IMultiValueConverters<string>
    {
        protected int ViewSample { get; private set; }

        protected ObservableCollection<int> SelectSyncIndexs { get; private set; }

        protected TelrevanFile TelrevanFile { get; private set; }

        protected string Title { get; private set; }

        public QIOSignalToStringConverter() : base(5, string.Empty)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The null-conditional GetType lets a null file fail the type test instead of
                // throwing.
                if (!VerifyValues(values) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(ObservableCollection<int>) || (values[2]?.GetType() != typeof(TelrevanFile) || values[3].GetType() != typeof(string)))
                {
                    return DefaultValue;
                }

                ViewSample = (int)values[0];
                SelectSyncIndexs = (ObservableCollection<int>)values[1];
                TelrevanFile = (TelrevanFile)values[2];
                Title = (string)values[3];
                // Only the last entry of SelectSyncIndexs is used. An empty list, an index with no
                // matching sync, or an empty title all give an empty string.
                if (SelectSyncIndexs.Count == 0  || !TelrevanFile.Syncs.ContainsKey(SelectSyncIndexs[SelectSyncIndexs.Count - 1]) || string.IsNullOrEmpty(Title))
                {
                    return DefaultValue;
                }

                // The text is the title, then the display name of the level type at ViewSample, a
                // comma, and the value AlgorithmUtil.GetData reports from that sync's turning
                // points. Any exception in these lookups returns the default.
                return $"{Title}{GuiFactory.GetText<LevelType>(TelrevanFile.Syncs[SelectSyncIndexs[SelectSyncIndexs.Count - 1]].SignalActionData[ViewSample].Type)}, {AlgorithmUtil.GetData(TelrevanFile.Syncs[SelectSyncIndexs[SelectSyncIndexs.Count - 1]].DataTurningPoints, ViewSample, true)}";
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
