/*
 * Loads a picture file into a Picture attached to a tree item. The file extension picks the
 * reader: a FAS or CSV reader. Both readers produce FasData, and the picture is built from that.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using System.IO;

namespace Quaneno.QFan.Wpf.Util
{
    class ImportFileUtil
    {
        /// <summary>
        /// 导入图片
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="item">树形结构数据</param>
        /// <param name="pic">图片服务</param>
        /// <returns>是否导入成功</returns>
        public static bool ImportPicture(string path, DataItem item, out Picture pic)
        {
            if (File.Exists(path))
            {
                // Lowercasing the extension lets ".FAS" or ".Csv" match too.
                string extension = Path.GetExtension(path).ToLower();
                if (extension == ".fas" && new FASFile().Open(path, out FasData data))
                {
                    pic = Picture.Create(item, data);
                    return true;
                }
                else if (extension == ".csv" && new CSVFile().Open(path, out FasData data2))
                {
                    pic = Picture.Create(item, data2);
                    return true;
                }
            }
            // Reached when the file is missing, the extension is neither type, or the reader's
            // Open fails. In each of these cases the out value is null and the result is false.
            pic = null;
            return false;
        }
    }
}
