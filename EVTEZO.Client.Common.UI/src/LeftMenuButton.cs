using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Left menu entry that stays in the selected color while selected and ignores hover and press
    /// colors then.
    /// </summary>
    internal class LeftMenuButton: Button
    {
        private bool _isSelected;
        private bool _isHover;

        /// <summary>
        /// The page this entry shows when it is selected; the button itself never calls it.
        /// </summary>
        public IContentPage ContentPage { get; set; }

        [System.ComponentModel.Category("LeftMenuButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "White")]
        [System.ComponentModel.Description("버튼 배경 색상")]
        public Color BackColorNormal
        {
            get => _backColorNormal;
            set
            {
                _backColorNormal = value; 
                Invalidate();
            }
        }

        [System.ComponentModel.Category("LeftMenuButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "219, 235, 251")]
        [System.ComponentModel.Description("버튼 배경 색상(마우스 오버)")]
        public Color BackColorHover
        {
            get => _backColorHover;
            set
            {
                _backColorHover = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("LeftMenuButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "178, 213, 246")]
        [System.ComponentModel.Description("버튼 배경 색상(마우스 다운)")]
        public Color BackColorDown
        {
            get => _backColorDown;
            set
            {
                _backColorDown = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("LeftMenuButton")]
        [System.ComponentModel.DefaultValue(typeof(Color), "178, 213, 246")]
        [System.ComponentModel.Description("버튼 배경 색상(선택 됨)")]
        public Color BackColorSelected
        {
            get => _backColorSelected;
            set
            {
                _backColorSelected = value;
                // Repaints the selected color at once only when the button is already selected;
                // otherwise it is used the next time IsSelected is set.
                if (_isSelected)
                {
                    base.BackColor = value;
                }
                Invalidate();
            }
        }

        [System.ComponentModel.Category("LeftMenuButton")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("메뉴 선택됨")]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Selecting uses the selected color and clearing it uses the normal color, even if
                // the pointer is still over the button.
                base.BackColor = value ? _backColorSelected : _backColorNormal;
                // Refresh paints synchronously, so the change is visible before a long page switch
                // that follows.
                Refresh();
            }
        }

        private Color _backColorNormal = Color.Empty;
        private Color _backColorHover = Color.Empty;
        private Color _backColorDown = Color.Empty;
        private Color _backColorSelected = Color.Empty;

        public LeftMenuButton()
        {
            Name = "LeftMenuButton";

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            
            BackColor = Palette.MENU_BACKGROUND_DEFAULT;
            ForeColor = Palette.MENU_FOREGROUND_DEFAULT;
            _backColorNormal = Palette.MENU_BACKGROUND_DEFAULT;
            _backColorHover = Palette.MENU_BACKGROUND_HOVER;
            _backColorDown = Palette.MENU_BACKGROUND_DOWN;
            _backColorSelected = Palette.MENU_BACKGROUND_SELECTED;

            Size = new System.Drawing.Size(150, 40);

            ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
            {
                float x = 0f;
                float y = 0f;
                e.Graphics.FillRectangle(backgroundBrush, 0, 0, Width, Height);
                if (Image != null)
                {
                    e.Graphics.DrawImage(Image, x, y);
                    // The text starts right after the image; the image is drawn at its own size at
                    // the top-left, without scaling or vertical centring.
                    x += Image.Width;
                }

                if (Text != null)
                {
                    using (SolidBrush textBrush = new SolidBrush(ForeColor))
                    {
                        using (StringFormat textAlign = new StringFormat(StringFormatFlags.NoWrap))
                        {
                            textAlign.LineAlignment = StringAlignment.Center;
                            textAlign.Alignment = StringAlignment.Near;
                            // Text is vertically centred on Height/2 and does not wrap, so long
                            // text is clipped at the right edge.
                            e.Graphics.DrawString(Text, Font, textBrush, x+1f, Height/2, textAlign);
                        }
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // While selected, press, release, hover and leave keep the selected color; only the
            // hover flag is still tracked.
            if (!_isSelected)
            {
                BackColor = _backColorDown;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_isSelected)
            {
                BackColor = _isHover ? _backColorHover : _backColorNormal;
            }
        }

        protected override void OnMouseHover(System.EventArgs e)
        {
            base.OnMouseHover(e);
            if (!_isSelected)
            {
                BackColor = _backColorHover;
            }
            _isHover = true;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!_isSelected)
            {
                BackColor = _backColorNormal;
            }
            _isHover = false;
        }
    }
}
