using System.Windows;
using Quaneno.QCode.Wpf.ViewModel;

namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// The Q-Code editor application. The view model locator is the resource "Locator" the views
    /// bind to.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            Resources["Locator"] = new ViewModelLocator();
        }
    }
}
