/*
 * A flat button that draws only a filled background and a thin X in its current colors, skipping
 * text and standard button drawing. The mouse overrides switch BackColor and ForeColor among
 * normal, hover and pressed values. _isHover lets a release restore either the hover or the normal
 * colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.App.Tray.UIControls
{
    internal class CloseButton : Button
    {
        /// <summary>
        /// Set on MouseHover, which fires only after the cursor rests on the button, and cleared on
        /// MouseLeave.
        /// </summary>
        private bool _isHover = false;

        [Category("CloseButton")]
        [Description("버튼 배경 색상.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public Color ButtonBackColorNormal
        {
            get
            {
                return _backColorNormal;
            }
            // Also applies the color at once, so the button shows it before any mouse event.
            set
            {
                _backColorNormal = value;
                this.BackColor = value;
            }
        }
        private Color _backColorNormal = Color.Empty;

        [Category("CloseButton")]
        [Description("버튼 마우스 오버 시 배경 색상.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public Color ButtonBackColorHover { get; set; } = Color.Empty;

        [Category("CloseButton")]
        [Description("버튼 마우스 클릭 시 배경 색상.")]
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public Color ButtonBackColorDown { get; set; } = Color.Empty;

        public CloseButton() : base()
        {
            this.Name = "CloseButton";
            InitializeComponent();
        }

        /// <summary>
        /// Sets defaults from Palette. Property values set after construction, such as the 38x32
        /// size and the colors in FrmNotification's designer code, replace them.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = UIControls.Palette.BUTTON_BACKGROUND_DEFAULT;
            this.ForeColor = UIControls.Palette.BUTTON_FOREGROUND_DEFAULT;
            this.ButtonBackColorNormal = UIControls.Palette.BUTTON_BACKGROUND_DEFAULT;
            this.ButtonBackColorHover = UIControls.Palette.BUTTON_BACKGROUND_HOVER;
            this.ButtonBackColorDown = UIControls.Palette.BUTTON_BACKGROUND_DOWN;
            this.Size = new Size(46, 30);
            this.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Does not call base.OnPaint, so the fill and the cross are all that gets drawn.
            using (SolidBrush brush = new SolidBrush(this.BackColor))
            {
                using (Pen pen = new Pen(this.ForeColor))
                {
                    // The X is a centered 9x9 cross. At 38x32, x = 14.5 and y = 11.5, so the
                    // lines run between (14.5,11.5) and (23.5,20.5).
                    Single x = ((this.Width / 2f) - 4.5f);
                    Single y = ((this.Height / 2f) - 4.5f);

                    e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
                    e.Graphics.DrawLine(pen, x, y, x + 9, y + 9);
                    e.Graphics.DrawLine(pen, x, y + 9, x + 9, y);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            base.BackColor = this.ButtonBackColorDown;
            base.ForeColor = UIControls.Palette.BUTTON_FOREGROUND_DOWN;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Uses _isHover to choose which colors to restore; the background comes from the
            // backing field of ButtonBackColorNormal.
            base.BackColor = (this._isHover) ? this.ButtonBackColorHover : this._backColorNormal;
            base.ForeColor = (this._isHover) ? UIControls.Palette.BUTTON_FOREGROUND_HOVER : UIControls.Palette.BUTTON_FOREGROUND_DEFAULT;
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            base.BackColor = this.ButtonBackColorHover;
            base.ForeColor = UIControls.Palette.BUTTON_FOREGROUND_HOVER;
            this._isHover = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            base.BackColor = this._backColorNormal;
            base.ForeColor = UIControls.Palette.BUTTON_FOREGROUND_DEFAULT;
            this._isHover = false;
        }
    }
}
