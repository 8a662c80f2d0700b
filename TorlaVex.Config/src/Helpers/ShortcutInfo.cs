namespace TorlaVex.Config.Helpers
{
    /// <summary>
    /// 快捷方式信息
    /// Shortcut info
    /// </summary>
    public class ShortcutInfo
    {
        /// <summary>
        ///目标路径
        /// 快捷方式指向的目标路径
        /// Target path in shortcut
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// 快捷方式路径
        /// Shortcut path
        /// </summary>
        public string ShortcutPath { get; set; }

        /// <summary>
        /// 快捷方式图标
        /// Shortcut icon
        /// </summary>
        public string IconLocation { get; set; }

        /// <summary>
        /// 快捷方式描述
        /// Shortcut description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 工作目录
        /// Working directory of shortcut
        /// </summary>
        public string WorkingDirectory { get; set; }
    }
}
