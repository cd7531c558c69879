/*
 * Defines the callback type for a click on a mark, carrying its location as a Point.
 */
using System.Drawing;

using velnotec.SpeedTrace.TraceProcessing;

namespace App.Ui
{
    public delegate void MarkClickHandler(object sender, EventArgsFactory functionIndex, Point location);
}
