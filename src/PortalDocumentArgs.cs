/*
 * Describes a document for save or mobile-publish requests sent through PortalApplication, which
 * hands the object to the utility event handler unchanged. Only the type is fixed at construction.
 * The id, name, description, keywords and save-as flag are set afterwards by the caller and stay
 * null or false until then.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 保存一个文档方法参数
    /// </summary>
    public class PortalDocumentArgs : EventArgs
    {
        /// <summary>
        /// 是否是另存为
        /// </summary>
        public bool IsSaveAs
        {
            get;
            set;
        }

        /// <summary>
        /// 文档ID
        /// </summary>
        public string DocumentID
        {
            get;
            set;
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string DocumentType
        {
            get;
            private set;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string DocumentName
        {
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string DocumentDescription
        {
            get;
            set;
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string DocumentKeywords
        {
            get;
            set;
        }

        /// <summary>
        /// 构造PortalDocumentArgs实例。
        /// </summary>
        /// <param name="documentType">文档类型</param>
        public PortalDocumentArgs(string documentType)
        {
            // A null or empty type is rejected with a plain Exception, so every instance carries a
            // type, and the private setter keeps it unchanged afterwards.
            if (string.IsNullOrEmpty(documentType))
                throw new Exception("文档类型不能为空！");
            this.DocumentType = documentType;
        }
    }
}
