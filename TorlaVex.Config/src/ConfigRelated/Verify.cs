using System;
using System.IO;

namespace TorlaVex.Config.ConfigRelated;

/// <summary>
/// 验证工具
/// </summary>
public static class Verify
{
    #region Public Methods
    /// <summary>
    /// 抛出异常
    /// </summary>
    /// <param name="condition">是否为真时抛出异常</param>
    /// <param name="message">消息文本</param>
    /// <exception cref="Exception"></exception>
    public static void ThrowIf(bool condition,string message)
    {
        if (condition)
        {
            // This throws the base Exception type, so callers can only catch it generically.
            throw new Exception(message);
        }
    }

    /// <summary>
    /// 当出现对象为空时抛出异常
    /// </summary>
    /// <param name="value">对象</param>
    /// <param name="name">对象属性</param>
    /// <exception cref="ArgumentNullException"></exception>
    public static void IsNull(object? value, string name)
    {
        if (value == null)
        {
            // Only the name is passed, so the exception message is the framework's standard
            // null-argument text.
            throw new ArgumentNullException(name);
        }
    }

    /// <summary>
    /// 当出现字符串为null、空或空白字符串时抛出异常
    /// </summary>
    /// <param name="value">字符串</param>
    /// <param name="name">字符串属性</param>
    /// <exception cref="ArgumentException"></exception>
    public static void IsNullOrWhiteSpace(this string? value, string name)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            // The name is passed as the message, not as ParamName, so ParamName on the exception
            // stays null.
            throw new ArgumentException(name);
        }
    }

    /// <summary>
    /// 当出现字符串为null或空时抛出异常
    /// </summary>
    /// <param name="value">字符串</param>
    /// <param name="name">字符串属性</param>
    /// <exception cref="ArgumentException"></exception>
    public static void IsNullOrEmpty(string? value, string name)
    {
        // Whitespace-only strings pass this check; use IsNullOrWhiteSpace to reject them too.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException(name);
        }
    }

    /// <summary>
    /// 检查参数
    /// </summary>
    /// <param name="condition">是否为真时抛出异常</param>
    /// <param name="message">消息文本</param>
    /// <exception cref="ArgumentException"></exception>
    public static void CheckArgument(this bool condition, string message)
    {
        if (condition)
        {
            throw new ArgumentException(message);
        }
    }

    /// <summary>
    /// 检查无效操作状态
    /// </summary>
    /// <param name="isInvalid">是否无效</param>
    /// <param name="message">消息文本</param>
    /// <param name="innerException">内部错误</param>
    /// <exception cref="InvalidOperationException"></exception>
    public static void CheckInvalidOperationState(bool isInvalid,string? message = null,Exception? innerException = null)
    {
        if(isInvalid)
        {
            // Both arguments may be null, in which case the framework's default message is used.
            throw new InvalidOperationException(message,innerException);
        }
    }

    /// <summary>
    /// 文件不存在
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <exception cref="FileNotFoundException"></exception>
    public static void FileNotFound(string path)
    {
        // File.Exists returns false for directories, null, empty or inaccessible paths, so all of
        // those throw here too.
        if(!File.Exists(path))
        {
            throw new FileNotFoundException("文件不存在:" + path);
        }
    }



    #endregion
}
