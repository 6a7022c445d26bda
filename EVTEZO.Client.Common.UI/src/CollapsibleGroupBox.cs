using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace EVTEZO.Client.Common.UI
{
    internal delegate void CollapseBoxClickedEventHandler(object sender);

    /// <summary>
    /// Group box with a +/- box before its caption; collapsing hides the contents and leaves only
    /// the caption row.
    /// </summary>
    class CollapsibleGroupBox : GroupBox
    {
        private const int CollapsedHeight = 20;
        private const string CaptionIndent = "     ";

        private readonly Rectangle _toggleRect = new Rectangle(8, 2, 11, 11);
        private bool _collapsed;
        private Size _fullSize;

        /// <summary>
        /// Raised after a click on the box has toggled the group box.
        /// </summary>
        public event CollapseBoxClickedEventHandler CollapseBoxClickedEvent;

        /// <summary>
        /// Expanding returns to the size the box had before it was collapsed.
        /// </summary>
        public void ToggleCollapsed(bool collapsed)
        {
            ToggleCollapsed(collapsed, _collapsed ? _fullSize : Size);
        }

        /// <summary>
        /// fullSize is the size the box takes when expanded, now or later.
        /// </summary>
        public void ToggleCollapsed(bool collapsed, Size fullSize)
        {
            _fullSize = fullSize;
            _collapsed = collapsed;

            foreach (Control control in Controls)
            {
                control.Visible = !collapsed;
            }

            Size = collapsed ? new Size(fullSize.Width, CollapsedHeight) : fullSize;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left && _toggleRect.Contains(e.Location))
            {
                ToggleCollapsed(!_collapsed);
                CollapseBoxClickedEvent?.Invoke(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The caption is drawn indented so the box sits in front of it.
            GroupBoxRenderer.DrawGroupBox(e.Graphics, ClientRectangle, CaptionIndent + Text, Font,
                Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);

            using (var back = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(back, _toggleRect);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, _toggleRect);

            var middleY = _toggleRect.Top + (_toggleRect.Height / 2);
            var middleX = _toggleRect.Left + (_toggleRect.Width / 2);
            e.Graphics.DrawLine(SystemPens.ControlText, _toggleRect.Left + 2, middleY, _toggleRect.Right - 2, middleY);
            if (_collapsed)
            {
                e.Graphics.DrawLine(SystemPens.ControlText, middleX, _toggleRect.Top + 2, middleX, _toggleRect.Bottom - 2);
            }
        }
    }
}
