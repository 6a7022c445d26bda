using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Button with centred text, whose background follows normal, hover, press and disabled colors.
    /// </summary>
    class TextButton: Button
    {
        private bool _isHover;

        [System.ComponentModel.Category("TextButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "0, 111, 198")]
        [System.ComponentModel.Description("버튼 배경 색상.")]
        public Color ButtonBackColorNormal
        {
            get => _backColorNormal;
            set
            {
                _backColorNormal = value;
                // Also sets BackColor so a new normal color shows at once; the other color setters
                // only repaint.
                BackColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("TextButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "51, 140, 209")]
        [System.ComponentModel.Description("버튼 마우스 오버 시 배경 색상.")]
        public Color ButtonBackColorHover
        {
            get => _backColorHover;
            set
            {
                _backColorHover = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("TextButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "0, 89, 158")]
        [System.ComponentModel.Description("버튼 마우스 클릭 시 배경 색상.")]
        public Color ButtonBackColorDown
        {
            get => _backColorDown;
            set
            {
                _backColorDown = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("TextButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "LightGray")]
        [System.ComponentModel.Description("버튼 비활성 시 배경 색상.")]
        public Color ButtonBackColorDisabled
        {
            get => _backColorDisabled;
            set
            {
                _backColorDisabled = value;
                Invalidate();
            }
        }

        private Color _backColorNormal = Color.Empty;
        private Color _backColorHover = Color.Empty;
        private Color _backColorDown = Color.Empty;
        private Color _backColorDisabled = Color.Empty;

        public TextButton()
        {
            Name = "TextButton";

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            BackColor = Palette.BUTTON_BACKGROUND_DEFAULT;
            ForeColor = Palette.BUTTON_FOREGROUND_DEFAULT;
            ButtonBackColorNormal = Palette.BUTTON_BACKGROUND_DEFAULT;
            ButtonBackColorHover = Palette.BUTTON_BACKGROUND_HOVER;
            ButtonBackColorDown = Palette.BUTTON_BACKGROUND_DOWN;
            ButtonBackColorDisabled = Palette.BUTTON_BACKGROUND_DISABLED;

            Size = new System.Drawing.Size(90, 26);

            ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Disabled state is drawn with the disabled color regardless of BackColor, so hover or
            // press colors left over from before disabling are not shown.
            if (Enabled)
            {
                using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
                {
                    using (Pen foregroundPen = new Pen(ForeColor))
                    {
                        // Fills the whole area because base.OnPaint is not called, which also
                        // hides the default border and focus rectangle.
                        e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);

                        if (Text != null)
                        {
                            using (SolidBrush fontBrush = new SolidBrush(ForeColor))
                            {
                                using (StringFormat textAlign = new StringFormat(StringFormatFlags.NoWrap))
                                {
                                    textAlign.LineAlignment = StringAlignment.Center;
                                    textAlign.Alignment = StringAlignment.Center;
                                    // Width / 2 and Height / 2 are integer divisions, so on odd
                                    // sizes the text centre moves half a pixel left or up.
                                    e.Graphics.DrawString(Text, Font, fontBrush, Width / 2, Height / 2, textAlign);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Disabled text keeps the normal foreground color; only the background marks the
                // state.
                using (SolidBrush backgroundBrush = new SolidBrush(ButtonBackColorDisabled))
                {
                    using (Pen foregroundPen = new Pen(ForeColor))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);

                        if (Text != null)
                        {
                            using (SolidBrush fontBrush = new SolidBrush(ForeColor))
                            {
                                using (StringFormat textAlign = new StringFormat(StringFormatFlags.NoWrap))
                                {
                                    textAlign.LineAlignment = StringAlignment.Center;
                                    textAlign.Alignment = StringAlignment.Center;
                                    e.Graphics.DrawString(Text, Font, fontBrush, Width / 2, Height / 2, textAlign);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These handlers change BackColor even when disabled, but painting uses the disabled color
        /// then, so it has no visible effect.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            BackColor = _backColorDown;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            BackColor = _isHover ? _backColorHover : _backColorNormal;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            BackColor = _backColorHover;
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
