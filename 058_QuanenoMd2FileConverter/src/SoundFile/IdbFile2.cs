using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.SoundFile
{
    //eBag子集
    internal class eBag_Subset_IdbFile2
    {
        public int Env_StartIndex { get; set; }
        public int Env_EndIndex { get; set; }
    }

    //包络文件使用类型
    internal class EnvpPoint_IdbFile2
    {
        public int Position { get; set; }
        public int Level { get; set; }
    }

    //包络信息索引子集 
    internal class Gnlh_Subset_IdbFile2
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int pBagIndex { get; set; }
    }

    //chunk1
    internal class Chunk_1_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public string Chunk_Data;
    }

    //chunk2
    internal class Chunk_2_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public byte[] Chunk_Data;
    }

    //chunk3
    internal class Chunk_3_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<EnvpPoint_IdbFile2> Chunk_Data;
    }

    //chunk4
    internal class Chunk_4_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<Gnlh_Subset_IdbFile2> Chunk_Data;
    }

    //chunk5
    internal class Chunk_5_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<SampleHeader_Subset_IdbFile2> Chunk_Data;
    }

    //chunk6
    internal class Chunk_6_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<pBag_Subset_IdbFile2> Chunk_Data;
    }

    //chunk7
    internal class Chunk_7_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<eBag_Subset_IdbFile2> Chunk_Data;
    }

    //chunk8
    internal class Chunk_8_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<Synt_Subset_IdbFile2> Chunk_Data;
    }
}
