/*
 * Paint arguments for an up-down button, passing the drawing surface and clip rectangle unchanged
 * to PaintEventArgs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RalreRio
{
    public class UpDownButtonPaintEventArgs : PaintEventArgs
    {
        public UpDownButtonPaintEventArgs(Graphics graphics, Rectangle clipRect)
            : base(graphics, clipRect)
        {
        }
    }
}
