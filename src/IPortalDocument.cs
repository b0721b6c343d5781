using System.Windows;
using System.Windows.Controls;

namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 门户编辑的文档的接口。
    /// 文档的类型有：报表，仪表盘，微博图表，OLAP（SSAS）分析，直连报表，手机查看模板，BI-分析报表-（OLAP + SQL）
    /// </summary>
    public class IPortalDocument
    {
        /// <summary>
        /// 文档id
        /// </summary>
        public string DocumentId { get; set; }
    }
}
