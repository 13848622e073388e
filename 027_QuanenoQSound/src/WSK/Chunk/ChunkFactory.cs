/*
 * Maps ChunkType values to four-character chunk IDs by array index, so the array order must follow
 * the enum's numeric values.
 */
using System;

namespace Quaneno.QSound.WSK.Chunk;
internal class ChunkFactory {
    private static readonly string[] context = new string[]{
        "cue ","data","fmt ","list","mute","RIFF","WAVE","sect","segt"
    };

    public static string GetString(ChunkType Type) {
        
        if ((int)Type < context.Length && (int)Type >= 0) {
             
            return context[(int)Type];
        }
        
        return string.Empty;
    }

    public static ChunkType GetChunkType(string ChunkName) {
        for (int iLoop = 0; iLoop < context.Length; iLoop++) {
            // Matching ignores case, so "DATA" and "data" give the same type; no match gives
            // ChunkType.None.
            if (context[iLoop].ToLower() == ChunkName.ToLower()) { return (ChunkType)iLoop; }
        }
        return ChunkType.None;
    }
}
