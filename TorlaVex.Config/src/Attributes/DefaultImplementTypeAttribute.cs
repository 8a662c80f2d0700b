using System;
using TorlaVex.Config.ConfigRelated;

namespace TorlaVex.Config.Attributes;

/// <summary>
/// 默认实现类型
/// </summary>
[AttributeUsage(AttributeTargets.Interface)]
public class DefaultImplementTypeAttribute : Attribute
{
    #region Public Properties
    /// <summary>
    /// 实现类型
    /// </summary>
    public Type ImplementType { get; }
    #endregion

    #region Public Constructors
    /// <summary>
    /// 创建 默认实现类型 实例
    /// </summary>
    /// <param name="implementType">实现类型</param>
    public DefaultImplementTypeAttribute(Type implementType)
    {
        // Rejecting null here means CreateDefaultImplement can pass ImplementType to Activator
        // without its own null check.
        Verify.IsNull(implementType, nameof(implementType));
        ImplementType = implementType;
    }
    #endregion
}
