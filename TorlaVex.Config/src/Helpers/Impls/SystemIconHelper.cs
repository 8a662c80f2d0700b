using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace TorlaVex.Config.Helpers.Impls;

/// <summary>
/// 系统图标帮助操作
/// </summary>
public class SystemIconHelper : ISystemIconHelper
{
    #region Public Fields

    /// <summary>
    /// 文件错误索引
    /// </summary>
    public static readonly long ErrorFileIndex = -2;

    /// <summary>
    /// 文件夹错误索引
    /// </summary>
    public static readonly long ErrorFolderIndex = -4;

    /// <summary>
    /// 驱动器错误索引
    /// </summary>
    public static readonly long ErrorDriverIndex = -8;

    /// <summary>
    /// 应用程序错误索引
    /// </summary>
    public static readonly long ErrorApplicationIndex = -16;

    #endregion

    #region Private Methods

    #region Enum

    /// <summary>
    /// 文件属性
    /// </summary>
    [Flags]
    private enum FileAttribute : int
    {
        /// <summary>
        /// 只读文件
        /// </summary>
        ReadOnly = 0x00000001,

        /// <summary>
        /// 隐藏文件
        /// </summary>
        Hidden = 0x00000002,

        /// <summary>
        /// 系统文件
        /// </summary>
        System = 0x00000004,

        /// <summary>
        /// 目录文件夹
        /// </summary>
        Directory = 0x00000010,

        /// <summary>
        /// 归档文件
        /// </summary>
        Archive = 0x00000020,

        /// <summary>
        /// 保留
        /// </summary>
        Device = 0x00000040,

        /// <summary>
        /// 普通文件类型
        /// </summary>
        Normal = 0x00000080,

        /// <summary>
        /// 临时文件
        /// </summary>
        Temporary = 0x00000100,

        /// <summary>
        /// 稀疏文件
        /// </summary>
        Sparse_File = 0x00000200,

        /// <summary>
        /// 钩子文件
        /// </summary>
        Reparse_Point = 0x00000400,

        /// <summary>
        /// 压缩文件
        /// </summary>
        Compressed = 0x00000800,

        /// <summary>
        /// 离线存储
        /// </summary>
        Offline = 0x00001000,

        /// <summary>
        /// 没有内容索引
        /// </summary>
        Not_Content_Indexed = 0x00002000,

        /// <summary>
        /// 加密文件
        /// </summary>
        Encrypted = 0x00004000
    }

    /// <summary>
    /// 文件信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct SHFileInfo
    {
        /// <summary>
        /// 图标句柄
        /// </summary>
        public IntPtr hIcon;

        /// <summary>
        /// 图标索引
        /// </summary>
        public IntPtr iIcon;

        /// <summary>
        /// 文件属性
        /// </summary>
        public uint dwAttributes;

        /// <summary>
        /// 显示名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;

        /// <summary>
        /// 类型名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    /// <summary>
    /// 文件信息标志
    /// </summary>
    [Flags]
    private enum SHFileInfoFlags : uint
    {
        /// <summary>
        /// 添加覆盖图层
        /// </summary>
        AddOverlays = 0x000000020,

        /// <summary>
        /// 属性已经指定
        /// </summary>
        Attr_Specified = 0x000020000,

        /// <summary>
        /// 属性
        /// </summary>
        Attributes = 0x000000800,

        /// <summary>
        /// 显示名称
        /// </summary>
        DisplayName = 0x000000200,

        /// <summary>
        /// 是Windows的应用程序
        /// </summary>
        ExeType = 0x000002000,

        /// <summary>
        /// 图标
        /// </summary>
        Icon = 0x000000100,

        /// <summary>
        /// 图标位置
        /// </summary>
        IconLocation = 0x000001000,

        /// <summary>
        /// 大图标
        /// </summary>
        LargeIcon = 0x000000000,

        /// <summary>
        /// 链接覆盖图层
        /// </summary>
        LinkOverlay = 0x000008000,

        /// <summary>
        /// 打开图标
        /// </summary>
        OpenIcon = 0x000000002,

        /// <summary>
        /// 覆盖图层索引
        /// </summary>
        OverlayIndex = 0x000000040,

        /// <summary>
        /// Pidl
        /// </summary>
        Pidl = 0x000000008,

        /// <summary>
        /// 选择状态
        /// </summary>
        Selected = 0x000010000,

        /// <summary>
        /// 图标大小
        /// </summary>
        ShellIconSize = 0x000000004,

        /// <summary>
        /// 小图标
        /// </summary>
        SmallIcon = 0x000000001,

        /// <summary>
        /// 系统图标索引
        /// </summary>
        SysIconIndex = 0x000004000,

        /// <summary>
        /// 类型名称
        /// </summary>
        TypeName = 0x000000400,

        /// <summary>
        /// 使用文件属性
        /// </summary>
        UseFileAttributes = 0x000000010
    }
    #endregion

    /// <summary>
    /// 获取系统图标
    /// </summary>
    /// <param name="pszPath">文件路径</param>
    /// <param name="dwFileAttributes">文件属性</param>
    /// <param name="sfi">文件信息</param>
    /// <param name="cbFileInfo">文件信息大小</param>
    /// <param name="uFlags">文件信息标志</param>
    /// <returns></returns>
    [DllImport("shell32", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern IntPtr SHGetFileInfo(string pszPath, FileAttribute dwFileAttributes, ref SHFileInfo sfi, uint cbFileInfo, SHFileInfoFlags uFlags);

    /// <summary>
    /// 系统分配，用于存放图标的句柄
    /// </summary>
    /// <param name="lpszFile">文件名(绝对路径)</param>
    /// <param name="nIconIndex">图标索引</param>
    /// <param name="phiconLarge">大图标句柄</param>
    /// <param name="phiconSmall">小图标句柄</param>
    /// <param name="nIcons">获取数量</param>
    /// <returns></returns>
    [DllImport("shell32.dll")]
    private static extern uint ExtractIconEx(string lpszFile, int nIconIndex, int[] phiconLarge, int[] phiconSmall, uint nIcons);

    /// <summary>
    /// 清理掉创建图标所产生的句柄
    /// </summary>
    /// <param name="hIcon"></param>
    /// <returns></returns>
    [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
    private static extern int DestroyIcon(IntPtr hIcon);


    #endregion

    #region Public Methods
    #region File

    /// <summary>
    /// 获取文件图标
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    public Icon? GetFileIcon(string fileName, bool isSmallIcon)
    {
        return GetFileIcon(fileName, isSmallIcon, out long _);
    }

    /// <summary>
    /// 获取文件图标
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <param name="imageIndex">图标<see cref="ImageList"/>的索引</param>
    /// <returns></returns>
    public Icon? GetFileIcon(string fileName, bool isSmallIcon, out long imageIndex)
    {
        // The error index is set first so that every early return and failed lookup leaves
        // imageIndex at ErrorFileIndex.
        imageIndex = ErrorFileIndex;
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }
        SHFileInfo shFileInfo = new SHFileInfo();
        //指定创建图标的参数  
        SHFileInfoFlags flags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize;
        if (isSmallIcon)
        {
            flags |= SHFileInfoFlags.SmallIcon;
        }
        else
        {
            flags |= SHFileInfoFlags.LargeIcon;
        }
        FileInfo fileInfo = new FileInfo(fileName);
        //扩展名含有exe都取文件图标，方便应用程序个性化桌面图标  
        if (fileInfo.Name.ToUpper().EndsWith(".EXE"))
        {
            // Without UseFileAttributes the shell reads the file itself and gives its own icon;
            // ExeType cannot be combined with the icon flags.
        }
        else
        {
            flags |= SHFileInfoFlags.UseFileAttributes;
        }
        //获取Icon句柄  
        IntPtr value = SHGetFileInfo(fileName, FileAttribute.Normal, ref shFileInfo, (uint)Marshal.SizeOf(shFileInfo), flags);
        Icon? icon = null;
        //存储的成功时  
        if (value.ToInt64() > 0)
        {
            // The icon is cloned so it owns its own handle; the shell handle is destroyed just
            // below and the returned Icon must not depend on it.
            icon = Icon.FromHandle(shFileInfo.hIcon).Clone() as Icon;
            imageIndex = shFileInfo.iIcon.ToInt64();
        }

        //清除图标占用的内存句柄  
        DestroyIcon(shFileInfo.hIcon);
        return icon;
    }
    #endregion

    #region Folder

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    public Icon? GetFolderIcon(bool isSmallIcon)
    {
        return GetFolderIcon(isSmallIcon, out long _);
    }

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <param name="imageIndex">图标<see cref="ImageList"/>的索引</param>
    /// <returns></returns>
    public Icon? GetFolderIcon(bool isSmallIcon, out long imageIndex)
    {
        // The system directory serves as a sample folder so the generic folder icon is returned
        // without a caller-supplied path.
        return GetFolderIcon(Environment.SystemDirectory, isSmallIcon, out imageIndex);
    }

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="folderName">文件夹的路径</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    public Icon? GetFolderIcon(string folderName, bool isSmallIcon)
    {
        return GetFolderIcon(folderName, isSmallIcon, out long _);
    }

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="folderName">文件夹的路径</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <param name="imageIndex">图标<see cref="ImageList"/>的索引</param>
    /// <returns></returns>
    public Icon? GetFolderIcon(string folderName, bool isSmallIcon, out long imageIndex)
    {
        imageIndex = ErrorFolderIndex;
        if (string.IsNullOrEmpty(folderName))
        {
            return null;
        }

        SHFileInfo shFileInfo = new SHFileInfo();
        //指定创建图标的参数  
        SHFileInfoFlags flags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize | SHFileInfoFlags.UseFileAttributes;

        if (isSmallIcon)
        {
            flags |= SHFileInfoFlags.SmallIcon;
        }
        else
        {
            flags |= SHFileInfoFlags.LargeIcon;
        }

        //获取Icon句柄  
        IntPtr hImgSmall = SHGetFileInfo(folderName, FileAttribute.Directory, ref shFileInfo, (uint)Marshal.SizeOf(shFileInfo), flags);
        Icon? icon = null;
        //存储的成功时  
        if (hImgSmall.ToInt64() > 0)
        {
            icon = Icon.FromHandle(shFileInfo.hIcon).Clone() as Icon;
            imageIndex = shFileInfo.iIcon.ToInt64();
        }

        //清除图标占用的内存句柄  
        DestroyIcon(shFileInfo.hIcon);
        return icon;
    }
    #endregion

    #region Driver

    /// <summary>
    /// 获取驱动器图标
    /// </summary>
    /// <param name="driverMark">驱动器标志</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    public Icon? GetDriverIcon(char driverMark, bool isSmallIcon)
    {
        return GetDriverIcon(driverMark, isSmallIcon, out long _);
    }

    /// <summary>
    /// 获取驱动器图标
    /// </summary>
    /// <param name="driverMark">驱动器标志</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <param name="imageIndex">图标<see cref="ImageList"/>的索引</param>
    /// <returns></returns>
    public Icon? GetDriverIcon(char driverMark, bool isSmallIcon, out long imageIndex)
    {
        imageIndex = ErrorDriverIndex;
        // Only the letters a to z and A to Z are accepted; any other character returns null with
        // ErrorDriverIndex.
        if ((driverMark < 'a' || driverMark > 'z') && (driverMark < 'A' || driverMark > 'Z'))
        {
            return null;
        }
        // The letter is upper-cased and made into a root path, e.g. 'c' becomes "C:\".
        string driver = driverMark.ToString().ToUpper() + ":\\";
        SHFileInfo shFileInfo = new SHFileInfo();
        //指定创建图标的参数  
        SHFileInfoFlags flags = SHFileInfoFlags.Icon | SHFileInfoFlags.ShellIconSize | SHFileInfoFlags.UseFileAttributes;

        if (isSmallIcon)
        {
            flags |= SHFileInfoFlags.SmallIcon;
        }
        else
        {
            flags |= SHFileInfoFlags.LargeIcon;
        }

        //获取Icon句柄  
        IntPtr hImgSmall = SHGetFileInfo(driver, FileAttribute.Normal, ref shFileInfo, (uint)Marshal.SizeOf(shFileInfo), flags);
        Icon? icon = null;
        //存储的成功时  
        if (hImgSmall.ToInt64() > 0)
        {
            icon = Icon.FromHandle(shFileInfo.hIcon).Clone() as Icon;
            imageIndex = shFileInfo.iIcon.ToInt64();
        }

        //清除图标占用的内存句柄  
        DestroyIcon(shFileInfo.hIcon);
        return icon;
    }

    #endregion

    #endregion
}
