using System.Collections.Generic;
using Quaneno.Assembly.Files;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    /// <summary>
    /// A configuration block file (.cb) taken into the link: its data becomes the config block
    /// section, and its extra RIFF chunks go into the bin file. A block made for another chip of
    /// the same family is accepted with CompatibleBody set; one for another family is an error.
    /// </summary>
    internal class ConfigBlockFile : AbstractConfigFile
    {
        private readonly byte[] _data = new byte[0];
        private readonly string _name;

        public ConfigBlockFile(string path, MaskRomId icbody, ILinkerErrorCollect ec)
            : base(icbody)
        {
            _name = System.IO.Path.GetFileName(path);
            RiffConfigBlock block;
            bool read;
            try
            {
                read = RiffConfigBlockFileReader.TryParseFile(path, out block);
            }
            catch (System.IO.IOException)
            {
                read = false;
                block = null;
            }
            if (!read || block == null)
            {
                ec.AddError(MessageCode.E13016);
                return;
            }

            _data = block.Data ?? new byte[0];
            ChunkList = block.ChunkList ?? new List<IExternalRiffSerializable>();

            var target = MaskRomManager.GetBody(icbody);
            var owner = string.IsNullOrEmpty(block.Icbody) ? null : MaskRomManager.GetBody(block.Icbody);
            if (owner == null || target == null || owner.Id == target.Id)
            {
                return;
            }
            if (owner.Family == target.Family)
            {
                CompatibleBody = true;
            }
            else
            {
                ec.AddError(MessageCode.E00172);
            }
        }

        /// <summary>
        /// The extra chunks of the file, for the bin file.
        /// </summary>
        public List<IExternalRiffSerializable> ChunkList { get; } = new List<IExternalRiffSerializable>();

        /// <summary>
        /// True when the block was made for another chip of the same family.
        /// </summary>
        public bool CompatibleBody { get; }

        /// <summary>
        /// The configuration data, as appended to the ROM of NY8 chips.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }

        public override string Name
        {
            get { return _name; }
        }

        protected override byte[] GetConfigData()
        {
            return _data;
        }

        protected override string GetSectionName()
        {
            return AutoSectionName.ConfigBlock.GetDescription();
        }
    }
}
