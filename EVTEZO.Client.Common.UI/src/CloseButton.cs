/*
 * Draws a fixed-size close button as a 9-pixel X centered over a solid BackColor fill, and
 * switches that color as the mouse hovers, presses, releases and leaves. A hover flag, set on
 * hover and cleared on leave, decides which color a release restores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Title-bar button drawing an X, with hover and press colors from the close-button palette.
    /// </summary>
    class CloseButton: Button
    {
        /// <summary>
        /// Read only by OnMouseUp to choose between the hover and normal colors.
        /// </summary>
        private bool _isHover;

        [System.ComponentModel.Category("CloseButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "0, 111, 198")]
        [System.ComponentModel.Description("버튼 배경 색상.")]
        public Color ButtonBackColorNormal
        {
            get => _backColorNormal;
            // Also assigns BackColor so the new normal color is painted at once.
            set
            {
                _backColorNormal = value;
                BackColor = value;
            }
        }
        private Color _backColorNormal = Color.Empty;

        [System.ComponentModel.Category("CloseButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "235, 18, 39")]
        [System.ComponentModel.Description("버튼 마우스 오버 시 배경 색상.")]
        public Color ButtonBackColorHover { get; set; } = Color.Empty;

        [System.ComponentModel.Category("CloseButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "241, 112, 122")]
        [System.ComponentModel.Description("버튼 마우스 클릭 시 배경 색상.")]
        public Color ButtonBackColorDown { get; set; } = Color.Empty;

        public CloseButton()
        {
            Name = "CloseButton";

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            BackColor = Palette.BUTTON_BACKGROUND_DEFAULT;
            ForeColor = Palette.BUTTON_FOREGROUND_DEFAULT_CLOSE;
            ButtonBackColorNormal = Palette.BUTTON_BACKGROUND_DEFAULT;
            ButtonBackColorHover = Palette.BUTTON_BACKGROUND_HOVER_CLOSE;
            ButtonBackColorDown = Palette.BUTTON_BACKGROUND_DOWN_CLOSE;

            Size = new System.Drawing.Size(46, 30);

            ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
            {
                using (Pen foregroundPen = new Pen(ForeColor))
                {
                    // 버튼 표시는 X 모양
                    var x = Width / 2f - 4.5f;
                    var y = Height / 2f - 4.5f;

                    // Base painting is never called, so this fill replaces the standard button
                    // face.
                    e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);

                    e.Graphics.DrawLine(foregroundPen, x, y, x + 9f, y + 9f);
                    e.Graphics.DrawLine(foregroundPen, x, y + 9f, x + 9f, y);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            BackColor = ButtonBackColorDown;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing while still hovered returns to the hover color, not the normal one.
            BackColor = _isHover ? ButtonBackColorHover : _backColorNormal;
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            BackColor = ButtonBackColorHover;
            _isHover = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            BackColor = _backColorNormal;
            _isHover = false;
        }
    }
}
