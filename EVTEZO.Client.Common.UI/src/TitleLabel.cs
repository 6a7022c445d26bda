using System.Drawing;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Label that draws only its text from the top-left corner, without background or alignment
    /// handling.
    /// </summary>
    class TitleLabel: Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            if (e != null)
            {
                using (Pen foregroundPen = new Pen(ForeColor))
                {
                    // An empty or null Text draws nothing, and the background is never painted
                    // here.
                    if (!string.IsNullOrEmpty(Text))
                    {
                        using (SolidBrush fontBrush = new SolidBrush(ForeColor))
                        {
                            using (StringFormat textAlign = new StringFormat(StringFormatFlags.NoWrap))
                            {
                                textAlign.LineAlignment = StringAlignment.Near;
                                textAlign.Alignment = StringAlignment.Near;
                                // The StringFormat is not passed, so drawing uses default
                                // alignment with wrapping allowed.
                                e.Graphics.DrawString(Text, Font, fontBrush, 0f, 0f);
                            }
                        }
                    }
                }
            }
        }
    }
}
