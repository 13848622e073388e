/*
 * Design-time IDataService that calls the callback once, right away, with a fixed DataItem and a
 * null exception.
 */
using Q_Writer.Model;
using System;

namespace Q_Writer.Design
{
    public class DesignDataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            // Use this to create design time data

            var item = new DataItem("Welcome to MVVM Light [design]");
            callback(item, null);
        }
    }
}
