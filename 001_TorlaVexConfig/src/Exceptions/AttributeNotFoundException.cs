using System;

namespace TorlaVex.Config.Exceptions
{
    /// <summary>
    /// 属性未找到异常（当反射不到指定的属性的时候会触发此异常）
    /// </summary>
    public class AttributeNotFoundException : Exception
    {
        /// <summary>
        /// Carries only a message, with no inner exception.
        /// </summary>
        public AttributeNotFoundException(string message)
            : base(message)
        { }
    }
}
