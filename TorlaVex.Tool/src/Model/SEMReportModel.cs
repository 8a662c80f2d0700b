namespace TorlaVex.Tool.Model
{
    /// <summary>
    /// Holds one ad click's campaign identifiers for conversion reports. keywordId and keywordid
    /// are separate properties that differ only in case, so keep them apart when mapping fields.
    /// </summary>
    public class SEMReportModel
    {
        /// <summary>
        /// 下载地址（原始的下载地址）
        /// </summary>
        public string orginUrl { get; set; }
        /// <summary>
        /// 用来拼接的关键字字ID（如360SEM需要拼接这个参数）
        /// </summary>
        public string keywordId { get; set; }

        /// <summary>
        /// 下载的安装包名字
        /// </summary>
        public string downExeName { get; set; }

        /// <summary>
        /// 关键词ID
        /// </summary>
        public string keywordid { get; set; }

        /// <summary>
        /// 单元ID
        /// </summary>
        public string groupid { get; set; }

        /// <summary>
        /// 计划ID
        /// </summary>
        public string planid { get; set; }

        /// <summary>
        /// 创意ID
        /// </summary>
        public string creativeid { get; set; }

        /// <summary>
        /// 360的点击ID
        /// </summary>
        public string qhclickid { get; set; }

        /// <summary>
        /// 推广的页面版本
        /// </summary>
        public string pageVersion { get; set; }
    }
}
