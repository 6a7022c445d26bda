/*
 * Draws a button showing a centred square outline on a background whose color the mouse handlers
 * swap. The constructor loads the normal, hover and pressed colors from the button palette, the
 * handlers copy one of them into BackColor, and OnPaint draws with whatever BackColor holds at
 * that moment. The _isHover flag, set on hover and cleared on leave, decides which color a release
 * returns to.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Title-bar button drawing a small square outline, with hover and press colors from the button
    /// palette.
    /// </summary>
    class MaxButton: Button
    {
        /// <summary>
        /// Set only once OnMouseHover fires, after the system hover delay, so a quick click before
        /// that delay releases to the normal color.
        /// </summary>
        private bool _isHover;

        [System.ComponentModel.Category("MaxButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "0, 111, 198")]
        [System.ComponentModel.Description("버튼 배경 색상.")]
        public Color ButtonBackColorNormal
        {
            get => _backColorNormal;
            set
            {
                // Also sets BackColor so a new normal color shows at once.
                _backColorNormal = value;
                BackColor = value;
            }
        }
        private Color _backColorNormal = Color.Empty;

        /// <summary>
        /// Plain auto-property: changing it repaints nothing until the next hover or release copies
        /// it into BackColor.
        /// </summary>
        [System.ComponentModel.Category("MaxButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "51, 140, 209")]
        [System.ComponentModel.Description("버튼 마우스 오버 시 배경 색상.")]
        public Color ButtonBackColorHover { get; set; } = Color.Empty;

        [System.ComponentModel.Category("MaxButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "0, 89, 158")]
        [System.ComponentModel.Description("버튼 마우스 클릭 시 배경 색상.")]
        public Color ButtonBackColorDown { get; set; } = Color.Empty;

        public MaxButton()
        {
            Name = "MaxButton";

            InitializeComponent();
        }

        /// <summary>
        /// The ButtonBackColorNormal setter writes BackColor again with the same palette color, so
        /// both assignments agree.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            BackColor = Palette.BUTTON_BACKGROUND_DEFAULT;
            ForeColor = Palette.BUTTON_FOREGROUND_DEFAULT;
            ButtonBackColorNormal = Palette.BUTTON_BACKGROUND_DEFAULT;
            ButtonBackColorHover = Palette.BUTTON_BACKGROUND_HOVER;
            ButtonBackColorDown = Palette.BUTTON_BACKGROUND_DOWN;

            Size = new System.Drawing.Size(46, 30);

            ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
            {
                using (Pen foregroundPen = new Pen(ForeColor))
                {
                    // 버튼 표시는 □ 모양
                    var box_x = Width / 2f - 4f;
                    // At the default 46x30 size the 8x8 outline starts at (19, 11.5).
                    var box_y = Height / 2f - 3.5f;

                    // The whole area is filled first because base.OnPaint is not called.
                    e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);

                    e.Graphics.DrawRectangle(foregroundPen, box_x, box_y, 8f, 8f);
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
            // Releasing the mouse returns to the hover color only while the pointer is still over
            // the button.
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
            // Leaving while the button is held also drops the pressed color, since nothing checks
            // whether a mouse button is down.
            BackColor = _backColorNormal;
            _isHover = false;
        }
    }
}
