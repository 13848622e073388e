using System.Collections.Generic;

using System.Threading;
using Quaneno.Core;
using Quaneno.Action;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 抽象SPI编码器
    /// </summary>
    public interface ISpiEncoder
    {
        /// <summary>
        /// 最后的错误信息
        /// </summary>
        string LastErrorMessage { get; }

        /// <summary>
        /// 最后的警告信息
        /// </summary>
        IEnumerable<string> LastWarningMessages { get; }

        /// <summary>
        /// 添加LED发光字符
        /// </summary>
        /// <param name="projectFilePath">指定的项目路径</param>
        /// <param name="ledFilePath">.led文件路径</param>
        /// <param name="alignment">对齐方式</param>
        bool AddLEDStringSection(string projectFilePath, string ledFilePath, int alignment);

        /// <summary>
        /// 添加QCODE录音区
        /// </summary>
        /// <param name="inputProjectFilePath">项目文件路径</param>
        /// <param name="romSizeInByte">ROM大小(字节为单位)</param>
        /// <param name="alignmentInByte">对齐(字节为单位)</param>
        bool AddRecordSection(string inputProjectFilePath, int romSizeInByte, int alignmentInByte);
        
        /// <summary>
        /// 向指定的项目文件添加QCode块
        /// </summary>
        /// <param name="projectFilePath">项目路径</param>
        /// <param name="sectionName">section名</param>
        /// <param name="dataType">数据类型: 参见 Quaneno.Tools.TextDataType或Quaneno.Tools.RawDataType</param>
        /// <param name="filePaths">加载的文件名表</param>
        /// <param name="align">对齐方式</param>
        /// <returns>成功则返回true</returns>
        bool AddQCodeSection(string projectFilePath, string sectionName, byte dataType, List<string> filePaths, int align);

        /// <summary>
        /// 添加语音标签区
        /// </summary>
        bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment);

        /// <summary>
        /// 构建镜像
        /// </summary>
        /// <param name="inputProjectFilePath">输入项目文件路径</param>
        /// <param name="outputBinFilePath">输出bin文件</param>
        /// <returns>如果成功,返回true</returns>
        bool Build(string inputProjectFilePath, string outputBinFilePath,IProgressHandler progress,CancellationToken cancel);

        /// <summary>
        /// 修改Action选项
        /// </summary>
        bool ChangeActionOption(string inputProjectFilePath, int timebase, int framerate);

        /// <summary>
        /// 修改LED Option
        /// </summary>
        bool ChangeLedStrOption(string inputProjectFilePath, byte[] data);

        /// <summary>
        /// 修改MIDI选项
        /// </summary>
        bool ChangeMIDIOption(string inputProjectFilePath, byte clock, byte spiAccessMode, bool embeddedFlash,byte[] xmldata);

        /// <summary>
        /// 清除项目中的录音区段
        /// </summary>
        bool ClearRecordSection(string inputProjectFilePath);

        /// <summary>
        /// 复制项目文件
        /// </summary>
        /// <param name="inputProjectFilePath">输入项目（文件）路径</param>
        /// <param name="outputProjectFilePath">输出项目（文件）路径</param>
        bool CloneProjectFile(string inputProjectFilePath, string outputProjectFilePath,CancellationToken cancel);

        /// <summary>
        /// 检查指定的bin文件的潜在问题?
        /// </summary>
        List<string> ExamineBinFileWarning(string binFilePath);

        /// <summary>
        /// 生成符合指定规格的空工程文件
        /// </summary>
        bool GenerateEmptyProjectFile(string outputProjectFilePath,ChipFamily family);

        /// <summary>
        /// API版本
        /// </summary>
        int GetApiLevel();

        /// <summary>
        /// 获取指定的项目文件的信息
        /// </summary>
        SpiEncoderProjectInfo GetProjectInformation(string inputProjectFilePath,CancellationToken cancel);
       
        /// <summary>
        /// 获取支持的功能
        /// </summary>
        HashSet<ToolFunction> GetSupportFunction();

        /// <summary>
        /// 检查是否需要重新构建
        /// </summary>
        bool NeedReBuild(string inputProjectFilePath, CancellationToken cancel);
    }    
}
