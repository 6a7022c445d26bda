/*
 * Shows a small borderless toast near the bottom right of the primary screen. It slides in while
 * fading in, stays for a delay, then slides out while fading out and closes itself. One timer
 * drives the three Status phases. The mouse handlers set _mouseOver, which pauses the fade-out and
 * snaps the toast back while the cursor is over it. Up to ten toasts stack upward, each taking the
 * first free form name from MSG0 to MSG9 to pick its slot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.App.Tray
{
    internal partial class FrmNotification : System.Windows.Forms.Form
    {
        public enum Status { Wait, Start, Close }

        private Status _status;
        private bool _mouseOver = false;
        private readonly int _x;
        private readonly int _y;
        /// <summary>
        /// Target opacity where the fade-in stops and which the hover snap-back restores.
        /// </summary>
        private readonly double _opacity;
        private readonly int _delayTime;

        public FrmNotification(string message)
        {
            InitializeComponent();

            LblMessageTitle.ForeColor = UIControls.Palette.MESSAGE_TITLE_FOREGROUND;
            LblMessageContent.ForeColor = UIControls.Palette.MESSAGE_CONTENT_FOREGROUND;
            LblMessageContent.Text = message;

            StartPosition = FormStartPosition.Manual;
            FormClosed += FrmNotification_FormClosed;
            MouseLeave += FrmNotification_MouseLeave;
            MouseMove += FrmNotification_MouseMove;

            // Child controls take their own MouseMove and MouseLeave, so each is hooked
            // recursively; this keeps _mouseOver true while the cursor is over a label, and clears
            // it when the cursor leaves the window from one.
            HookMouseMove(Controls);

            _opacity = 0.95;
            _delayTime = 5000;

            string name;
            // Picks the lowest free slot. With Height 83, slot 0 sits 88 pixels above the working
            // area bottom and slot 1 sits 176 above. If all ten names are taken, no branch runs
            // and _x and _y stay 0.
            for (int i = 0; i < 10; i++)
            {
                name = string.Format("MSG{0}", i);

                if (Application.OpenForms[name] == null)
                {
                    Name = name;
                    _x = Screen.PrimaryScreen.Bounds.Right - Width - 5;
                    _y = Screen.PrimaryScreen.WorkingArea.Bottom - (Height * (i + 1)) - (5 * (i + 1));
                    break;
                }
            }

            Opacity = 0;
            // Starts fully transparent and 10 pixels right of the target, so the Start phase
            // slides it left one pixel per tick for 10 ticks.
            Location = new Point(_x + 10, _y);
            _status = Status.Start;
            Show();
            Timer.Start();
        }

        private void FrmNotification_FormClosed(object sender, FormClosedEventArgs e)
        {
            GC.Collect();
        }

        private void FrmNotification_MouseLeave(object sender, EventArgs e)
        {
            _mouseOver = false;
        }

        private void HookMouseMove(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                c.MouseMove += FrmNotification_MouseMove;
                c.MouseLeave += FrmNotification_MouseLeave;
                HookMouseMove(c.Controls);
            }
        }

        private void FrmNotification_MouseMove(object sender, MouseEventArgs e)
        {
            _mouseOver = true;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        
        /// <summary>
        /// Start raises opacity by 0.05 every 15 ms and moves left until the form reaches _x, then
        /// waits for opacity to reach _opacity, about 19 ticks from zero, before switching to Wait.
        /// Wait is a single tick that sets the next interval to _delayTime before Close. Close
        /// fades out and moves right each 15 ms tick, closing at zero opacity; while the mouse is
        /// over the form it restores opacity and position instead.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            switch (_status)
            {
                case Status.Wait:
                    Timer.Interval = _delayTime;
                    _status = Status.Close;
                    break;

                case Status.Start:
                    Timer.Interval = 15;
                    Opacity += 0.05;

                    if (_x < Location.X)
                    {
                        Left--;
                    }
                    else
                    {
                        if (Opacity >= _opacity)
                        {
                            _status = Status.Wait;
                        }
                    }

                    break;

                case Status.Close:
                    Timer.Interval = 15;
                    if (!_mouseOver)
                    {
                        Opacity -= 0.05;
                        Left++;

                        if (Opacity <= 0)
                        {
                            Close();
                        }
                    }
                    else
                    {
                        Opacity = _opacity;
                        Left = _x;
                    }

                    break;
            }
        }
    }
}
