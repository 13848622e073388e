/*
 * Loads a project XML file, checks its structure, resolves the media file paths it lists, and
 * writes selected parts of it back to disk. ReaderXml is the entry point. It loads the document
 * into XmlDoc and runs the project, information, section and sentence checks in that order. The
 * section checks write resolved paths and error flags into the in-memory document. Each Clear and
 * Update method first calls ReaderXml, so an invalid project makes it return false. It then
 * reloads the file, edits it through the shared XPath helpers and saves it over the same path.
 * Subclasses supply the file-support checks and the voice option check.
 */
using System;
using System.Collections.Generic;
using System.Deployment.Internal;
using System.Linq;
using System.Xml;
using Quaneno.SpiEncoder.Core.Collection;
using System.IO;
using Quaneno.SpiEncoder.Core.Factory;
using System.Diagnostics.Contracts;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Subclasses must implement VerifyVoiceFileSupport and ModifyVoiceSectionOption and may
    /// override the other virtual checks. An instance holds one loaded document at a time, so every
    /// call on the same instance replaces and then works on the shared XmlDoc and FileFullPath.
    /// </summary>
    public abstract class Abstract_SpiEncoderProjectReader
    {

        #region --宣告--
        /// <summary>
        /// xml文件
        /// </summary> 
        protected XmlDocument XmlDoc { get; private set; }

        /// <summary>
        /// 文件路徑
        /// </summary>
        protected string FileFullPath { get; private set; }
        #endregion

        #region --公用函數--
        /// <summary>
        /// 讀取Xml資料
        /// </summary>
        /// <param name="path"></param> 
        public XmlDocument ReaderXml(string path)
        {
            // Any failure leaves the method as an Exception, whether it comes from file I/O, XML
            // parsing or a failed check, so a caller never gets a partly checked document back.
            try
            {
                // FileFullPath holds the directory of the project file, not the file itself. The
                // section checks use it as the fallback folder when a listed media file is not
                // found. Example: a path of C:\p\a.xml gives C:\p.
                this.FileFullPath = Path.GetDirectoryName(path);

                // A new document is created on every call, so nothing from an earlier load on this
                // instance survives.
                this.XmlDoc = new XmlDocument();
                // Loading from a file name also sets BaseURI. The section checks turn BaseURI back
                // into a local path when they rebase media paths.
                this.XmlDoc.Load(path);

                //#1:開始驗證
                if (!this.VerifyProjectFile)
                    throw new FaultException<ErrorCode>(ErrorCode.E0001, path);

                //#2:驗證專案設定區段
                if (!this.VerifyInformation)
                    throw new FaultException<ErrorCode>(ErrorCode.E0001, path);

                //#3:驗證區段設定
                if (!this.ModifySection)
                    throw new FaultException<ErrorCode>(ErrorCode.E0001, path);
                 
                //#4:驗證句組
                if (!this.ModifySentence)
                    throw new FaultException<ErrorCode>(ErrorCode.E0001, path);

                // The returned document is the same instance held in XmlDoc. It already carries
                // the rewritten songFile values and the songFileBackground, pathError and
                // pathRelatively attributes added by the section checks. Nothing is saved to disk
                // here.
                return this.XmlDoc;
            }
            catch(FaultException<ErrorCode> fex)
            {
               // A failed check becomes a plain Exception whose message MessageFactory builds from
               // the error code and its parameters, which here carry the project path. The fault
               // is kept as the inner exception.
               throw new Exception(MessageFactory.GetMaessage(fex.Code, (object[])fex.Parameter), fex);
            }
            catch(Exception ex)
            {
                // Every other error is rewrapped with its own message and kept as the inner
                // exception, so callers only need to catch Exception.
                throw new Exception(ex.Message, ex);
            }
        }
         
        /// <summary>
        /// 驗證專案文件
        /// </summary>
        private bool VerifyProjectFile
        {
            // Runs the structural checks in order and stops at the first failure. Each VerifyNode
            // call here searches the whole document, so a matching element anywhere satisfies it,
            // not only one under the expected parent. Example: the ProjectDir check becomes
            // //Information[@name='ProjectDir' and @text!=''], which needs a non-empty text
            // attribute.
            get
            {
                //判斷是否存在Project
                if (!VerifyNode("Project", ""))
                    return false;

                //判斷是否存在Project的屬性設定是否正確
                if (!this.VerifyAttribute("Project", "product", "SPI_Encoder"))
                    return false;

                //判斷是否存在InformationGroup
                if (!VerifyNode("InformationGroup"))
                    return false;

                //判斷是否存在InformationGroup的Series
                if (!VerifyNode("Information", "Series"))
                    return false;

                //判斷是否存在InformationGroup的ProjectDir
                if (!VerifyNode("Information", "ProjectDir"))
                    return false;

                // Passing here means some Information entry named ProjectDir has a non-empty text,
                // which the section checks later read for rebasing.
                return true;
            }
        }

        /// <summary>
        /// 驗證專案文件的訊息
        /// </summary>
        protected virtual bool VerifyInformation
        {
            // Hook run second by ReaderXml. Returning false makes the load fail with the same
            // error code as a structural failure. The base version accepts every document.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 驗證專案文件的段落設定
        /// </summary>
        private bool ModifySection
        {
            // Checks the sections in a fixed order and stops at the first false. The voice check
            // runs first, so its path rewriting has already happened in XmlDoc even when a later
            // section fails.
            get
            {
                if (!this.ModifyVoiceSection)
                    return false;

                if (!this.ModifyMuteSection)
                    return false;

                if (!this.ModifyMarkSection)
                    return false;

                if (!this.ModifyActionSection)
                    return false;

                if (!this.ModifyResourceSection)
                    return false;

                if (!this.ModifyCyberonVoiceRecognitionSection)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// 驗證MIDI檔案設定
        /// </summary> 
        protected virtual bool ModifyMidiSectionOption(XmlElement xmlNode)
        {
            // The base version accepts every element. Overrides decide what makes a MIDI section
            // option valid.
            return true;
        }

        /// <summary>
        /// 驗證語音資料區段
        /// </summary>
        private bool ModifyVoiceSection
        {
            // Walks every Node of the Voice section, checks its attributes and rewrites its
            // songFile to a resolved path. A missing or unsupported file does not fail the load;
            // it is recorded on the node through pathError and pathRelatively. Only a failed
            // option check or an empty ageStamp returns false.
            get
            {
                // This flag is declared once for the section and reset for each node before its
                // file check, so every node is written with its own result.
                bool pathError = false;
                // This is empty when no ProjectDir entry has a text, and then each songFile is
                // used as written, without rebasing.
                string projectDir = this.GetValue("Information", "ProjectDir");

                // The lookup is document-wide, so the first Section named Voice anywhere in the
                // file is used.
                XmlElement xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Voice");

                XmlNodeList xmlNodeList = xmlNode.SelectNodes("Node");
                // A Voice section without Node children passes without further checks.
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證語音檔
                for (int k = 0; k < xmlNodeList.Count; k++)
                {
                    // Nodes are visited in document order. The cast requires each selected Node to
                    // be an element.
                    XmlElement xmlSection = (XmlElement)xmlNodeList[k];

                    //防呆
                    XmlNodeList tmpNode = xmlSection.SelectNodes("@songFile");
                    if (tmpNode == null)
                        return false;

                    //存檔選項是否正常設定
                    if (!this.ModifyVoiceSectionOption(xmlSection))
                        return false;


                    //驗證Age Stamp 屬性值
                    tmpNode = xmlSection.SelectNodes("@ageStamp");
                    // ageStamp must carry a non-empty value. An empty one returns false, which
                    // stops the whole load with error E0001.
                    if (string.IsNullOrEmpty(tmpNode != null ? tmpNode[0].Value : null))
                        return false;


                    // Because an XmlElement is passed second, this call binds to the two-argument
                    // GetValue, which reads the songFile attribute itself and gives an empty
                    // string when it is absent.
                    string path = this.GetValue("songFile", xmlSection);
                    // The value as written in the file is kept in songFileBackground before any
                    // rewriting, so later code can still see it.
                    xmlSection.SetAttribute("songFileBackground", Convert.ToString(path));

                    //驗證相對路徑 
                    string realtivePath = string.Empty;
                    // Rebasing happens only when both the path and ProjectDir are non-empty.
                    // ProjectFactory computes a path relative to ProjectDir and resolves it
                    // against the project file's local path, taken from BaseURI.
                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDir))
                    {
                        realtivePath = ProjectFactory.GetRelativePath(projectDir, path);
                        path = ProjectFactory.ConvertToAbsoluteURL(new Uri(this.XmlDoc.BaseURI).LocalPath, realtivePath);
                    }
                     
                    bool pathRelatively = false;
                    // Fallback: if the resolved file does not exist, a file with the same name in
                    // the project file's folder is used. Example: D:\x\a.wav is missing and
                    // C:\p\a.wav exists, so the path becomes C:\p\a.wav and pathRelatively is
                    // true. If neither exists, the path is kept and pathRelatively stays false. An
                    // empty path, or one that exists, counts as true.
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    { //是否能找到该檔案
                        if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                        {
                            path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                            pathRelatively = true;
                        }
                    }
                    else
                        pathRelatively = true;

                    // Subclass support checks reject a file by throwing. Any exception is caught
                    // and only marks pathError as true, so one bad file never aborts the load.
                    try
                    {
                        //檔案支援驗證
                        pathError = false;
                        this.VerifyVoiceFileSupport(path);
                    }
                    catch
                    {
                        // A null path is turned into an empty string before it is written back
                        // into songFile.
                        path = string.IsNullOrEmpty(path) ? string.Empty : path;
                        pathError = true;
                    }
                    finally
                    {
                        //驗證檔案是否存在  
                        tmpNode = xmlSection.SelectNodes("@songFile");
                        // The finally block always writes songFile, pathError and pathRelatively,
                        // even after a rejected file, so each node leaves the loop with all three
                        // set.
                        if (tmpNode != null)
                            tmpNode[0].Value = path;

                        // Convert.ToString on a bool writes "True" or "False", which is the text
                        // later readers of these attributes get.
                        xmlSection.SetAttribute("pathError", Convert.ToString(pathError));
                        xmlSection.SetAttribute("pathRelatively", Convert.ToString(pathRelatively));
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 驗證轉換後動作資料區段
        /// </summary>
        protected virtual bool ModifyActionSection
        {
            // Checks the Action section in two passes. First, each ResourceSource goes through the
            // same path resolution and support check as a voice node. Then each Node must point to
            // an existing source by index and carry a label. A missing Action section, or one with
            // no ResourceSource, returns true before any Node is checked.
            get
            {
                // This flag is shared across sources but reset before each support check, so each
                // source records only its own result.
                bool pathError = false;
                string projectDir = this.GetValue("Information", "ProjectDir");

                XmlElement xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Action");

                //驗證來源檔
                XmlNodeList xmlSourceNodeList = xmlNode?.SelectNodes("ResourceSource");
                if (xmlSourceNodeList == null || xmlSourceNodeList.Count == 0)
                    return true;

                //取得資源源總數
                var sourceCount = xmlSourceNodeList.Count;

                // Each source goes through the same steps as a voice node: the ageStamp check,
                // songFileBackground, rebasing, the same-name fallback in the project folder, the
                // support check and the write-back.
                foreach (var xmlSource in xmlSourceNodeList.OfType<XmlElement>())
                {
                    //防呆
                    XmlNodeList tmpNode = xmlSource.SelectNodes("@songFile");
                    if (tmpNode == null)
                        return false;

                    //驗證Age Stamp 屬性值
                    tmpNode = xmlSource.SelectNodes("@ageStamp");
                    if (string.IsNullOrEmpty(tmpNode != null ? tmpNode[0].Value : null))
                        return false;

                    string path = this.GetValue("songFile", xmlSource);
                    xmlSource.SetAttribute("songFileBackground", Convert.ToString(path));
                    //專案目錄開始運算
                    string realtivePath = string.Empty;
                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDir))
                    {
                        realtivePath = ProjectFactory.GetRelativePath(projectDir, path);
                        path = ProjectFactory.ConvertToAbsoluteURL(new Uri(this.XmlDoc.BaseURI).LocalPath, realtivePath);
                    }
                     
                    bool pathRelatively = false;
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    {//是否能找到该檔案
                        if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                        {
                            path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                            pathRelatively = true;
                        }
                    }
                    else
                        pathRelatively = true;
                    
                    // A file rejected by VerifyActionFileSupport is recorded as pathError rather
                    // than failing the load. The base version rejects nothing.
                    try
                    {
                        //檔案支援驗證
                        pathError = false;
                        this.VerifyActionFileSupport(path);
                    }
                    catch
                    {
                        path = string.IsNullOrEmpty(path) ? string.Empty : path;
                        pathError = true;
                    }
                    finally
                    {
                        //驗證檔案是否存在  
                        tmpNode = xmlSource.SelectNodes("@songFile");
                        if (tmpNode != null)
                            tmpNode[0].Value = path;

                        xmlSource.SetAttribute("pathError", Convert.ToString(pathError));
                        xmlSource.SetAttribute("pathRelatively", Convert.ToString(pathRelatively));
                    }
                }


                //驗證來源檔轉換索引
                XmlNodeList xmlNodeList = xmlNode.SelectNodes("Node");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證輸出檔areaName
                foreach (var xmlSection in xmlNodeList.OfType<XmlElement>())
                {
                    // A Node without sourceIndex, or with an empty one, refers to source 0.
                    int sourceIndex = 0;
                    XmlNodeList tmpNode = xmlSection.SelectNodes("@sourceIndex");
                    if (!string.IsNullOrEmpty(tmpNode != null && tmpNode.Count > 0 ? tmpNode[0].Value : null))
                    {
                        // A sourceIndex that does not parse as an int fails the whole load.
                        if (!int.TryParse(tmpNode[0].Value, out sourceIndex))
                            return false;
                    }

                    // The index must be below the number of sources. Example: with 2
                    // ResourceSource elements, sourceIndex 0 or 1 passes and 2 returns false.
                    if (sourceCount <= sourceIndex)
                        return false;

                    //驗證名稱
                    tmpNode = xmlSection.SelectNodes("@label");
                    // Every Node in the Action section needs a non-empty label.
                    if (string.IsNullOrEmpty(tmpNode != null ? tmpNode[0].Value : null))
                        return false;
                } 

                return true;
            }
        }

        /// <summary>
        /// 驗證原始檔資源區段
        /// </summary>
        protected virtual bool ModifyResourceSection
        {
            // Applies the voice-section path handling to the Resource section, but runs no support
            // check. pathError is therefore never set, and every node is written with pathError
            // "False".
            get
            {
                bool pathError = false;
                string projectDir = this.GetValue("Information", "ProjectDir");

                XmlElement xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Resource");

                // A missing Resource section goes through the null-conditional call and passes.
                XmlNodeList xmlNodeList = xmlNode?.SelectNodes("Node");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證語音檔
                for (int k = 0; k < xmlNodeList.Count; k++)
                {
                    XmlElement xmlSection = (XmlElement)xmlNodeList[k];

                    //防呆
                    XmlNodeList tmpNode = xmlSection.SelectNodes("@songFile");
                    if (tmpNode == null)
                        return false;

                    //驗證Age Stamp 屬性值
                    tmpNode = xmlSection.SelectNodes("@ageStamp");
                    if (string.IsNullOrEmpty(tmpNode != null ? tmpNode[0].Value : null))
                        return false;

                    string path = this.GetValue("songFile", xmlSection);
                    xmlSection.SetAttribute("songFileBackground", Convert.ToString(path));
                    //專案目錄開始運算
                    string realtivePath = string.Empty;
                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDir))
                    {
                        realtivePath = ProjectFactory.GetRelativePath(projectDir, path);
                        path = ProjectFactory.ConvertToAbsoluteURL(new Uri(this.XmlDoc.BaseURI).LocalPath, realtivePath);
                    }
                     
                    bool pathRelatively = false;
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    { //是否能找到该檔案
                        if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                        {
                            path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                            pathRelatively = true;
                        }

                    }
                    else
                        pathRelatively = true;

                    //驗證檔案是否存在  
                    tmpNode = xmlSection.SelectNodes("@songFile");
                    // This section has no try/finally, so the three attributes are written
                    // directly after path resolution.
                    if (tmpNode != null)
                        tmpNode[0].Value = path;

                    xmlSection.SetAttribute("pathError", Convert.ToString(pathError));
                    xmlSection.SetAttribute("pathRelatively", Convert.ToString(pathRelatively));
                }

                return true;
            }
        }


        /// <summary>
        /// 驗證聲霸語音辨識
        /// </summary>
        protected virtual bool ModifyCyberonVoiceRecognitionSection
        {
            // Follows the voice-section flow for the recognition section, with
            // VerifyCyberonVoiceRecognitionFileSupport as the support check and no option check. A
            // missing section passes.
            get
            {
                bool pathError = false;
                string projectDir = this.GetValue("Information", "ProjectDir");

                XmlElement xmlNode = GetXmlElement(this.XmlDoc.DocumentElement, "Section", "CyberonVoiceRecognition");

                XmlNodeList xmlNodeList = xmlNode?.SelectNodes("Node");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證語音檔
                for (int k = 0; k < xmlNodeList.Count; k++)
                {
                    XmlElement xmlSection = (XmlElement)xmlNodeList[k];

                    //防呆
                    XmlNodeList tmpNode = xmlSection.SelectNodes("@songFile");
                    if (tmpNode == null)
                        return false;

                    //驗證Age Stamp 屬性值
                    tmpNode = xmlSection.SelectNodes("@ageStamp");
                    if (string.IsNullOrEmpty(tmpNode != null ? tmpNode[0].Value : null))
                        return false;

                    var path = this.GetValue("songFile", xmlSection);
                    xmlSection.SetAttribute("songFileBackground", Convert.ToString(path));
                    //專案目錄開始運算
                    string realtivePath = string.Empty;
                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDir))
                    {
                        realtivePath = ProjectFactory.GetRelativePath(projectDir, path);
                        path = ProjectFactory.ConvertToAbsoluteURL(new Uri(this.XmlDoc.BaseURI).LocalPath, realtivePath);
                    }
                     
                    bool pathRelatively = false;
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    {//是否能找到该檔案
                        if (File.Exists(Path.Combine(this.FileFullPath, Path.GetFileName(path))))
                        {
                            path = Path.Combine(this.FileFullPath, Path.GetFileName(path));
                            pathRelatively = true;
                        }
                    }
                    else
                        pathRelatively = true;

                    try
                    {
                        //檔案支援驗證
                        pathError = false;
                        // Rejections from this support check only mark pathError. The base version
                        // accepts every path.
                        this.VerifyCyberonVoiceRecognitionFileSupport(path);
                    }
                    catch
                    {
                        path = string.IsNullOrEmpty(path) ? string.Empty : path;
                        pathError = true;
                    }
                    finally
                    {
                        //驗證檔案是否存在  
                        tmpNode = xmlSection.SelectNodes("@songFile");
                        if (tmpNode != null)
                            tmpNode[0].Value = path;

                        xmlSection.SetAttribute("pathError", Convert.ToString(pathError));
                        xmlSection.SetAttribute("pathRelatively", Convert.ToString(pathRelatively));
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 驗證音軌靜音設定
        /// </summary>
        protected bool ModifyMuteSection
        {
            // Confirms that SelectNodes on each Mute Node returns a list. No node or mute value is
            // changed, and a missing Mute section passes.
            get
            {
                XmlNodeList xmlNodeList = GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Mute")?.SelectNodes("Node");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證靜音設定
                for (int k = 0; k < xmlNodeList.Count; k++)
                {
                    //防呆
                    XmlNodeList tmpNode = ((XmlElement)xmlNodeList[k]).SelectNodes("@mute");
                    if (tmpNode == null)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 驗證音軌標記設定
        /// </summary>
        protected bool ModifyMarkSection
        {
            get
            {
                // Same shape as the Mute check, applied to the number attribute of each Mark Node.
                // A missing Mark section passes.
                XmlNodeList xmlNodeList = GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Mark")?.SelectNodes("Node");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return true;

                //驗證預設標記設定
                for (int k = 0; k < xmlNodeList.Count; k++)
                {
                    //防呆
                    XmlNodeList tmpNode = ((XmlElement)xmlNodeList[k]).SelectNodes("@number"); 
                    if (tmpNode == null)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 驗證句組
        /// </summary>
        private bool ModifySentence
        {
            get
            {
                // SentenceGroup must be a direct child of the root element, because this lookup is
                // not document-wide. Without it, ModifySentence returns false and the load fails.
                XmlElement xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "SentenceGroup", string.Empty, false);
                if (xmlNode == null)
                    return false;
                var xmlNodeList = xmlNode.SelectNodes("Sentence");

                if (xmlNodeList == null) return true;
                foreach (XmlNode subXmlNode in xmlNodeList)
                {
                    var xmlNodes = subXmlNode.SelectNodes("Step");
                    // Every Sentence needs at least one Step child, or the load fails. A
                    // SentenceGroup with no Sentence elements passes.
                    if (xmlNodes == null || xmlNodes.Count <= 0)
                        return false;
                    // This checks only that SelectNodes returns a list for each step. An absent
                    // sectionname attribute yields an empty list rather than null, so it passes.
                    if (xmlNodes.Cast<XmlNode>().Select(stepXml => stepXml.SelectNodes("@sectionname")).Any(thisXmlNodeList => thisXmlNodeList == null))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region --內部工具函數區--
        /// <summary>
        /// 驗證nodeName是否存在
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="name"></param>
        protected bool VerifyNode(string nodeName, string name = "", XmlElement xmlElement = null)
        {
            if (xmlElement == null)
            {
                if (this.XmlDoc.DocumentElement != null)
                {
                    // Without an element, the search is document-wide. With a name, a match also
                    // needs a non-empty text attribute. Example: VerifyNode("Information",
                    // "Series") builds //Information[@name='Series' and @text!=''], which is false
                    // when text is missing or empty. An XPath comparison against an empty node-set
                    // is false.
                    XmlNodeList xmlNodeList = this.XmlDoc.DocumentElement.SelectNodes("//" + nodeName + (name == string.Empty ? name : "[@name='" + name + "' and @text!='']"));
                    if (xmlNodeList != null && xmlNodeList.Count > 0)
                        return true;
                }
            }
            else
            {
                // With an element, only its direct children are searched, and the name and text
                // filter is applied even when name is empty.
                XmlNodeList xmlNodeList = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 取得指定nodeName的text屬性值
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="name"></param>
        internal protected string GetValue(string nodeName, string name = "", XmlElement xmlElement = null)
        {
            if (xmlElement == null)
            {
                if (this.XmlDoc.DocumentElement != null)
                {
                    // Returns the text attribute of the first match in document order, or an empty
                    // string when nothing matches. Example: GetValue("Information", "ProjectDir")
                    // reads the first Information element named ProjectDir whose text is
                    // non-empty.
                    XmlNodeList xmlNodeList = this.XmlDoc.DocumentElement.SelectNodes("//" + nodeName + (name == string.Empty ? name : "[@name='" + name + "' and @text!='']"));
                    if (xmlNodeList == null || xmlNodeList.Count <= 0) return string.Empty;
                    var xmlAttribute = ((XmlElement)xmlNodeList[0]).GetAttributeNode("text");
                    if (xmlAttribute != null)
                        return xmlAttribute.Value;
                    return string.Empty;
                }
            }
            else
            {
                // With an element, only direct children named nodeName whose name attribute
                // matches and whose text is non-empty are considered.
                XmlNodeList xmlNodeList = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and @text!='']");
                if (xmlNodeList == null || xmlNodeList.Count <= 0) return string.Empty;
                XmlAttribute xmlAttribute = ((XmlElement)xmlNodeList[0]).GetAttributeNode("text");
                if (xmlAttribute != null)
                    return xmlAttribute.Value;
                return string.Empty; 
            }

            // Only reached when the document has no root element.
            return string.Empty;
        }


        /// <summary>
        /// 驗證Node屬性值
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="name"></param>
        /// <param name="value"></param> 
        private bool VerifyAttribute(string nodeName, string name, string value)
        {
            if (this.XmlDoc.DocumentElement != null)
            {
                // Example: VerifyAttribute("Project", "product", "SPI_Encoder") builds
                // //Project[@product='SPI_Encoder'] and needs at least one match anywhere in the
                // document.
                XmlNodeList xmlNodeList = this.XmlDoc.DocumentElement.SelectNodes("//" + nodeName + "[@" + name + "='" + value + "']");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                    return false;
            }

            // A document without a root element counts as passing here.
            return true;
        }

        /// <summary>
        /// 取得指定的XmlElement
        /// </summary>
        /// <returns></returns>
        internal protected XmlElement GetXmlElement(XmlElement xmlElement, string nodeName, string name = "", bool isDocumentElement = true)
        {
            // With isDocumentElement true, the // prefix searches the whole document whatever
            // element is passed in. With false, only direct children of xmlElement match. Example:
            // GetXmlElement(root, "Section", "Voice") builds //Section[@name='Voice']; an empty
            // name drops the filter.
            XmlNodeList xmlNodeList = xmlElement.SelectNodes(((isDocumentElement) ? "//" : string.Empty) + nodeName + (name == string.Empty ? string.Empty : "[@name='" + name + "']"));
            if (xmlNodeList == null || xmlNodeList.Count == 0)
                return null;

            // Only the first match in document order is returned; any later match with the same
            // name is ignored.
            return (XmlElement)xmlNodeList[0];
        }

        /// <summary>
        /// 取得指定屬性名稱，指定XmlNode的屬性值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        protected string GetValue(string name, System.Xml.XmlElement xmlElement)
        {
            // Reads the named attribute of this element directly, for example songFile. It gives
            // an empty string when the attribute is absent.
            XmlNodeList xmlNodeList = xmlElement.SelectNodes("@" + name);
            if (xmlNodeList == null || xmlNodeList.Count == 0)
                return string.Empty;

            return xmlNodeList[0].Value ?? string.Empty;
        }
        #endregion

        /// <summary>
        /// 轉換後檔案的支援驗證
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void VerifyActionFileSupport(string filePath)
        {
            //1.媒體已支援檔案時才驗證 
        }

        /// <summary>
        /// 聲霸語音辨識檔案的支援驗證
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void VerifyCyberonVoiceRecognitionFileSupport(string filePath)
        {
            //1.媒體已支援檔案時才驗證 
        }



        #region --語音資料區塊--

        /// <summary>
        /// 驗證語音檔案支援
        /// </summary>
        /// <param name="filePath"></param>
        protected abstract void VerifyVoiceFileSupport(string filePath);

        #endregion

        /// <summary>
        /// 驗證語音資料區段
        /// </summary>
        /// <returns></returns>
        protected abstract bool ModifyVoiceSectionOption(XmlElement xmlNode);

        #region "聲霸語音辨識移除"

        /// <summary>
        /// Removes recognition data from the project file. If the section exists, its Node children
        /// are removed. Otherwise an empty section is added under the first SectionGroup, and
        /// Resource nodes whose songFile has a recognition extension are removed. Any exception,
        /// including a project that fails ReaderXml, returns false.
        /// </summary>
        internal virtual bool ClearCyberonVoiceRecognitionSection(string projectFilePath)
        {
            XmlElement xmlNode;
            XmlNodeList xmlNodeList;

            //開啟檔案
            try
            {
                // Runs the full validation first. An invalid project throws, and the method
                // returns false without writing the file.
                this.ReaderXml(projectFilePath);

                // Reloading from disk keeps the in-memory changes made by ReaderXml out of the
                // saved file: the rewritten songFile values and the songFileBackground, pathError
                // and pathRelatively attributes.
                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);
                 
                xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", "CyberonVoiceRecognition");
                 
                if (xmlNode != null)
                {
                    xmlNodeList = xmlNode.SelectNodes("Node");
                    // An existing section with no Node children returns true without saving.
                    if (xmlNodeList == null || xmlNodeList.Count == 0)
                        return true;

                    foreach (var item in xmlNodeList.OfType<XmlElement>())
                        xmlNode.RemoveChild(item); 
                }
                else
                { 
                    // If no SectionGroup exists, the new section is created but not attached, and
                    // the file is still saved.
                    xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "SectionGroup", "");
                    XmlElement element = this.XmlDoc.CreateElement("Section");
                    element.SetAttribute("name", "CyberonVoiceRecognition");
                    if (xmlNode != null)
                        xmlNode.AppendChild(element); 

                    // 再處理原始檔，聲霸語音辨識
                    xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", "Resource");
                    xmlNodeList = xmlNode?.SelectNodes("Node");
                    if (xmlNodeList != null && xmlNodeList.Count != 0)
                    {
                        // Only Resource nodes whose songFile has an extension that ProjectFactory
                        // reports as recognition data are removed; the rest stay.
                        foreach (var item in xmlNodeList.OfType<XmlElement>())
                            if (ProjectFactory.IsCyberonVoiceRecognitionExtension(this.GetValue("songFile", item)))
                                xmlNode.RemoveChild(item);
                    }
                }
                 
                // The edited document overwrites the project file in place.
                this.XmlDoc.Save(projectFilePath); 
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// This and the wrappers below each clear one named section through ClearSection.
        /// </summary>
        internal bool ClearVoiceSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "Voice");
        }

        internal bool ClearRecordSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "Record");
        }

        internal bool ClearLEDStringSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "LEDString");
        }

        internal bool ClearReservedSection(string projectFilePath, byte dataType)
        {
            // Selects the user-defined section types whose third item equals dataType; the first
            // item of each is used as the section name.
            var reservedSections = OptionFactory.USER_DEFINED_SECTION_TYPES_COLLECTION.Where(item => item.Item3 == dataType);
            foreach (var reservedSection in reservedSections)
            {
                // Only the first matching entry is cleared, because the loop returns on its first
                // pass. No match returns false without opening the file.
                return this.ClearSection(projectFilePath, reservedSection.Item1);
            }

            return false;
        }

        internal bool ClearLEDStripSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "LEDStrip");
        }

        internal bool ClearVoiceTagSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "VoiceTag");
        }

        internal bool ClearUserDefinedSection(string projectFilePath)
        {
            return this.ClearSection(projectFilePath, "Resource");
        }

        /// <summary>
        /// Removes every Node and ResourceSource child of the named section and saves. A missing
        /// section is not an error: the file is still saved and true is returned. Any exception,
        /// including a failed ReaderXml validation, returns false.
        /// </summary>
        private bool ClearSection(string projectFilePath, string sectionNodeName)
        {
            XmlElement xmlNode;
            XmlNodeList xmlNodeList;

            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                // As in the other editors, reloading keeps the attributes added during validation
                // out of the saved file.
                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Section", sectionNodeName);
                xmlNodeList = xmlNode?.SelectNodes("Node");
                if (xmlNodeList != null && xmlNodeList.Count != 0)
                {
                    foreach (var item in xmlNodeList.OfType<XmlElement>())
                        xmlNode.RemoveChild(item);
                }

                xmlNodeList = xmlNode?.SelectNodes("ResourceSource");
                if (xmlNodeList != null && xmlNodeList.Count != 0)
                {
                    foreach (var item in xmlNodeList.OfType<XmlElement>())
                        xmlNode.RemoveChild(item);
                }

                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool ClearStep(string projectFilePath)
        {
            XmlElement xmlNode;
            XmlElement xmlSection;


            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                // SentenceGroup is looked up only as a direct child of the root. If it is missing,
                // the method returns false without saving.
                xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "SentenceGroup", string.Empty, false);
                if (xmlNode == null)
                    return false;

                //取得movie count
                var len = xmlNode.ChildNodes.Count;
                // Sentences are removed by name, trying "0", "1" and so on, below the child count
                // taken before any removal. Example: three children named 0, 1 and 2 are all
                // removed. A Sentence named 5 among three children stays.
                for (var i = 0; i < len; i++)
                {
                    // Each name is looked up among direct children only. A number with no matching
                    // Sentence is skipped.
                    xmlSection = this.GetXmlElement(xmlNode, "Sentence", Convert.ToString(i), false);
                    if (xmlSection != null)
                        xmlNode.RemoveChild(xmlSection);
                }

                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool ClearInformationGroupNode(string projectFilePath, string nodeName)
        {
            XmlElement xmlNode;
            XmlElement xmlChirdNode;


            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                // InformationGroup must be a direct child of the root. If it is missing, the
                // method returns false.
                xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "InformationGroup", string.Empty, false);
                if (xmlNode == null)
                    return false;

                xmlChirdNode = this.GetXmlElement(xmlNode, "Information", nodeName, false);
                // An absent entry returns true without saving the file.
                if (xmlChirdNode == null)
                    return true;

                xmlNode.RemoveChild(xmlChirdNode);

                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 驗證空值的nodeName存在
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected bool EmptyVerifyNode(string nodeName, string name = "", XmlNode xmlElement = null)
        {
            if (xmlElement == null)
            {
                if (this.XmlDoc.DocumentElement != null)
                {
                    // Works like VerifyNode, but (@text!='' or @text='') holds whenever a text
                    // attribute exists, even an empty one. An element without a text attribute
                    // still does not match.
                    var xmlNodeList = this.XmlDoc.DocumentElement.SelectNodes("//" + nodeName + (name == string.Empty ? name : "[@name='" + name + "' and (@text!='' or @text='')]"));
                    if (xmlNodeList != null && xmlNodeList.Count > 0)
                        return true;
                }
            }
            else
            {
                XmlNodeList xmlNodeList = xmlElement.SelectNodes(nodeName + "[@name='" + name + "' and (@text!='' or @text='')]");
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                    return true;
            }

            return false;
        } 

        /// <summary>
        /// 清空音軌的靜音狀態
        /// </summary> 
        public bool ClearMuteSection(string projectFilePath)
        {
            // Mute nodes are removed through the same section clearing as the other sections,
            // which also saves the file.
            return this.ClearSection(projectFilePath, "Mute"); 
        }


        /// <summary>
        /// 更新MIDI資料庫
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="filePath"></param>
        /// <param name="midiFileCount"></param>
        /// <returns></returns>
        public bool UpdateMIDIDatabase(string projectFilePath, string filePath = "", int midiFileCount = 0)
        { 
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);


                // ToneFile, ToneFileAgeStamp and ToneFileSort must already exist. If one is
                // missing, GetXmlElement returns null, the next call throws, and the method
                // returns false without saving.
                var xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Information", "ToneFile");
                xmlNode.RemoveAttribute("text");
                xmlNode.SetAttribute("text", filePath);
                
                //MIDI檔案年代
                xmlNode= this.GetXmlElement(this.XmlDoc.DocumentElement, "Information", "ToneFileAgeStamp");
                xmlNode.RemoveAttribute("text");
                // The age stamp is the file's last write time in ticks, or "0" when filePath is
                // empty.
                xmlNode.SetAttribute("text", string.IsNullOrEmpty(filePath) ? "0" : $"{System.IO.File.GetLastWriteTime(filePath).Ticks}");

                //MIDI檔案排序
                xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Information", "ToneFileSort");
                xmlNode.RemoveAttribute("text");
                var sortList = new List<int>();
                if (!string.IsNullOrEmpty(filePath))
                {
                    for (var i = 0; i < midiFileCount; i++)
                        sortList.Add(i);
                }
                // The sort order lists 0 to midiFileCount-1. Example: a set filePath and a count
                // of 3 give "0,1,2". A count of 0 gives an empty text, and an empty filePath with
                // a count of 3 joins an empty list, also giving an empty text.
                xmlNode.SetAttribute("text", midiFileCount == 0 ? string.Empty : string.Join(",", sortList));

                this.XmlDoc.Save(projectFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 清空動作區段
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <returns></returns>
        public bool ClearActionSection(string projectFilePath)
        {
            // Removes both the Node and the ResourceSource entries of the Action section.
            return ClearSection(projectFilePath, "Action");
        }
         
        /// <summary>
        /// 更新動作選項
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="timeBase"></param>
        /// <param name="frameRate"></param>
        /// <returns></returns>
        public bool UpdateActionOption(string projectFilePath, ulong timeBase, ushort frameRate)
        {
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                //時基設定 
                Dictionary<ulong, TimeBaseType> tmpTimeBase = new Dictionary<ulong, TimeBaseType>() { { 256, TimeBaseType.SU256 }, { 1024, TimeBaseType.SU1024 }, { 63, TimeBaseType.SU63 }, { 250, TimeBaseType.SU250 }, { 1000, TimeBaseType.SU1000 } };
                // Only the five listed time bases map to a TimeBaseType name; any other value
                // writes an empty text. Example: 1024 writes SU1024, while 500 writes an empty
                // string.
                string timeBaseText = tmpTimeBase.ContainsKey(timeBase) ? $"{ tmpTimeBase[timeBase] }" : string.Empty;

                //更新時基設定
                this.UpdateInformationElementText("TimeBase", timeBaseText);
                //更新幀率
                this.UpdateInformationElementText("FrameRate", $"{frameRate}");

                // TimeBase and FrameRate are created under InformationGroup first if they were
                // absent.
                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 更新MIDI選項
        /// </summary>
        public bool UpdateMIDIOption(string projectFilePath, byte systemClock, byte spiAccessMode, bool isEmbeddedFlash)
        {
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);
                //SPI訪問模式設定
                if (spiAccessMode != 0)
                    this.UpdateInformationElementText("SPIAccessMode", $"{(OptionFactory.SPI_ACCESS_MODE_COLLECTION.ContainsKey(spiAccessMode) ? OptionFactory.SPI_ACCESS_MODE_COLLECTION[spiAccessMode] : Quaneno.Bin.Core.Options.SPIFlashModeType.SinglePhase)}");

                //系統時脈
                var oscillatorClockType = (Quaneno.Bin.Core.Options.OscillatorClockType)(OptionFactory.SYSTEM_CLOCK_COLLECTION.ContainsKey(systemClock) ? OptionFactory.SYSTEM_CLOCK_COLLECTION[systemClock] : 0);
                // A systemClock missing from SYSTEM_CLOCK_COLLECTION casts 0 to
                // OscillatorClockType and writes an empty text instead of an enum name.
                // SPIAccessMode above is written only for a non-zero spiAccessMode, with
                // SinglePhase used for a value not in the collection.
                var text = oscillatorClockType == 0 ? string.Empty : $"{oscillatorClockType}";  
                //更新系統時脈
                this.UpdateInformationElementText("SystemClock", text);
                //更新DemoBody
                this.UpdateInformationElementText("DemoBody", $"{OptionFactory.GetNX1DemoBody(systemClock, isEmbeddedFlash)}");

                // DemoBody is rewritten on every call, from both systemClock and isEmbeddedFlash.
                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新語音選項設定
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="voiceConfig"></param>
        public bool UpdateVoiceOption(string projectFilePath, string voiceConfig)
        {
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                // The configuration string is stored exactly as given, in an Information entry
                // named VoiceConfig.
                this.UpdateInformationElementText("VoiceConfig", voiceConfig);
            

                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新MIDI選項設定
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="midiConfig"></param>
        public bool UpdateMIDIOption(string projectFilePath, string midiConfig)
        {
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                // Stored as given, in the ToneFileConfig entry; the byte-based UpdateMIDIOption
                // overload writes other entries.
                this.UpdateInformationElementText("ToneFileConfig", midiConfig);


                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新LEDStrip選項設定
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="ledStripConfig"></param>
        public bool UpdateLEDStripOption(string projectFilePath, string ledStripConfig)
        {
            //開啟檔案
            try
            {
                this.ReaderXml(projectFilePath);

                this.XmlDoc = new XmlDocument();
                this.XmlDoc.Load(projectFilePath);

                // Stored as given, in the LEDStripConfig entry, which is created if it is absent.
                this.UpdateInformationElementText("LEDStripConfig", ledStripConfig); 

                this.XmlDoc.Save(projectFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 更新指定資料庫的文字
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="text"></param>
        private void UpdateInformationElementText(string nodeName, string text)
        {
            // Updates the first Information element with this name anywhere in the document. If
            // none exists, it creates one and appends it as the last child of the first
            // InformationGroup.
            var xmlNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "Information", nodeName);
            if (xmlNode != null)
            {
                xmlNode.RemoveAttribute("text");
                xmlNode.SetAttribute("text", text);
            }
            else
            {
                xmlNode = this.XmlDoc.CreateElement("Information");
                xmlNode.SetAttribute("name", nodeName);
                xmlNode.SetAttribute("text", text);

                //尋找並添加至Node後面 
                var informationNode = this.GetXmlElement(this.XmlDoc.DocumentElement, "InformationGroup");
                // With no InformationGroup, the new element is never attached, so the value is not
                // in the saved file.
                informationNode?.AppendChild(xmlNode);
            }
        }
    }
}
