/*
 * Supplies project data through a callback that receives an IProject and an Exception.
 */
using Quaneno.QCode.Core.Project;
using System;

namespace Quaneno.QCode.Wpf.Model
{
    public interface IDataService
    {
        void GetData(Action<IProject, Exception> callback);
    }
}
