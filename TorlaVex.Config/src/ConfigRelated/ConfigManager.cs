/*
 * Static entry point that sends every helper request to one lazily built HelperFactory. It can
 * also build an interface's default implementation straight from its
 * DefaultImplementTypeAttribute. The Create… methods forward to the factory's Create and the Get…
 * methods to its Get, so how instances are kept depends on that factory. Registrations made
 * through RegisterHelper go to the same factory instance that later serves the Create and Get
 * calls.
 */
using TorlaVex.Config.Helpers;
using TorlaVex.Config.Helpers.Impls;
using System;
using System.Reflection;

namespace TorlaVex.Config.ConfigRelated;

/// <summary>
/// 配置管理器
/// </summary>
public static class ConfigManager
{
    #region Private Fields

    /// <summary>
    /// Lazy&lt;T&gt; in its default thread-safety mode builds the factory only on first access, so
    /// callers racing on that first access still share one instance.
    /// </summary>
    private static readonly Lazy<IHelperFactory> s_helperFactory = new(() => new HelperFactory());

    #endregion

    #region Public Properties

    /// <summary>
    /// 辅助操作创建工厂
    /// </summary>
    public static IHelperFactory HelperFactory => s_helperFactory.Value;

    #endregion

    #region Public Methods

    /// <summary>
    /// 注册辅助操作类型
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    /// <typeparam name="TImpl">实现类型</typeparam>
    public static void RegisterHelper<TInterface, TImpl>()
        where TInterface : IHelper
        where TImpl : TInterface
    {
        HelperFactory.Register<TInterface, TImpl>();
    }

    /// <summary>
    /// 创建文件下载帮助操作
    /// </summary>
    public static IFileDownloadHelper CreateFileDownloadHelper()
    {
        return HelperFactory.Create<IFileDownloadHelper>();
    }

    /// <summary>
    /// 创建Aes帮助操作
    /// </summary>
    public static IAesHelper CreateAesHelper()
    {
        return HelperFactory.Create<IAesHelper>();
    }

    /// <summary>
    /// 获取快捷方式帮助操作
    /// </summary>
    public static IShortcutHelper GetShortcutHelper()
    {
        return HelperFactory.Get<IShortcutHelper>();
    }

    /// <summary>
    /// 获取命令帮助操作
    /// </summary>
    public static IExecuteHelper GetExecuteHelper()
    {
        return HelperFactory.Get<IExecuteHelper>();
    }

    /// <summary>
    /// 获取文件帮助操作
    /// </summary>
    public static IFileHelper GetFileHelper()
    {
        return HelperFactory.Get<IFileHelper>();
    }

    /// <summary>
    /// 获取系统图标帮助操作
    /// </summary>
    public static ISystemIconHelper GetSystemIconHelper()
    {
        return HelperFactory.Get<ISystemIconHelper>();
    }

    /// <summary>
    /// 获取标记帮助操作
    /// </summary>
    public static IFlagHelper GetFlagHelper()
    {
        return HelperFactory.Get<IFlagHelper>();
    }

    /// <summary>
    /// 获取数据帮助操作
    /// </summary>
    public static IDataHelper GetDataHelper()
    {
        return HelperFactory.Get<IDataHelper>();
    }

    /// <summary>
    /// 创建默认实现
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    /// <returns></returns>
    public static TInterface CreateDefaultImplement<TInterface>()
    {
        var interfaceType = typeof(TInterface);
        // The attribute is looked up on TInterface itself; for example, IAesHelper yields
        // AesHelper.
        var attr = interfaceType.GetCustomAttribute<Attributes.DefaultImplementTypeAttribute>();
        if (attr != null)
        {
            // Activator needs a public parameterless constructor on the implementation type, and
            // the cast throws if that type does not implement TInterface.
            return (TInterface)Activator.CreateInstance(attr.ImplementType);
        }
        else
        {
            // Thrown when TInterface carries no default implementation attribute at all.
            throw new Exceptions.AttributeNotFoundException("DefaultImplementTypeAttribute");
        }
    }

    /// <summary>
    /// 创建默认实现
    /// </summary>
    /// <typeparam name="TInterface">接口类型</typeparam>
    /// <returns></returns>
    public static bool TryCreateDefaultImplement<TInterface>(out TInterface instance)
        
    {
        instance = default;
        try
        {
            // Any failure here, whether a missing attribute, a constructor error or a bad cast, is
            // caught below; instance then keeps its default value and false is returned.
            instance = CreateDefaultImplement<TInterface>();
            return true;
        }
        catch
        {
            return false;
        }
       
    }

    #endregion
}
