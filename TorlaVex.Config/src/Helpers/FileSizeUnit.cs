namespace TorlaVex.Config.Helpers;

/// <summary>
/// 文件大小单位
/// </summary>
public enum FileSizeUnit
{
    /// <summary>
    /// 字节(B)
    /// </summary>
    Bytes,

    /// <summary>
    /// 千字节(KB)
    /// </summary>
    KB,

    /// <summary>
    /// 兆(MB)
    /// </summary>
    MB,

    /// <summary>
    /// 吉字节(GB)
    /// </summary>
    GB,

    /// <summary>
    /// 太字节(TB)
    /// </summary>
    TB,

    /// <summary>
    /// 拍字节(PB)
    /// </summary>
    PB
}
