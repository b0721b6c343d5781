using System.Windows;
using System.Windows.Controls;

namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 文档界面实现此接口，以提供门户查询编辑状态之用。
    /// </summary>
    public interface IDocumentEditable
    {
        /// <summary>
        /// 查询文档是否已经保存，如果存在没有保存的操作，返回false。
        /// </summary>
        /// <returns>文档是否有更改，如果返回false，表示不允许关闭文档。此方法由门户开发团队调用。</returns>
        bool ConfirmSave();
    }
}
