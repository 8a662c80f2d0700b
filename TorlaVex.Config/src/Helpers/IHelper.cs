namespace TorlaVex.Config.Helpers;

/// <summary>
/// 辅助操作
/// </summary>
public interface IHelper
{

}
