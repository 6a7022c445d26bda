using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

namespace EVTEZO.Client.App.UI.Lib
{
    /// <summary>Internet Explorer 유틸리티</summary>
    public sealed class IEUtil: IDisposable
    {
        /// <summary>
        /// This hidden control's about:blank document is the opener for every popup; it is never
        /// shown itself.
        /// </summary>
        private readonly WebBrowser _web;
        private Uri _blankUri;
        private HtmlWindow _window;

        /// <summary>IE 창 옵션</summary>
        public IEWindowOptions WindowOptions { get; set; }

        /// <summary>생성자</summary>
        public IEUtil()
        {
            _blankUri = new Uri("about:blank");
            _web = new WebBrowser
            {
                Url = _blankUri,
                IsWebBrowserContextMenuEnabled = false,
                ScriptErrorsSuppressed = true
            };

            // Defaults here turn every bar off, overriding the all-on defaults of IEWindowOptions;
            // ChannelMode and Status stay off.
            WindowOptions = new IEWindowOptions
            {
                Addressbar = false,      // Use Address Bar
                Directories = false,     // Show Favorites Button
                Location = false,        // Show the Location for Web Pages
                Menubar = false,         // Use Menu Bar
                Resizable = false,       // Customize dialog window size
                Scrollbars = false,      // Use Scroll Bars
                Titlebar = false,        // Use Title Bar
                Toolbar = false          // Use Toolbar Button
            };
        }

        /// <summary>IE가 닫혀 있는 여부</summary>
        /// <returns></returns>
        public bool IsClosed()
        {
            // A null _window means no popup has been opened since construction or Dispose.
            return _window == null || _web.Handle == IntPtr.Zero;
        }

        /// <summary>IE 창에 포커스</summary>
        public void SetForegroundPopup()
        {
            if(!IsClosed())
                NativeMethods.SetForegroundWindow(_web.Handle);
        }

        /// <summary>주어진 URI를 IE에서 연다</summary>
        /// <param name="uri"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="top"></param>
        /// <param name="left"></param>
        public void OpenWeb(Uri uri, int width = 0, int height = 0, int top = 0, int left = 0)
        {
            try
            {
                // Only one popup is tracked; an open one is closed before the next, so _window
                // always refers to the latest.
                if(!IsClosed())
                    _window.Close();

                // The size and position arguments overwrite the shared WindowOptions on every
                // call, so values set there beforehand are lost.
                WindowOptions.Width = width;
                WindowOptions.Height = height;
                WindowOptions.Left = left;
                WindowOptions.Top = top;

                // The features string from WindowOptions decides popup chrome; width and height
                // below 100 become 0 there, so the default zeros leave the size to the browser.
                _window = _web.Document.Window.Open(uri, "_blank", WindowOptions.ToString(), false);
                NativeMethods.SetForegroundWindow(_web.Handle);
            }
            catch(Exception e)
            {
                // Any failure is shown to the user, and no popup is tracked any more, since the
                // old one may have just been closed.
                _window = null;
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>IE를 최대화된 창으로 연다</summary>
        /// <param name="uri"></param>
        public static void OpenIE(Uri uri)
        {
            if(uri == null)
                throw new ArgumentNullException("uri");

            Process process;

            // Disposing the Process object releases only the handle; the started browser keeps
            // running.
            using(process = new Process())
            {
                process.StartInfo.FileName = "IExplore.exe";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                // The whole URI text is passed as the single command-line argument.
                process.StartInfo.Arguments = uri.ToString();

                process.Start();

                // MainWindowHandle may still be zero right after Start if the browser window is
                // not created yet.
                NativeMethods.SetForegroundWindow(process.MainWindowHandle);
            }
        }

        #region IDisposable 구현

        public void Dispose()
        {
            _blankUri = null;
            _window = null;

            if(_web != null)
            {
                try
                {
                    // Exceptions from disposing the control are swallowed so Dispose itself never
                    // throws.
                    _web.Dispose();
                }
                catch(Exception)
                {
                }
            }
        }

        #endregion

    }

    /// <summary>IE 팝업 옵션</summary>
    public class IEWindowOptions
    {
        /// <summary>
        /// One builder is reused per instance, so ToString is not safe to call from several threads
        /// at once.
        /// </summary>
        private readonly StringBuilder _sb;

        /// <summary>Addressbar 여부</summary>
        public bool Addressbar { get; set; } = true;

        /// <summary>ChannelMode 여부</summary>
        public bool ChannelMode { get; set; }
        
        /// <summary>Directories 여부</summary>
        public bool Directories { get; set; } = true;

        /// <summary>Height</summary>
        public int Height { get; set; } = 100;

        /// <summary>Left 위치</summary>
        public int Left { get; set; }

        /// <summary>Location 여부</summary>
        public bool Location { get; set; } = true;

        /// <summary>Menubar 여부</summary>
        public bool Menubar { get; set; } = true;

        /// <summary>Resizable 여부</summary>
        public bool Resizable { get; set; } = true;

        /// <summary>Scrollbars 여부</summary>
        public bool Scrollbars { get; set; } = true;

        /// <summary>Status 여부</summary>
        public bool Status { get; set; }

        /// <summary>Titlebar 여부</summary>
        public bool Titlebar { get; set; } = true;

        /// <summary>Top 위치</summary>
        public int Top { get; set; }

        /// <summary>Toolbar 여부</summary>
        public bool Toolbar { get; set; } = true;

        /// <summary>Width</summary>
        public int Width { get; set; } = 100;

        /// <summary>생성자</summary>
        public IEWindowOptions()
        {
            _sb = new StringBuilder(200);
        }

        /// <summary>Window Open 메서드의 세 번째 인수(features)에 해당하는 문자열을 구성해 반환</summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Remove clears the shared builder first, so repeated calls never accumulate text from
            // an earlier call.
            _sb.Remove(0, _sb.Length).AppendFormat("addressbar={0},", Addressbar ? "1" : "0")
                                     .AppendFormat("channelmode={0},", ChannelMode ? "1" : "0")
                                     .AppendFormat("directories={0},", Directories ? "1" : "0")
                                     .AppendFormat("location={0},", Location ? "1" : "0")
                                     .AppendFormat("menubar={0},", Menubar ? "1" : "0")
                                     .AppendFormat("resizable={0},", Resizable ? "1" : "0")
                                     .AppendFormat("scrollbars={0},", Scrollbars ? "1" : "0")
                                     .AppendFormat("status={0},", Status ? "1" : "0")
                                     .AppendFormat("titlebar={0},", Titlebar ? "1" : "0")
                                     .AppendFormat("toolbar={0},", Toolbar ? "1" : "0")
                                     .AppendFormat("top={0},", (Top < 1) ? 0 : Top)
                                     .AppendFormat("left={0},", (Left < 1) ? 0 : Left)
                                     .AppendFormat("width={0},", (Width < 100) ? 0 : Width)
                                     .AppendFormat("height={0}", (Height < 100) ? 0 : Height);
            return _sb.ToString();
        }
    }
}
