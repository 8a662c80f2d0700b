using System;

namespace TorlaVex.Config.Exceptions;

/// <summary>
/// 特性不存在异常
/// </summary>
public class AttributeNotFoundException : Exception
{
    #region Public Constructors
    /// <summary>
    /// 创建 特性不存在异常 实例
    /// </summary>
    /// <param name="attributeName">特性名称</param>
    public AttributeNotFoundException(string attributeName) : base($"特性'{attributeName}'不存在")
    {
        
    }
    #endregion
}
