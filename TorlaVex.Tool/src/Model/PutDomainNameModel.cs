/*
 * Carries two separately settable lists of domain names, one per search-marketing channel, with no
 * logic or validation of its own.
 */
using System.Collections.Generic;

namespace TorlaVex.Tool.Model
{
    public class PutDomainNameModel
    {
        /// <summary>
        /// 360sem的域名
        /// </summary>
        public List<string> QH360SEM_DmainNameList { get; set; }

        /// <summary>
        /// 百度sem的域名
        /// </summary>
        public List<string> BDSEM_DmainNameList { get; set; }
    }
}
