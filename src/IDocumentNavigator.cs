/*
 * Implemented by the host as the target of PortalApplication.NavigatePage, showing a UI element as
 * a captioned document page.
 */
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.BI.Portal.Common
{
    public interface IDocumentNavigator
    {

        void NavigatePage(string documentId, string caption, UIElement usercontrol);

        void NavigatePage(string documentId, string caption, UIElement usercontrol, bool newWindow);
    }
}
