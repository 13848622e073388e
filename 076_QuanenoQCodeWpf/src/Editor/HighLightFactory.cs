/*
 * Keeps one syntax highlighting definition in static state and applies it to the shared editor
 * content. ChangeHighLight loads a new definition from an .xshd resource only when the body's
 * template names a different highlight than the one cached; otherwise it reuses the cached
 * definition. Load must finish before the assignment, because it is what replaces the cached
 * definition.
 */
using System;
using System.Xml;
using GalaSoft.MvvmLight;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Quaneno.QCode.Core;
using System.Windows;

namespace Quaneno.QCode.Wpf.Editor
{
    class HighLightFactory
    {
        /// <summary>
        /// Name of the highlight last requested; a mismatch with the template's name is what
        /// triggers a reload.
        /// </summary>
        private static string Highlight{get; set; }
        private static IHighlightingDefinition SyntaxHighlighting {get;set;}
        public static void ChangeHighLight(ChipBody body)
        {        
            // A null body leaves the editor's highlighting as it is.
            if (body != null)
            {
                if (Highlight != body.Template.Highlight)
                {
                    Highlight = body.Template.Highlight;
                    // The Highlight value of the template is used as the file name of an .xshd
                    // resource of the library. A missing resource throws out of this method.
                    Load(("pack://application:,,,/Quaneno;component/076_QuanenoQCodeWpf/src/Editor/Highlighting/" + Highlight) + ".xshd");
                    LayoutManager.Content.SyntaxHighlighting = SyntaxHighlighting;
                }
                else
                {
                    // Same name as before: nothing is reloaded, and the cached definition is put
                    // back only when the editor currently has no highlighting at all.
                    if (LayoutManager.Content.SyntaxHighlighting == null)
                        LayoutManager.Content.SyntaxHighlighting = SyntaxHighlighting;
                }
            }
        }


        private static void Load(string path)
        {
            using (XmlTextReader reader = new XmlTextReader(Application.GetResourceStream(new Uri(path)).Stream))
            {
                // Passing HighlightingManager.Instance lets the loaded definition resolve
                // references to other registered definitions.
                SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }
        }
    }
}
