/*
 * Paints the progress bar itself: a themed bar background when visual styles are available, then a
 * solid fore-colour fill sized to the progress.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Dalderen
{
	public class NProgressBar : ProgressBar
	{
		public NProgressBar() : base()
		{
			SetStyle(ControlStyles.UserPaint, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var r = e.ClipRectangle;
			// Fill width is the Value/Maximum share of the width, minus the 4-pixel inset; for
			// example, 50 of 100 across 200 pixels gives 96.
			r.Width = (int)(((double)Value / Maximum) * r.Width) - 4;
			if (ProgressBarRenderer.IsSupported) ProgressBarRenderer.DrawHorizontalBar(e.Graphics, e.ClipRectangle);
			r.Height -= 4;
			e.Graphics.FillRectangle(new System.Drawing.SolidBrush(ForeColor), 2, 2, r.Width, r.Height);
		}
	}
}
