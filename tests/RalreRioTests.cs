using System.Drawing;
using RalreRio;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class RalreRioTests
    {
        [Fact]
        public void HandlerPaintsTheUpDownButtonThroughItsArgs()
        {
            using (var bitmap = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // Only the ClipRectangle from the args is filled, so the right half turns red.
                UpDownButtonPaintEventHandler paint = (sender, e) => e.Graphics.FillRectangle(Brushes.Red, e.ClipRectangle);
                paint(this, new UpDownButtonPaintEventArgs(graphics, new Rectangle(20, 0, 20, 20)));
                graphics.Flush();

                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 10).ToArgb());
                // The left half stays the new bitmap's transparent 0.
                Assert.Equal(0, bitmap.GetPixel(10, 10).ToArgb());
            }
        }
    }
}
