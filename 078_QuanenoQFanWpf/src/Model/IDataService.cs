/*
 * Contract that delivers data through a callback taking a DataItem and an Exception.
 */
using Quaneno.QFan.Wpf.Model;
using System;

namespace Quaneno.QFan.Wpf.Model
{
    public interface IDataService
    {
        void GetData( Action<DataItem, Exception> callback );
    }
}
