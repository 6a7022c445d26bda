/*
 * Declares two COM-visible interfaces bound as IDispatch only, so script can call them by name:
 * IBrowserHost lists the host calls open to a page, and IBrowserHostObject hands out that host
 * through one read-only property.
 */
using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.UI
{
    // Host object must be COM visible. The application needs to reference System.Windows.Forms.
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBrowserHost
    {
        void Close();
        void ClosePopup();
        void OpenApprovalPopup(String uuri, String loginUserAuth, String signJSON, String lastleafdeptapproval);
        void SetApprovalLine(String signJSON, Boolean bAgree, Boolean changeCurrent);
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBrowserHostObject
    {
        IBrowserHost BrowserHost { get; }
    }
}
