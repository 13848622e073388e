/*
 * Turns project files into CSV file rows for the LED strip file dialog. Load creates one row per
 * file with GRB color order and Keep mode as defaults, and marks every non-CSV file as missing.
 * For encodable files and missing files, Load then overrides those defaults from the file's encode
 * options. The two conversion helpers map Core enum values to the dialog's enums of the same
 * names, and fall back to GRB or Keep for anything they do not recognise.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Gui.Wpf.Dialog.LEDStrip;

using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

using Window = System.Windows.Window;
using LEDType = Quaneno.Gui.Wpf.Dialog.LEDStrip.LEDType;
using LEDStripMode = Quaneno.Gui.Wpf.Dialog.LEDStrip.LEDStripMode;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
   public class LEDStripFileViewModel : ViewModelBase
   {
      #region field

      ICommand _OKCommand;

      #endregion

      public FileViewModel File { get; } = new FileViewModel();
      public ObservableCollection<CSVFileModel> Files { get { return File.Items; } }

      /// <summary>
      /// Appends rows to File without clearing it, so rows from an earlier call stay in place.
      /// </summary>
      public void Load(IList<IQCodeFile> list)
      {
         foreach (var item in list)
         {
            var model = new CSVFileModel
            {
               Label = item.Label,
               FilePath = item.FileName,
               ColorOrder = LEDType.GRB,     // default 값을 GRB 로 설정
               Mode = LEDStripMode.Keep,     // default 값을 LED Keep 으로 설정
               IsMissingFile = item.FileType != FileType.CSV
            };

            // Only these two item types supply encode options here; any other item keeps the GRB
            // and Keep defaults.
            if (item is EncodableFile encodable)
            {
               SetEncodeOptions(model, encodable.EncodeOptions);
            }

            if (item is MissingFile missing)
            {
               SetEncodeOptions(model, missing.EncodeOptions);
            }

            File.Add(model);
         }
      }

      void SetEncodeOptions(CSVFileModel model, Dictionary<string, object> options)
      {
         // When options is null, options?.ContainsKey yields null, which is not equal to true, so
         // a null dictionary leaves the defaults unchanged.
         if (options?.ContainsKey(Tokens_LEDStrip.ColorOrder) == true)
         {
            model.ColorOrder = ConvertToLEDType(options[Tokens_LEDStrip.ColorOrder]);
         }

         if (options?.ContainsKey(Tokens_LEDStrip.Format) == true)
         {
            model.Mode = ConvertToLEDStripMode(options[Tokens_LEDStrip.Format]);
         }
      }

      /// <summary>
      /// Maps the values by enum member name rather than by numeric value. An object that is not a
      /// Core.LEDType, for example a string, becomes GRB.
      /// </summary>
      LEDType ConvertToLEDType(object obj)
      {
         if (obj is Core.LEDType type)
         {
            switch (type)
            {
               case Core.LEDType.RGB: return LEDType.RGB;
               case Core.LEDType.GRB: return LEDType.GRB;
               case Core.LEDType.BRG: return LEDType.BRG;
               case Core.LEDType.RBG: return LEDType.RBG;
               case Core.LEDType.GBR: return LEDType.GBR;
               case Core.LEDType.BGR: return LEDType.BGR;
               default: return LEDType.GRB;
            }
         }

         return LEDType.GRB;
      }
      /// <summary>
      /// Follows the same pattern as ConvertToLEDType: unknown modes and objects of any other type
      /// become Keep.
      /// </summary>
      LEDStripMode ConvertToLEDStripMode(object obj)
      {
         if (obj is Core.LEDStripMode mode)
         {
            switch(mode)
            {
               case Core.LEDStripMode.Keep: return LEDStripMode.Keep;
               case Core.LEDStripMode.LDR: return LEDStripMode.LDR;
               case Core.LEDStripMode.Decrease: return LEDStripMode.Decrease;
               default: return LEDStripMode.Keep;
            }
         }

         return LEDStripMode.Keep;
      }


      #region property

      public ICommand OKCommand
      {
         // The command is created once, on first read, and has no CanExecute, so it is always
         // enabled. Setting DialogResult to true closes a window that was opened with ShowDialog.
         get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => { w.DialogResult = true; })); }
      }
      #endregion

   }
}
