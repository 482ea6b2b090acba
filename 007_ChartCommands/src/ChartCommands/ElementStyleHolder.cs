/*
 * Holds a caption and an OlapGridElementStyle whose ID always stays at one fixed value. The
 * constructor creates the style with that ID, and SetElementStyle overwrites any other ID on a
 * style that is passed in. Dispose releases the style.
 */
using System;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    class ElementStyleHolder : IDisposable
    {
        private string caption = string.Empty;

        private Dundas.Olap.WebUIControls.OlapGridElementStyle elementStyle;

        public ElementStyleHolder()
        {
            this.elementStyle = new Dundas.Olap.WebUIControls.OlapGridElementStyle(StringDecoder.Decode("ᒽᓒᓝᓕᓎ"));
        }

        ~ElementStyleHolder()
        {
            this.Dispose(false);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetCaption()
        {
            return this.caption;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetCaption(string value)
        {
            this.caption = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Dundas.Olap.WebUIControls.OlapGridElementStyle GetElementStyle()
        {
            return this.elementStyle;
        }

        /// <summary>
        /// The style passed in is changed in place, so the caller's own object also ends up with
        /// the fixed ID.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetElementStyle(Dundas.Olap.WebUIControls.OlapGridElementStyle value)
        {
            this.elementStyle = value;
            if ((this.elementStyle.ID != StringDecoder.Decode("ᒽᓒᓝᓕᓎ")))
            {
                this.elementStyle.ID = StringDecoder.Decode("ᒽᓒᓝᓕᓎ");
            }

        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path does nothing. After Dispose(true), both GetElementStyle and
        /// GetCaption return null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.elementStyle != null)
                {
                    this.elementStyle.Dispose();
                }
                this.elementStyle = null;
                this.caption = null;
            }
        }

    }

}
