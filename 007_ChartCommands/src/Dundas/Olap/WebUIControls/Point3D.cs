namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Point3D structure represents the 3D point 
    /// with X and Y and Z coordinates
    /// </summary>
    public class Point3D
    {
        #region Fields

        System.Drawing.PointF point = new System.Drawing.PointF(0f, 0f);
        float z;

        #endregion

        #region Properties

        /// <summary>
        /// X coordinate of the point
        /// </summary>
        [
#if !SILVERLIGHT
        System.ComponentModel.Bindable(true),
        System.ComponentModel.DefaultValue(0),
        System.ComponentModel.Description("X coordinate of the point.")
#endif
        ]
        public float X
        {
            get
            {
                return this.point.X;
            }
            set
            {
                this.point.X = value;
            }
        }

        /// <summary>
        /// Y coordinate of the point
        /// </summary>
        [
#if !SILVERLIGHT
        System.ComponentModel.Bindable(true),
        System.ComponentModel.DefaultValue(0),
        System.ComponentModel.Description("Y coordinate of the point.")
#endif
        ]
        public float Y
        {
            get
            {
                return this.point.Y;
            }
            set
            {
                this.point.Y = value;
            }
        }

        /// <summary>
        /// Z coordinate of the point
        /// </summary>
        [
#if !SILVERLIGHT
        System.ComponentModel.Bindable(true),
        System.ComponentModel.DefaultValue(0),
        System.ComponentModel.Description("Z coordinate of the point.")
#endif
        ]
        public float Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }

        /// <summary>
        /// PointF structure representing the point 
        /// </summary>
        [
#if !SILVERLIGHT
        System.ComponentModel.Bindable(true),
        System.ComponentModel.DefaultValue(0),
        System.ComponentModel.Description("PointF structure representing the point.")
#endif
        ]
        public System.Drawing.PointF PointF
        {
            get
            {
                return this.point;
            }
            set
            {
                this.point = new System.Drawing.PointF(value.X, value.Y);
            }
        }

        #endregion

        /// <summary>
        /// Point3D structure represents the 3D point 
        /// with X and Y and Z coordinates
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public Point3D(float x, float y, float z)
        {
            this.point = new System.Drawing.PointF (x, y);
            this.z = z;
        }

        /// <summary>
        /// Point3D structure represents the 3D point 
        /// with X and Y and Z coordinates
        /// </summary>
        public Point3D()
        {
        }
    }
}
