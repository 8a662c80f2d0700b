namespace TorlaVex.Config.Helpers;

/// <summary>
/// 辅助操作创建工厂
/// </summary>
public interface IHelperFactory
{
    #region Public Methods

    /// <summary>
    /// 注册辅助操作类型
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    /// <typeparam name="TImpl">实现类型</typeparam>
    void Register<TInterface, TImpl>() where TInterface : IHelper where TImpl : TInterface;

    /// <summary>
    /// 创建辅助处理工具
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    /// <returns></returns>
    TInterface Create<TInterface>() where TInterface : IHelper;

    /// <summary>
    /// 获取辅助操作
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    TInterface Get<TInterface>() where TInterface : IHelper;

    #endregion
}
