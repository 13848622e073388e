/*
 * Hands back one fixed DataItem through the callback at once, with a null error, so callers can
 * use the same callback shape as an asynchronous source.
 */
using System;

namespace Q_Writer.Model
{
    public class DataItem
    {
        public string Title { get; private set; }

        public DataItem(string title)
        {
            this.Title = title;
        }
    }

    public class DataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            var item = new DataItem("Welcome to MVVM Light");
            callback(item, null);
        }
    }
}
