/*
 * Small file utilities: deleting a file without throwing, listing a directory's immediate entries,
 * and converting sizes between units. Each unit's integer value is used as its power of 1024. The
 * Auto methods pick the largest unit the size reaches, and the string methods append the unit's
 * enum name to the formatted number.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TorlaVex.Config.Helpers.Impls
{
    public class FileHelper : IFileHelper
    {
        /// <summary>
        /// File.Delete does not throw for a missing file, so this returns true then; false means
        /// the delete threw.
        /// </summary>
        public bool TryDeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public IEnumerable<FileSystemInfo> GetFileSystemInfos(string directory)
        {
            // The directory is read only when enumeration starts, so a missing directory throws
            // there and not at the call. Subdirectories come before files, and nothing below the
            // top level is listed.
            var dirInfo = new DirectoryInfo(directory);
            foreach (var dir in dirInfo.GetDirectories())
            {
                yield return dir;
            }
            foreach (var file in dirInfo.GetFiles())
            {
                yield return file;
            }
        }

        /// <summary>
        /// 转换文件大小单位
        /// </summary>
        public double ChangeFileSizeUnit(double size, FileSizeUnit sizeUnit, FileSizeUnit outputSizeUnit)
        {
            // When sizeUnit's value is 2 above outputSizeUnit's, size is multiplied by 1024² =
            // 1,048,576; a negative difference divides instead.
            return size * Math.Pow(1024, (int)sizeUnit - (int)outputSizeUnit);
        }
        public double ChangeFileSizeUnitAuto(double size, FileSizeUnit sizeUnit, out FileSizeUnit outputSizeUnit)
        {
            outputSizeUnit = FileSizeUnit.Bytes;
            var tmp = ChangeFileSizeUnit(size, sizeUnit, FileSizeUnit.Bytes);
            // GetValues lists units in ascending value order, so after Reverse the first unit
            // whose power of 1024 the byte count reaches is the largest that fits. A size below
            // every threshold keeps Bytes.
            var arr = Enum.GetValues(typeof(FileSizeUnit));
            Array.Reverse(arr);
            foreach (FileSizeUnit item in arr)
            {
                if (tmp >= Math.Pow(1024, (int)item))
                {
                    outputSizeUnit = item;
                    break;
                }
            }
            return ChangeFileSizeUnit(tmp, FileSizeUnit.Bytes, outputSizeUnit);
        }
        /// <summary>
        /// 文件大小转换为字符串，带单位
        /// </summary>
        public string FileSizeToString(double size, FileSizeUnit sizeUnit, FileSizeUnit outputSizeUnit, string format = "0.00")
        {
            var tmp = ChangeFileSizeUnit(size, sizeUnit, outputSizeUnit).ToString(format);
            // No space is placed between the number and the unit name.
            return $"{tmp}{outputSizeUnit}";
        }

        /// <summary>
        /// 转换文件大小范围，根据实际大小进行文件大小转换
        /// </summary>
        public string FileSizeToStringAuto(double size, FileSizeUnit sizeUnit = FileSizeUnit.Bytes, string format = "0.00")
        {
            var tmp = ChangeFileSizeUnitAuto(size, sizeUnit, out var unit).ToString(format);
            return $"{tmp}{unit}";
        }
    }
}
