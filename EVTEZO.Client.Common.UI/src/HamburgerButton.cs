using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Self-drawn button showing three horizontal lines, with its background switching between
    /// normal, hover and pressed colors.
    /// </summary>
    class HamburgerButton: Button
    {
        private bool _isHover;

        [System.ComponentModel.Category("HamburgerButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "White")]
        [System.ComponentModel.Description("버튼 배경 색상.")]
        public Color ButtonBackColorNormal {
            get => _backColorNormal;
            // Also sets BackColor so a new normal color shows at once, not only after the next
            // mouse leave.
            set {
                _backColorNormal = value;
                BackColor = value;
            }
        }
        private Color _backColorNormal = Color.Empty;

        [System.ComponentModel.Category("HamburgerButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "219, 235, 251")]
        [System.ComponentModel.Description("버튼 마우스 오버 시 배경 색상.")]
        public Color ButtonBackColorHover { get; set; } = Color.Empty;

        [System.ComponentModel.Category("HamburgerButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "178, 213, 246")]
        [System.ComponentModel.Description("버튼 마우스 클릭 시 배경 색상.")]
        public Color ButtonBackColorDown { get; set; } = Color.Empty;

        public HamburgerButton()
        {
            Name = "HamburgerButton";

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            
            BackColor = Palette.MENU_BACKGROUND_DEFAULT;
            ForeColor = Palette.MENU_FOREGROUND_DEFAULT;
            ButtonBackColorNormal = Palette.MENU_BACKGROUND_DEFAULT;
            ButtonBackColorHover = Palette.MENU_BACKGROUND_HOVER;
            ButtonBackColorDown = Palette.MENU_BACKGROUND_DOWN;
            
            ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
            {
                using (Pen foregroundPen = new Pen(ForeColor))
                {
                    // 버튼 표시는 ≡모양(햄버거 메뉴)
                    var line_x = Width / 2f - 10f;
                    var line_y = Height / 2f;

                    // Filling the whole client area first hides the default Button drawing, since
                    // base.OnPaint is never called.
                    e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);

                    e.Graphics.DrawLine(foregroundPen, line_x, line_y - 4f, line_x + 20f, line_y - 4f);
                    e.Graphics.DrawLine(foregroundPen, line_x, line_y, line_x+20f, line_y);
                    e.Graphics.DrawLine(foregroundPen, line_x, line_y+4f, line_x + 20f, line_y + 4f);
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
            // Releasing the mouse returns to the hover color only if a hover was seen and no leave
            // followed it.
            BackColor = _isHover ? ButtonBackColorHover : _backColorNormal;
        }

        /// <summary>
        /// OnMouseHover fires only after the pointer rests for the system hover time, so the hover
        /// color shows with a short delay, not on entry.
        /// </summary>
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
