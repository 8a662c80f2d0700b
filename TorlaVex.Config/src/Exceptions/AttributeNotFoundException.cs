using System;

namespace TorlaVex.Config.Exceptions
{
    /// <summary>
    /// 属性未找到异常（当反射不到指定的属性的时候会触发此异常）
    /// </summary>
    public class AttributeNotFoundException : Exception
    {
        /// <summary>
        /// 创建 特性不存在异常 实例
        /// </summary>
        /// <param name="attributeName">特性名称</param>
        public AttributeNotFoundException(string attributeName)
            : base($"特性'{attributeName}'不存在")
        { }
    }
}
