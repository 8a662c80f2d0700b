using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 命令帮助操作
/// </summary>
[DefaultImplementType(typeof(ExecuteHelper))]
public interface IExecuteHelper : IHelper
{
    #region Public Methods

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="options">选项</param>
    void Run(string fileName, ExecuteOptions options);

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="arguments">参数</param>
    void Run(string fileName, string? arguments);

    /// <summary>
    /// 执行命令并获取退出码
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="options">选项</param>
    /// <returns></returns>
    int RunAndGetExitCode(string fileName, ExecuteOptions? options);

    /// <summary>
    /// 执行命令并获取退出码
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="arguments">参数</param>
    /// <returns></returns>
    int RunAndGetExitCode(string fileName, string? arguments);

    /// <summary>
    /// 执行命令并获取输出
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="options">选项</param>
    /// <returns></returns>
    string RunAndGetOutput(string fileName, ExecuteOptions? options);

    /// <summary>
    /// 执行命令并获取输出
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="arguments">参数</param>
    /// <returns></returns>
    string RunAndGetOutput(string fileName, string? arguments);
    #endregion
}
