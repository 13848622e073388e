using Quaneno.QWriter.Core;
using System;

namespace Q_Writer.Model
{
    /// <summary>
    /// To create a Design Time Data Service for the Views of the project,
    /// simply create a new class that implements the IDataService interface,
    /// and specify the new implementation using the "d:DataContext"  tag
    /// in the Views you are interested in. This way, the View will display
    /// data from the Design Time data service when viewed in the Visual Studio
    /// designer, and it will automatically display data from the DataService
    /// when viewed at runtime.
    /// See http://www.galasoft.ch/mvvm for more details.
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// The callback gets the loaded item, or the exception that prevented loading.
        /// </summary>
        void GetData(Action<DataItem, Exception> callback);
    }    
}
