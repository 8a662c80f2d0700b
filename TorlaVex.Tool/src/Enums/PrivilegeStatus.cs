/*
 * Lists three load states, Loading, Suc and Fail, each labelled through a Description attribute.
 */
using System.ComponentModel;

namespace TorlaVex.Tool.Enums
{
    /// <summary>
    /// 数据加载类
    /// </summary>
    public enum PrivilegeStatus
    {
        [Description("加载中")]
        Loading = 0,
        [Description("加载成功")]
        Suc = 1,
        [Description("加载失败")]
        Fail = 2
    }
}
