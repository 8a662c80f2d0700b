using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 数据帮助操作
/// </summary>
[DefaultImplementType(typeof(DataHelper))]
public interface IDataHelper : IHelper
{
    #region Public Methods

    /// <summary>
    /// 设置
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key">键</param>
    /// <param name="value">值</param>
    void Set<T>(string key,T value);

    /// <summary>
    /// 获取
    /// </summary>
    /// <typeparam name="T">值类型</typeparam>
    /// <param name="key">key</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns></returns>
    T GetOrDefault<T>(string key,T defaultValue = default);

    /// <summary>
    /// 检查是否存在key
    /// </summary>
    /// <param name="key">key</param>
    bool Has(string key);
    #endregion
}
