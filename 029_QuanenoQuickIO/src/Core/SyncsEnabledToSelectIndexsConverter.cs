/*
 * Turns 32 enable flags into the ascending list of enabled indexes. While the set of indexes is
 * unchanged, it returns the previous list instance. While the shared StopBinding option is true,
 * it returns the empty default collection instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    internal class SyncsEnabledToSelectIndexsConverter : IMultiValueConverters<ObservableCollection<Int32>>
    {
        protected ObservableCollection<Int32> TempCollection { get; private set; }
        protected BaseOption<Boolean> StopBinding { get; }

        public SyncsEnabledToSelectIndexsConverter(BaseOption<Boolean> stopBinding) : base(33, new ObservableCollection<Int32>())
        {
            StopBinding = stopBinding;
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(ObservableCollection<Boolean>))
                {
                    return DefaultValue;
                }
                if (StopBinding.Value)
                {
                    return DefaultValue;
                }
                var booleans = (ObservableCollection<Boolean>)values[0];
                var selectedIndexes = new ObservableCollection<Int32>();
                // Only the first 32 flags are read; fewer than 32 throws inside the try and yields
                // the default.
                for (Int32 i = 0; i < 32; i++)
                {
                    if (booleans[i])
                    {
                        selectedIndexes.Add(i);
                    }
                }
                // Both lists are ascending and duplicate-free, so equal counts with every cached
                // index present mean equal contents. Example: flags at 0 and 3 give {0, 3}, and a
                // later call with the same flags gets the same object back.
                if (TempCollection is null || TempCollection.Count != selectedIndexes.Count || TempCollection.Any(temp => selectedIndexes.IndexOf(temp) == -1))
                {
                    TempCollection = selectedIndexes;
                    return selectedIndexes;
                }
                return TempCollection;
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
