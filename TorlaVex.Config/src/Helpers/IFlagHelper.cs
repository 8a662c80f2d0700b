using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 标记帮助操作
/// </summary>
[DefaultImplementType(typeof(FlagHelper))]
public interface IFlagHelper : IHelper
{
    #region Public Properties
    /// <summary>
    /// 标记的目录
    /// </summary>
    string FlagDirectory { get; }

    #endregion

    #region Public Methods

    /// <summary>
    /// 设置标记
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns></returns>
    bool SetFlag(string name);

    /// <summary>
    /// 移除标记
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns></returns>
    bool RemoveFlag(string name);

    /// <summary>
    /// 检查是否存在标记
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns></returns>
    bool HasFlag(string name);
    #endregion
}
