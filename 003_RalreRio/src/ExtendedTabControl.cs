/*
 * Declares the handler signature for up-down button paint events.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace RalreRio
{
    /// <summary>
    /// Handlers receive the raising object and its paint arguments.
    /// </summary>
    public delegate void UpDownButtonPaintEventHandler(object sender, UpDownButtonPaintEventArgs e);
}
