/*
 * Pairs a DataPoint with its index, x, y and z positions, width, depth, height, radius and an
 * empty flag. All of these are internal fields with no behavior, left at their defaults by the
 * empty constructor.
 */
using System.Drawing;
using Dundas.Charting.WebControl.Utilities;
namespace Dundas.Olap.WebUIControls {
    public class DataPoint3D {
        internal DataPoint Point;
        internal int index;
        internal double xPosition;
        internal double yPosition;
        internal double zPosition;
        internal float width;
        internal double depth;
        internal double height;
        internal float radius;
        internal bool isEmpty;
        public DataPoint3D() {
        }
    }
}
