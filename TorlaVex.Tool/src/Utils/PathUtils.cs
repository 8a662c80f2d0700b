/*
 * Paths start at the application data root read from AccountConfig. An optional subdirectory is
 * then resolved and created, and a file name may be appended. Text can be written to the result,
 * replacing any existing file.
 */
using TorlaVex.Config;
using System;
using System.IO;

namespace TorlaVex.Tool.Utils
{
    public class PathUtils
    {
        public static string GetRootFolder()
        {
            //获取文件分发的根路径
            return AccountConfig.AppDataPath;
        }

        /// <summary>
        /// 创建对应目录
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public static string CreateFileDirectoryIfNeed(string directoryName)
        {
            var path = GetRootFolder();
            // With a null or empty name, the root itself is created and returned, skipping
            // FileNameCheckHelper.
            if (!String.IsNullOrEmpty(directoryName))
            {
                path = Path.Combine(path, directoryName);
                path = FileNameCheckHelper.GetNewPathForDupes(path);
            }
            try
            {
                Directory.CreateDirectory(path);
                return path;
            }
            catch (Exception)
            {
                // Creation errors are swallowed, so the path comes back whether or not the
                // directory exists.
                return path;
            }
        }

        /// <summary>
        /// 创建用户角色文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public static string CreatUserRoleFilePath(string fileName, string directoryName)
        {
            var path = CreateFileDirectoryIfNeed(directoryName);
            // The directory is created before this check, so an empty file name still leaves it on
            // disk but returns an empty string.
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            // E.g. "a.txt" under "Roles" yields the path returned for Roles joined with a.txt.
            path = Path.Combine(path, fileName);
            return path;
        }

        /// <summary>
        /// 覆盖写入Txt文本的方法
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="txtContent"></param>
        public static void TxtFileOverwrite(string filePath, string txtContent)
        {
            //创建Txt文本文件流
            using FileStream fileStream = new FileStream(filePath, FileMode.Create);
            //获取文件内容的字节数组
            byte[] bytes = System.Text.Encoding.Default.GetBytes(txtContent);
            //写入Txt文本
            fileStream.Write(bytes, 0, bytes.Length);
            //写入操作缓冲区中所有的字节数组并写入Txt文本
            fileStream.Flush();
            fileStream.Close();
        }
    }
}
