/*
 * Base for classes that open UI elements as portal documents and dispose them when the portal
 * tears a document down. The constructor subscribes each instance to the portal's command event.
 * OpenDocument records an element before asking PortalApplication to navigate to it. A later
 * "DocumentContentDisposing" command disposes and forgets the element only if this instance
 * recorded it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.BI.Portal.Common
{
    public abstract class DocumentLoader
    {
        private List<UIElement> UIDocuments = null;
        /// <summary>
        /// 门户上下文
        /// </summary>
        public PortalContext Context
        {
            get;
            set;
        }

        public DocumentLoader()
        {
            this.UIDocuments = new List<UIElement>();
            PortalApplication.OnReceiveCommand += new EventHandler<PortalCommandArgs>(PortalApplication_OnReceiveCommand);
        }
        void PortalApplication_OnReceiveCommand(object sender, PortalCommandArgs e)
        {
            this.OnReceiveCommand(sender, e);
            // The subclass hook runs first, before any disposal. The command must carry a
            // "DocumentInstance" parameter, or the indexer throws and InvokeMessage reports the
            // exception.
            if (e.CommandId.Equals("DocumentContentDisposing"))
            {
                this.OnDocumentContentDisposing(e.Parameters["DocumentInstance"]);
            }
        }
        /// <summary>
        /// 在文档实例销毁时，响应本实例的资源释放操作。
        /// </summary>
        /// <param name="documentInstance"></param>
        private void OnDocumentContentDisposing(object documentInstance)
        {
            if (this.UIDocuments.Contains(documentInstance as UIElement))
            {
                if (documentInstance is IDisposable)
                {
                    (documentInstance as IDisposable).Dispose();
                }
                // Dispose runs only for recorded elements that implement IDisposable, but the
                // element is removed from the list either way.
                this.UIDocuments.Remove(documentInstance as UIElement);

            }
        }

        /// <summary>
        /// 子类响应门户通知的机会。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        public virtual void OnReceiveCommand(object source, PortalCommandArgs args)
        {
        }

        /// <summary>
        /// 便于打开文档
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="caption"></param>
        /// <param name="element"></param>
        /// <param name="newWindow"></param>
        protected void OpenDocument(string documentId, string caption, UIElement element, bool newWindow = true)
        {
            // Prevents a duplicate entry when the same element is opened again.
            if (!this.UIDocuments.Contains(element))
                this.UIDocuments.Add(element);
            PortalApplication.NavigatePage(documentId, caption, element, newWindow);
        }
    }
}
