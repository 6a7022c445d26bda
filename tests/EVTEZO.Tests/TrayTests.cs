using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EVTEZO.Client.App.Tray;
using Xunit;

namespace EVTEZO.Tests
{
    public class TrayTests
    {
        [Fact]
        public void NotificationShowsItsMessageStacksAndClosesAfterFading()
        {
            var first = new FrmNotification("정책을 업데이트 했습니다.");
            var second = new FrmNotification("second");
            Assert.True(first.Visible);
            Assert.Equal("정책을 업데이트 했습니다.", first.Controls["LblMessageContent"].Text);
            // A second pop-up takes the next slot, above the first.
            Assert.Equal(("MSG0", "MSG1"), (first.Name, second.Name));
            Assert.True(second.Top < first.Top);

            // The cursor passes over the second's text and leaves the window straight from it.
            var content = second.Controls["LblMessageContent"];
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(content, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0) });
            typeof(Control).GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(content, new object[] { EventArgs.Empty });

            // Fade in, hold for 5 s, fade out: each pop-up closes itself.
            var clock = Stopwatch.StartNew();
            while (!(first.IsDisposed && second.IsDisposed) && clock.Elapsed < TimeSpan.FromSeconds(15))
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.True(first.IsDisposed && second.IsDisposed);
            Assert.InRange(clock.Elapsed.TotalSeconds, 5, 15);
        }
    }
}
