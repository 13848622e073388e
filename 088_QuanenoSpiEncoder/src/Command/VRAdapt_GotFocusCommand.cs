/*
 * Handles a combo box in the Cyberon voice-recognition table gaining focus. CanExecute requires
 * routed event args, takes the combo box from the second element of Objects, and finds and caches
 * the CyberonVoiceRecognitionDataGrid under the window. When the view model's pass counter is
 * zero, Execute wraps every section item as an UndoCyberonVoiceRecognitionSection into Record and
 * raises the counter; otherwise it lowers the counter. In both cases the combo box becomes the
 * view model's Element.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Action;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
   internal class VRAdapt_GotFocusCommand : Abstract_EventArg_WindowCommand
   {
      public VRAdapt_GotFocusCommand(ViewModel viewModel)
         : base(viewModel)
      {
      }

      protected internal RoutedEventArgs RoutedEventArgs { get; private set; }
      protected internal CyberonVoiceRecognitionDataGrid DataGrid { get; private set; }
      protected internal ComboBox ComboBox { get; private set; }

      protected override void Execute()
      {
         if (ViewModel?.CyberonVoiceRecognitionViewModel == null) return;
         // If only this method changes the counter, it goes 0, 1, 0, so a snapshot is taken on
         // every other call.
         if (ViewModel.CyberonVoiceRecognitionViewModel.PassGotFocusCount == 0)
         {
            ViewModel.CyberonVoiceRecognitionViewModel.Record = ViewModel.Project.CyberonVoiceRecognitionSection.Items
               .Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            ViewModel.CyberonVoiceRecognitionViewModel.PassGotFocusCount++;
         }
         else
         {
            ViewModel.CyberonVoiceRecognitionViewModel.PassGotFocusCount--;
         }

         ViewModel.CyberonVoiceRecognitionViewModel.Element = ComboBox;
      }

      protected override bool CanExecute()
      {
         try
         {
            if (Window == null) return false;
            RoutedEventArgs = EventArgs as RoutedEventArgs;
            if (RoutedEventArgs == null) return false;
            ComboBox = Objects[1] as ComboBox;
            if (ComboBox == null) return false;
            if (DataGrid == null) DataGrid = DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window);
            if (DataGrid == null) return false;
            return Window != null;
         }
         catch
         {
            return false;
         }
      }

      /// <summary>
      /// Does nothing for this command.
      /// </summary>
      protected override void CancelUiEdit()
      {
      }
   }
}
