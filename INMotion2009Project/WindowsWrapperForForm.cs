using System;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //Inventor's main window as the owner of the add-in's dialogs.
    public class WindowsWrapperForForm : IWin32Window
    {
        private IntPtr m_hwnd;

        public WindowsWrapperForForm(int _handle)
        {
            // MainFrameHWND comes as an int, and IWin32Window needs it as an IntPtr.
            m_hwnd = new IntPtr(_handle);
        }

        public IntPtr Handle
        {
            get { return m_hwnd; }
        }
    }
}
