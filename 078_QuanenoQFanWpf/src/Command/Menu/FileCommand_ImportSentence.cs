/*
 * Reads a sentence CSV that the user chooses and rebuilds it as sentences of actions on the
 * current item, then hands all of them to the action service in one ImportSentence call. A failed
 * read shows message 26, any exception shows its message in an error dialog, and a wait cursor
 * stays up for the whole read.
 */
using System.Collections.Generic;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Microsoft.Win32;
using System;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.Core;
using System.Windows;
using System.Windows.Input;
using System.IO;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    internal class FileCommand_ImportSentence : CommandBase
    {
        public FileCommand_ImportSentence( DataService service )
            : base( service )
        {

        }

        public override bool CanExecute(object parameter)
        {
            return Service?.IsNullData == false;
        }
        public override void Run( DataItem item, Exception e )
        {
            var csv = new OpenFileDialog
            {
                Filter = "CSV File | *.csv",
                Multiselect = false,
                InitialDirectory = ApplicationSetting.ImportDirectory,
            };

            if( csv.ShowDialog() == true )
            {
                // The folder is saved before the read, so it is kept even when the import fails.
                ApplicationSetting.ImportDirectory = Path.GetDirectoryName( csv.FileName );
                // The finally block clears this cursor on every path, including exceptions.
                Mouse.OverrideCursor = Cursors.Wait;

                try
                {
                    SetneceResult result;

                    // The item's current LED count goes to the reader, and a false return skips
                    // all conversion.
                    if( new CSV_Sentence_Reader().Read( csv.FileName, item.PicService.LedCount, out result ) )
                    {
                        var sentences = new List<Quaneno.QFan.Wpf.Service.Sentence>();

                        foreach( var s in result.Sentences )
                        {
                            var ss = new Quaneno.QFan.Wpf.Service.Sentence( item )
                            {
                                Loop = s.Loop,
                            };

                            foreach( var a in s )
                            {
                                // Actions with an index that ValidIndex rejects are dropped
                                // without a message, which also keeps the Items lookup below from
                                // using that index.
                                if( item.PicService.ValidIndex( a.Pic ) )
                                {
                                    var aa = new ActionItem( item )
                                    {
                                        ActionType = a.ActionType,
                                        Invert = a.Invert,
                                        Duration = a.Duration,
                                        StepDuration = a.Duration,
                                        VixenDuration = a.VixenDuration,
                                        Frequency = a.Frequency,
                                        Direction = a.Direction,
                                        FlowingEffect = a.FlowingEffect,
                                        RotationEffect = a.RotationEffect,
                                        Step = a.Step,
                                    };

                                    // Light points are appended to the new action's ControlMap
                                    // list; the list itself is not replaced.
                                    aa.ControlMap.LightPoint.AddRange( a.ControlMap.LightPoint );
                                    // The graphic comes from the item's own pictures at that
                                    // index, not from the file.
                                    aa.Graphic = item.PicService.Items[a.Pic];
                                    ss.Add( aa );
                                }
                            }

                            // A sentence whose actions were all dropped is not imported, so three
                            // read sentences with one fully invalid give two.
                            if( ss.Count > 0 )
                            {
                                sentences.Add( ss );
                            }
                        }

                        item.ActionService.ImportSentence( sentences );
                    }
                    else
                    {
                        MessageService.Show( 26 );
                    }
                }
                catch( System.Exception ex )
                {
                    MessageService.ShowDialog( ex.Message, MessageBoxButton.OK, MessageBoxImage.Error );
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }
    }
}
