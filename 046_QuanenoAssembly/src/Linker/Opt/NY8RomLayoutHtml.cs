/*
 * Writes an HTML page showing the final ROM layout. Code blocks from CodeBlockAnalyzer are sorted
 * by start address and drawn as rectangles on an SVG bar scaled to the ROM size. Below the bar, a
 * table lists each block's name, word range and size. Each rectangle links to its table row
 * through an addr0x… id, and the embedded CSS highlights the targeted row and shows a hover
 * description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;

namespace Quaneno.Assembly.Linker.Opt {
    internal class NY8RomLayoutHtml {
        /// <summary>
        /// Any failure while opening or writing the file is only traced as an error, so a missing
        /// layout page never stops the link.
        /// </summary>
        public static void WriteHtml(string filename, LinkedList<IntermediateCode> iCodeList, int maxRomSizeInWord) {
            try {
                using (var fs = new StreamWriter(filename)) {
                    WriteHtml(fs, iCodeList, maxRomSizeInWord);
                }
            } catch (Exception ex) {
                Trace.TraceError("write final ROM layout graph with error: " + ex.Message);
            }
        }

        public static void WriteHtml(TextWriter w, LinkedList<IntermediateCode> iCodeList, int maxRomSizeInWord) {

            var blkList = CodeBlockAnalyzer.AnalyzeCodeBlock(iCodeList);
            // Sorting by start address lets WriteSvg clip overlaps against the previous block's
            // end only.
            blkList.Sort((a, b) => {
                return a.StartNode.Value.AddressInByte - b.StartNode.Value.AddressInByte;
            });

            w.WriteLine(header);

            WriteSvg(w, blkList, maxRomSizeInWord);
            WriteList(w, blkList);

            w.WriteLine(footer);
        }

        private static void WriteList(TextWriter w, List<CodeBlock> blockList) {
            w.WriteLine("    <div id=\"functable\">");
            w.WriteLine("      <div class=\"row head\">");
            w.WriteLine("        <div class=\"col name\">Name</div>");
            w.WriteLine("        <div class=\"col\">Address</div>");
            w.WriteLine("        <div class=\"col\">Size</div>");
            w.WriteLine("      </div>");
            foreach (var blk in blockList) {
                var label = CodeBlockAnalyzer.GetLabel(blk);
                if(label == ""){
                    label = "&lt;no-name&gt;";
                }
                var addr = blk.StartNode.Value.AddressInByte / 2;
                w.WriteLine("      <div class=\"row\" id=\"addr0x{0:X}\">", addr);
                w.WriteLine("        <div class=\"col name\">{0}</div>", label);
                // The end of the range is inclusive. A block at 0x100 of 16 words shows
                // 0x100～0x10F.
                w.WriteLine("        <div class=\"col\">0x{0:X}～0x{1:X}</div>", addr, addr + blk.SizeInWord - 1);
                w.WriteLine("        <div class=\"col\">{0} word</div>", blk.SizeInWord);
                w.WriteLine("      </div>");
            }
            w.WriteLine("    </div>");
        }

        private static void WriteSvg(TextWriter w, List<CodeBlock> blockList, int maxRomSizeInWord) {
			
			var height = 130;
			var width = 1002;
            w.WriteLine("    <svg height=\"{0}\" width=\"{1}\">", height, width);
            w.WriteLine("      <rect class=\"base\" x=\"1\" y=\"1\" width=\"{0}\" height=\"{1}\" />", 1000, 100);

            var prevBeforeX = 0;
            var counter = 1;
            foreach (var blk in blockList) {

                // Word addresses are scaled to the 1000-pixel bar and rounded up. With 2048 ROM
                // words, a block at word 1024 starts at x=500, and 10 words give ceil(4.88) = 5
                // pixels.
                var blockBeforeX = (int)Math.Ceiling(blk.StartNode.Value.AddressInByte / 2.0 * 1000 / maxRomSizeInWord);
                var blockWidth = (int)Math.Ceiling(blk.SizeInWord * 1000.0/ maxRomSizeInWord);

                // A block that starts inside the previous drawn block is moved to that block's end
                // and narrowed by the overlap.
                if (blockBeforeX < prevBeforeX) {
                    // overlap.
                    blockWidth -= prevBeforeX - blockBeforeX;
                    blockBeforeX = prevBeforeX;
                }

                // A block whose end equals the previous end is not drawn, such as one clipped to
                // zero width.
                if (blockBeforeX + blockWidth != prevBeforeX) {
                    prevBeforeX = blockBeforeX + blockWidth;
                    var label = CodeBlockAnalyzer.GetLabel(blk);
                    if (label == "") {
                        label = "&lt;no-name&gt;";
                    }
                    var blockClass = "used";
                    // Classes alternate between blocks that are actually drawn. The counter starts
                    // at 1, so the first block gets "even".
                    if ((counter & 0x01) == 1) {
                        blockClass += " even";
                    } else {
                        blockClass += " odd";
                    }
                    counter++;
                    // Blocks narrower than 6 pixels lose their stroke through the small class.
                    if (blockWidth < 6) {
                        blockClass += " small";
                    }
                    w.WriteLine("      <a href=\"#addr0x{0:X}\">", blk.StartNode.Value.AddressInByte / 2);
                    // The x value is shifted by 1 to line up with the base rectangle drawn at x=1.
                    w.WriteLine("        <rect class=\"{0}\" x=\"{1}\" y=\"1\" width=\"{2}\" height=\"{3}\" />", blockClass, blockBeforeX + 1, blockWidth, 100);
                    w.WriteLine("        <text class=\"desc\" x=\"30\" y=\"120\">{0}, addr=0x{1:X}, size={2} word.</text>", label, blk.StartNode.Value.AddressInByte / 2, blk.SizeInWord);
                    // Only blocks at least 24 pixels wide get a rotated in-box label.
                    if(blockWidth >= 24) { 
                        w.WriteLine("        <text class=\"box\" x=\"{0}\" y=\"{1}\" transform=\"rotate(90,{2},{3})\">{4}</text>"
                                    , blockBeforeX + 10, 10, blockBeforeX + 10, 10, BrefLabel(label));
                    }
                    w.WriteLine("      </a>");
                    
                }
            }
            w.WriteLine("    </svg>");
        }

        /// <summary>
        /// Keeps the text after the first colon and drops one leading underscore. Text of 10 or
        /// more characters is cut to 8 plus "...", so "mod:_interrupt_handler" becomes
        /// "interrup...".
        /// </summary>
        private static string BrefLabel(string text) {
            var colonPos = text.IndexOf(":");
            if (colonPos != -1) {
                text = text.Substring(colonPos + 1);
            }
            if (text.Length > 0 && text[0] == '_') {
                text = text.Substring(1);
            }
            if (text.Length >= 10) {
                // bref.
                return text.Substring(0, 8) + "...";
            } else {
                return text;
            }
        }


        private const string header = "<html>\r\n  <head>\r\n    <title>ROM map</title>\r\n    <style>\r\n@keyframes anime-show-text {\r\n    from { fill: white; }\r\n    to { fill: black; }\r\n}\r\n@keyframes anime-highlight {\r\n    0%   { background-color: white; }\r\n    20%  { background-color: #f0f0c0; }\r\n    40%  { background-color: white; }\r\n    60%  { background-color: #f0f0c0; }\r\n    80%  { background-color: white; }\r\n    100% { background-color: #f0f0c0; }\r\n}\r\nsvg rect.base {\r\n    fill:white;\r\n    stroke-width:1;\r\n    stroke:rgb(0,0,0)\r\n}\r\nsvg rect.used.even {\r\n    fill: #e0e0e0;\r\n    stroke-width:1;\r\n    stroke:rgb(0,0,0)\r\n}\r\nsvg rect.used.odd {\r\n    fill: #d0d0d0;\r\n    stroke-width:1;\r\n    stroke:rgb(0,0,0)\r\n}\r\nsvg rect.used.small {\r\n    stroke-width:0;\r\n}\r\nsvg a:hover > rect.used {\r\n    stroke:darkred;\r\n    stroke-width:1;\r\n    fill:#e0d0d0\r\n}\r\nsvg a:hover > text.desc {\r\n    display: block;\r\n    animation-name: anime-show-text;\r\n    animation-duration: 1s;\r\n}\r\nsvg text.desc {\r\n    display:none;\r\n}\r\ndiv#functable {\r\n    display:table;\r\n    font-family: Consolas;\r\n}\r\ndiv#functable > div.head.row {\r\n    display: table-header-group;\r\n    font-weight: bold;\r\n}\r\ndiv#functable > div.row {\r\n    display:table-row;\r\n}\r\ndiv#functable > div.row > div.col {\r\n    display:table-cell;\r\n    padding-left:0.5em;\r\n    padding-right:0.5em;\r\n}\r\ndiv#functable > div.row > div.name {\r\n    text-align: right;\r\n}\r\ndiv#functable > div:target {\r\n    background-color: #f0f0c0;\r\n    animation-name: anime-highlight;\r\n    animation-duration: 2s;\r\n}\r\n    </style>\r\n  </head>\r\n  <body>";
        private const string footer = "  </body>\r\n</html>";
    }

}
