/*
 * Reads and writes site files as UTF-8. Each method that takes a path string first turns it into a
 * full file-system path with MapPath. Inside a request that uses the request's own mapping;
 * outside one it uses the application's base directory. Writing and appending create any missing
 * folder first, and both write UTF-8 without a byte-order mark.
 */
using System;
using System.IO;
using System.Text;
using System.Web;

namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 文件读写，站点读写的页面一律用 UTF-8。
    /// 路径可以是 "~/x"、"/x"、"../x" 或相对路径：请求中按请求映射，
    /// 请求外从应用程序的基目录算起。
    /// </summary>
    public class FileControl
    {
        private static string MapPath(string path)
        {
            path = path.Replace('\\', '/');
            if (HttpContext.Current != null)
            {
                return HttpContext.Current.Server.MapPath(path);
            }
            // Outside a request, TrimStart drops only leading '~' and '/', so "~/data/a.txt"
            // becomes "data/a.txt" under the base directory, and GetFullPath resolves "../x" to
            // the folder above it.
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/')));
        }

        public string ReaderFileData(FileInfo file)
        {
            return File.ReadAllText(file.FullName, Encoding.UTF8);
        }

        public string ReaderFileData(string path)
        {
            return File.ReadAllText(MapPath(path), Encoding.UTF8);
        }

        public void WriteFileText(string path, string text)
        {
            string file = MapPath(path);
            // CreateDirectory does nothing when the folder already exists, so writing into a new
            // folder works.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text, new UTF8Encoding(false));
        }

        /// <summary>
        /// 要遍历的目录
        /// </summary>
        public FileSystemInfo checkValidSessionPath(string path)
        {
            return new DirectoryInfo(MapPath(path));
        }

        /// <summary>
        /// 在文件末尾追加一行
        /// </summary>
        public void ReWriteReadinnerText(string path, string line)
        {
            string file = MapPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.AppendAllText(file, line + Environment.NewLine, new UTF8Encoding(false));
        }

        public bool IsExistFile(string path)
        {
            return File.Exists(MapPath(path));
        }

        public void DeleteFile(string path)
        {
            File.Delete(MapPath(path));
        }
    }
}
