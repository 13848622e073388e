/*
 * Loads voice files for inclusion and returns their raw data. For TELTENIX voice files it also
 * keeps the low and high scale IDs the same across every file included until Reset. The first such
 * file fixes both IDs and emits its two scale tables into the audio scale sections, and any later
 * file with different IDs raises E11247.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions;

/// <summary>
/// Load TELTENIX file for assembling.
/// </summary>
internal class TelteNixFileIncluder : IFileIncluder
{
    private readonly IAssemblingContext _context;
    private readonly IFileFactory _factory;
    /// <summary>
    /// -1 means that no scale has been recorded yet.
    /// </summary>
    private int _scaleH = -1;
    private int _scaleL = -1;

    public TelteNixFileIncluder(IAssemblingContext context, IFileFactory factory)
    {
        this._context = context;
        this._factory = factory;
    }

    public byte[] LoadFile(string filename)
    {
        IVoiceFile vf = this._factory.LoadVoiceFile(filename);
        INY8LVoiceFile teltenixVf = vf as INY8LVoiceFile;
        if (teltenixVf != null)
        {
            this.UseScale(teltenixVf);
        }
        return vf.Data;
    }

    public void Reset()
    {
        this._scaleL = -1;
        this._scaleH = -1;
    }

    /// <summary>
    /// Both IDs are checked before either is recorded, so a mismatch throws without changing state.
    /// </summary>
    private void UseScale(INY8LVoiceFile scaleFile)
    {
        if (this._scaleL != -1 && scaleFile.ScaleL.ID != this._scaleL)
        {
            throw new AssemblingException(MessageCode.E11247);
        }
        if (this._scaleH != -1 && scaleFile.ScaleH.ID != this._scaleH)
        {
            throw new AssemblingException(MessageCode.E11247);
        }
        if (this._scaleL == -1)
        {
            this._scaleL = scaleFile.ScaleL.ID;
            this._context.BinfileGenerator.AddScale(SectionName.AUDIO_SCALE_L_DATA, this._scaleL, scaleFile.ScaleL.Table);
        }
        if (this._scaleH == -1)
        {
            this._scaleH = scaleFile.ScaleH.ID;
            this._context.BinfileGenerator.AddScale(SectionName.AUDIO_SCALE_H_DATA, this._scaleH, scaleFile.ScaleH.Table);
        }
    }
}
