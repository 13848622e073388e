/*
 * Holds a title and an observable list of file paths, both wrapped in options; the constructor
 * sets the title and seeds the list with one path.
 */
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Core
{
    public class BatchConvertMessage
    {
        public BaseOption<string> Title { get; } = new BaseOption<string>(null, true);
        public BaseOption<ObservableCollection<string>> FilePaths { get; } = new BaseOption<ObservableCollection<string>>(new ObservableCollection<string>(), true);
        //************************************************
        public BatchConvertMessage(string title, string filePath)
        {
            Title.Value = title;
            FilePaths.Value.Add(filePath);
        }
    }
}
