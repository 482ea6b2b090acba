/*
 * Serves binary HTTP responses from an ASP.NET page: embedded resource files, PNG slices cut from
 * generated border and button bitmaps, and command icons over a chosen background, or it hands the
 * whole request to an IHttpHandler type named in the query. Render picks the path, and
 * ProcessBlankImage dispatches on whichever fixed query key is present. The static helpers reuse
 * that dispatch offline: GetOrCreateCachedFile checks a shared name map and the disk, then
 * CreateCachedFile runs a fresh page with no response and saves the bytes under a hashed file key.
 * Other helpers resolve the cache root and directory, and extract embedded resources to disk.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Resources;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Page that serves embedded resources and generated images.
    /// </summary>
    public class DundasGetResPage : Page
    {
        #region OnInit

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnInit(EventArgs e)
        {
            // The base initialization runs first, and the cache policy is set before any rendering
            // writes output.
            base.OnInit(e);
            // Responses are cached for 60 minutes, on the server only, and kept apart by one query
            // parameter, so requests that differ only in other parameters share one cached copy.
            Response.Cache.SetMaxAge(TimeSpan.FromMinutes((double)60.00));
            Response.Cache.SetCacheability(HttpCacheability.Server);
            Response.Cache.VaryByParams[StringDecoder.a("ᒓ")] = true;

        }

        #endregion
        #region Static fields and methods

        // Default cache root
        static private string _defaultTempFileDirectory = StringDecoder.a("ᓧᒘᓛᓜᒗᓊᓜᓙᓡ");

        // Mapping between a requested file and the
        // actual generated file name.
        static private Hashtable FilenameMapping
        {
            get
            {
                // The null check sits outside the lock, so the map is created on first use.
                // Writers in GetOrCreateCachedFile lock on the same type object before changing
                // it.
                if (_filenameMapping == null)
                {
                    lock (typeof(DundasGetResPage))
                    {
                        _filenameMapping = new Hashtable();
                    }
                }
                return _filenameMapping;
            }
        }

        // Explicitly set cache root
        static private string _applicationAssemblyFullName = null;

        // Mapping used for generated file names
        static private Hashtable _filenameMapping = null;

        // Resource manager for images and strings
        static private ResourceManager _chartResourceManager = null;


        #region Decoding query string

        /// <summary>
        /// Parses HTTP query string for chart or image generation parameters.
        /// </summary>
        /// 
        override protected void Render(HtmlTextWriter writer)
        {
            // Get page specific query type
            if(Request[StringDecoder.a("ᓌᓕ")] != null)
            {
                // A request with the handler key is passed to another type, and this page writes
                // nothing of its own.
                this.ProcessQueryType();
            }
            // Get generic query type
            else
            {
                // Every other request is an image or file request, written straight to the
                // response stream. The extension that ProcessBlankImage returns is not needed
                // here.
                this.ProcessBlankImage(Request.QueryString, Response.OutputStream, Response);
            }
        }
        #endregion

        #region Process page specific query type

        /// <summary>
        /// Process page specific query type
        /// </summary>
        private void ProcessQueryType()
        {
            // Get query type string
            string queryType = Request[StringDecoder.a("ᓌᓕ")];


            // Execute page specific command if needed
            if (queryType.IndexOf(typeof(DundasGetResPage).Namespace) == -1)
            {
                // A bare type name gets the page's namespace and a fixed separator added in front.
                // A value that already contains the namespace skips this whole block, so nothing
                // is run for it.
                queryType = typeof(DundasGetResPage).Namespace + StringDecoder.a("ᒗ") + queryType;

                // The name has no assembly part, so Type.GetType searches only the calling
                // assembly and mscorlib. It returns null for an unknown name, and then nothing is
                // written.
                Type t = Type.GetType(queryType);
                if ( t != null ) 
                {
                    // Only a public constructor with no parameters qualifies. Without one, ci is
                    // null and the request gets an empty body.
                    ConstructorInfo ci = t.GetConstructor( new Type [] {} );
                    if ( ci != null ) 
                    {
                        IHttpHandler handler = null;
                        try
                        {
                            // A type that is not an IHttpHandler gives null through 'as', so it is
                            // constructed but never asked to process the request.
                            handler = ci.Invoke( new object [] {} ) as IHttpHandler;
                            if ( handler != null ) 
                            {
                                handler.ProcessRequest( this.Context );
                            }
                        }
                        finally
                        {
                            // The finally block disposes the handler even if ProcessRequest
                            // throws, whenever it implements IDisposable.
                            if (handler != null)
                            {
                                if (handler is IDisposable)
                                {
                                    ((IDisposable)handler).Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion // Process page specific query type

        #region Create blank image

        /// <summary>
        /// The first fixed key found decides the output, checked in this order: resource file,
        /// command icon, skinned border slice, button slice. Each branch writes to output and
        /// returns the file extension of what it wrote. When none of the keys is present, an
        /// ArgumentException is thrown and nothing is written.
        /// </summary>
        private string ProcessBlankImage(NameValueCollection parameterValues, Stream output, HttpResponse response)
        {
            string	extension = string.Empty;
            if(parameterValues[StringDecoder.a("ᓛ")] != null)
            {
                extension = ProcessResourceFile(parameterValues, output, response);
            }
            else if(parameterValues[StringDecoder.a("ᓌᓖᓍᓒ")] != null)
            {
                extension = ProcessOlapMapIcons(parameterValues, output, response);
            }
            else if(parameterValues[StringDecoder.a("ᓝᓋᓏᓛ")] != null)
            {
                extension = ProcessSkinnedImage(parameterValues, output, response);
            }
            else if(parameterValues[StringDecoder.a("ᓊᓡᓋᓝ")] != null)
            {
                extension = Buttons(parameterValues, output, response);
            }
            else
            {
                throw new ArgumentException(StringDecoder.a("ᒻᓎᓜᓘᓞᓛᓌᓎᒉᓗᓊᓖᓎᒉᓊᓜᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᒉᒐᓛᒐᒉᓖᓒᓜᓜᓒᓗᓐᒗ"));
            }

            return extension;
        }


        /// <summary>
        /// The image is first saved to a MemoryStream because GDI+ needs a seekable stream to save
        /// a PNG, and a response stream cannot seek. The bytes are then copied to output in one
        /// write.
        /// </summary>
        private void WriteBitmap(Bitmap bmp, Stream output, ImageFormat format)
        {
            // Create a memory stream and write image to it
            using(MemoryStream memoryIO = new MemoryStream())
            {
                bmp.Save(memoryIO,format);

                //Write unchanged image to the given stream
                byte[] buffer = memoryIO.ToArray();
                output.Write(buffer, 0, buffer.Length);
            }
        }

        #endregion // Create blank image

        #region Create PNG image for button code

        /// <summary>
        /// The source bitmap is built with a requested width of 60, and each case copies one
        /// vertical strip of it at full height. The strips run 0–4, 4–16, 16–38 and 38–60, plus the
        /// last four columns, 56–60. A skinCase value that matches no case writes nothing, but the
        /// method still returns the same extension.
        /// </summary>
        private string Buttons(NameValueCollection parameterValues, Stream output, HttpResponse response)
        {
            string	skinCase = parameterValues[StringDecoder.a("ᓊᓡᓋᓝ")];

            // ColorTranslator.FromHtml throws on text it cannot parse. Both background colors
            // default to white, and the mask color defaults to Color.Empty.
            Color	backImageColor = (parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")]) : Color.White;										
            Color	defaultPageColor = (parameterValues[StringDecoder.a("ᓋᓌᓕᓛᓐ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓋᓌᓕᓛᓐ")]) : Color.White;										
            Color	maskColor = (parameterValues[StringDecoder.a("ᓋᓛᓍᓌᓕᓛ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓋᓛᓍᓌᓕᓛ")]) : Color.Empty;	

            // int.Parse throws on text that is not a number. The strip height defaults to 24 and
            // the style to 1.
            int		borderWidth = (parameterValues[StringDecoder.a("ᓑ")] != null) ?
                int.Parse(parameterValues[StringDecoder.a("ᓑ")]) : 24;	
            int		borderStyle = (parameterValues[StringDecoder.a("ᓋᓠᓒᓍᓝᓑ")] != null) ?
                int.Parse(parameterValues[StringDecoder.a("ᓋᓠᓒᓍᓝᓑ")]) : 1;												
            // moveOut is true only when the parameter equals one fixed value exactly. A missing or
            // different value gives false.
            bool	moveOut = (parameterValues[StringDecoder.a("ᓑᓟ")] == StringDecoder.a("ᒚ"));
        
            if(response != null)
            {
                // The content type is set only for a live response. CreateCachedFile passes null,
                // so nothing is set for files written offline.
                response.ContentType = StringDecoder.a("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
            }
            // The using block disposes the source bitmap after whichever strip was copied out of
            // it.
            using(Bitmap bmp = BorderImages.a(new Size(60, borderWidth), backImageColor, 
                defaultPageColor, maskColor, moveOut, borderStyle))
            {

            if(skinCase == StringDecoder.a("ᓕ"))
            {
                // Create a memory stream and write image to it
                using(Bitmap returnBmp = new Bitmap(4, bmp.Height))
                {
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        // This strip covers the first four columns, 0–3, of the source bitmap.
                        g.DrawImage(bmp, 0, 0, new Rectangle(0,0,4,bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }

            }
            else if(skinCase == StringDecoder.a("ᓛ"))
            {
                // Create a memory stream and write image to it
                using(Bitmap returnBmp = new Bitmap(4, bmp.Height))
                {
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        // This strip covers the last four columns, 56–59, of the 60-wide request.
                        g.DrawImage(bmp, 0, 0, new Rectangle(56,0,4,bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }

            }
            else if(skinCase == StringDecoder.a("ᓌ"))
            {
                // Create a memory stream and write image to it
                using(Bitmap returnBmp = new Bitmap(12, bmp.Height))
                {
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        // This strip is 12 columns wide and starts at column 4, so it covers 4–15.
                        g.DrawImage(bmp, 0, 0, new Rectangle(4,0,12,bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }
            }
            else if(skinCase == StringDecoder.a("ᓛᒚ"))
            {
                // Create a memory stream and write image to it
                using(Bitmap returnBmp = new Bitmap(22, bmp.Height))
                {
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        // This strip is 22 columns wide and covers 16–37.
                        g.DrawImage(bmp, 0, 0, new Rectangle(16,0,22,bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }
            }

            else if(skinCase == StringDecoder.a("ᓛᒛ"))
            {
                // Create a memory stream and write image to it
                using(Bitmap returnBmp = new Bitmap(22, bmp.Height))
                {
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        // This strip is 22 columns wide and covers 38–59, the end of the 60-wide
                        // request.
                        g.DrawImage(bmp, 0, 0, new Rectangle(38,0,22,bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }
            }


            }
            // The same extension is returned even when no strip was written.
            return StringDecoder.a("ᒗᓙᓗᓐ");

        }

        #endregion // Create PNG image for button code

        #region Create PNG image for Skinned layout mode

        /// <summary>
        /// Draws a border skin 226 pixels wide and then copies out one of three strips: a left edge
        /// 20 wide, a right edge 26 wide, or a middle 180 wide. Any value other than the two edge
        /// values gives the middle strip. The height comes from the parameter read into borderWidth
        /// and defaults to 40.
        /// </summary>
        private string ProcessSkinnedImage(NameValueCollection parameterValues, Stream output, HttpResponse response)
        {
            string	skinCase = parameterValues[StringDecoder.a("ᓝᓋᓏᓛ")];

            Color	backImageColor = (parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")]) : Color.White;										

            // Enum.Parse ignores case here, and throws ArgumentException for a name that is not a
            // BorderSkinStyle. When the parameter is absent, Emboss is used.
            BorderSkinStyle skinStyle = (parameterValues[StringDecoder.a("ᓜᓝ")] != null) ?
                (BorderSkinStyle)Enum.Parse(typeof(BorderSkinStyle), parameterValues[StringDecoder.a("ᓜᓝ")], true) :
                BorderSkinStyle.Emboss;													


            
            Color	markerColor = (parameterValues[StringDecoder.a("ᓏᓌᓕᓛ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓏᓌᓕᓛ")]) : Color.MidnightBlue;													



            
            // The page color fills the bitmap before the border is drawn, so it shows wherever the
            // skin leaves pixels untouched.
            Color	defaultPageColor = (parameterValues[StringDecoder.a("ᓙᓌᓕᓛ")] != null) ?
                ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓙᓌᓕᓛ")]) : Color.White;										


            int		borderWidth = (parameterValues[StringDecoder.a("ᓑ")] != null) ?
                int.Parse(parameterValues[StringDecoder.a("ᓑ")]) : 40;	


            int		borderStyle = (parameterValues[StringDecoder.a("ᓋᓠᓒᓍᓝᓑ")] != null) ?
                int.Parse(parameterValues[StringDecoder.a("ᓋᓠᓒᓍᓝᓑ")]) : 1;												


            // The chart gets the same style, colors and size as the border drawing below. The
            // drawing call does not receive the chart itself, only _chart.atv.op through the
            // ChartGraphics constructor.
            Chart _chart = new OlapChart();
			
            _chart.BorderSkin.SkinStyle = skinStyle;
            _chart.BorderLineColor = markerColor;
            // The value parsed into borderStyle is used as the border line width, here and again
            // in the drawing call.
            _chart.BorderLineWidth = borderStyle;
            _chart.BorderLineStyle = ChartDashStyle.Solid;
            _chart.BackColor = backImageColor;
            _chart.Width = 226;
            _chart.Height = borderWidth;

            if(response != null)
            {
                response.ContentType = StringDecoder.a("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
            }
            using(MemoryStream memoryIO = new MemoryStream())
            {
                BorderSkinAttributes borderSkin = new BorderSkinAttributes();
                borderSkin.SkinStyle = skinStyle;
                borderSkin.PageColor = defaultPageColor;
                // The drawing rectangle and the bitmap share the same 226 by borderWidth size, so
                // the strip offsets below line up with what was drawn.
                RectangleF chartArea2 = new RectangleF(0, 0, 226, borderWidth);
                Bitmap bmp = new Bitmap(226,borderWidth); 
                try{
                
                    Graphics g = Graphics.FromImage(bmp);
                    g.Clear(defaultPageColor);
				    g.SmoothingMode = SmoothingMode.HighQuality;
                    ChartGraphics cg = new ChartGraphics(_chart.atv.op);
                    cg.Graphics = g;
                    cg.b(  borderSkin , 
                        chartArea2 , 
                        backImageColor , 
                        ChartHatchStyle.None , // BackHatchStyle
                        string.Empty , // BackImage
                        ChartImageWrapMode.Tile , // BackImageWrapMode
                        Color.Empty , // BackImageTransparentColor
                        ChartImageAlign.Center , // BackImageAlign
                        GradientType.None , // BackGradientType
                        Color.Empty , 
                        markerColor ,
                        borderStyle  , 
                        ChartDashStyle.Solid); // BorderDashStyle
                    // The drawing objects are released before cropping. The crops read only from
                    // bmp.
                    cg.Dispose();
                    g.Dispose();
                    if(skinCase == StringDecoder.a("ᓕ"))
                    {
                        // Create a memory stream and write image to it
                        using(Bitmap returnBmp = new Bitmap(20, bmp.Height))
                        {
                            using(Graphics g2 = Graphics.FromImage(returnBmp))
                            {
                                // This strip covers columns 0–19, the left edge.
                                g2.DrawImage(bmp, 0, 0, new Rectangle(0,0,20,bmp.Height),GraphicsUnit.Pixel);
                            }

                            WriteBitmap(returnBmp, output, ImageFormat.Png);
                        }
                    }
                    else if(skinCase == StringDecoder.a("ᓛ"))
                    {
                        // Create a memory stream and write image to it
                        using(Bitmap returnBmp = new Bitmap(26, bmp.Height))
                        {
                            using(Graphics g2 = Graphics.FromImage(returnBmp))
                            {
                                // This strip covers columns 200–225, the last 26 columns of the
                                // 226-wide drawing.
                                g2.DrawImage(bmp, 0, 0, new Rectangle(200,0,26,bmp.Height),GraphicsUnit.Pixel);
                            }

                            WriteBitmap(returnBmp, output, ImageFormat.Png);
                        }
                    }
                    else
                    {
                        // Create a memory stream and write image to it
                        using(Bitmap returnBmp = new Bitmap(180, bmp.Height))
                        {
                            using(Graphics g2 = Graphics.FromImage(returnBmp))
                            {
                                // This strip covers columns 20–199, the 180 columns between the
                                // two edges. The three strips together cover all 226 columns.
                                g2.DrawImage(bmp, 0, 0, new Rectangle(20,0,180,bmp.Height),GraphicsUnit.Pixel);
                            }

                            WriteBitmap(returnBmp, output, ImageFormat.Png);
                        }
                    }
                    

                }
                finally
                {
                    // The finally block releases the full-size bitmap even if drawing or cropping
                    // throws.
                    bmp.Dispose();
                }
            }
            return StringDecoder.a("ᒗᓙᓗᓐ");

        }



        #endregion // Create PNG image for Skinned layout mode

        #region Create PNG for Olap Map Icons 

        /// <summary>
        /// Looks up a command by the parameter value and writes its image flattened onto a solid
        /// background. When FindCommand returns null, no content type is set and nothing is
        /// written, but the extension is still returned.
        /// </summary>
        private string ProcessOlapMapIcons(NameValueCollection parameterValues, Stream output, HttpResponse response)
        {
            string	skinCase = parameterValues[StringDecoder.a("ᓌᓖᓍᓒ")];

            Color	backImageColor = (parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")] != null) ? ColorTranslator.FromHtml(parameterValues[StringDecoder.a("ᓋᓌᓕᓛ")]) : Color.White;
            Chart _chart = new OlapChart();

            Command cmd = _chart.UI.Commands.FindCommand(skinCase);
            if(cmd != null)
            {
                if(response != null)
                {
                    response.ContentType = StringDecoder.a("ᓒᓖᓊᓐᓎᒘᓐᓒᓏ");
                }

                // The cast assumes that GetImage returns a Bitmap. Any other Image type throws
                // InvalidCastException here.
                Bitmap bmp = (Bitmap)cmd.GetImage();
                using(Bitmap returnBmp = new Bitmap(bmp.Width, bmp.Height))
                {
                    // Magenta pixels become transparent. The copy is then drawn over a canvas
                    // already cleared to backImageColor, so those pixels end up in the background
                    // color.
                    bmp.MakeTransparent(Color.Magenta);
                    using(Graphics g = Graphics.FromImage(returnBmp))
                    {
                        g.Clear(backImageColor);
                        g.DrawImage(bmp, 0, 0, new Rectangle(0,0,bmp.Width, bmp.Height),GraphicsUnit.Pixel);
                    }

                    WriteBitmap(returnBmp, output, ImageFormat.Png);
                }
            }
            
            return StringDecoder.a("ᒗᓙᓗᓐ");

        }



        #endregion // Create PNG image for Olap Map Icons 

        #region Create blank image

        /// <summary>
        /// Copies a named embedded resource to output and returns its lower-cased extension. A name
        /// with no extension writes nothing, sets no content type and returns an empty string. A
        /// name with an extension that matches no manifest resource throws ApplicationException.
        /// </summary>
        private string ProcessResourceFile(NameValueCollection parameterValues, Stream output, HttpResponse response)
        {
            string resourceName = parameterValues[StringDecoder.a("ᓛ")];

            // Extract extension
            string extension = Path.GetExtension(resourceName);

            if(extension != null && extension != string.Empty)
            {
                extension = extension.ToLower();
                
                // Set HTTP response content type
                if(response != null)
                {
                    // The extension is looked up by substring in one fixed list, not matched
                    // against its entries one by one. Image extensions get an image content type
                    // built from the extension without its dot, after one fixed replacement.
                    if(StringDecoder.a("ᒗᓓᓙᓐᒤᒗᓓᓙᓎᓐᒤᒗᓐᓒᓏᒤᒗᓙᓗᓐ").IndexOf(extension) != -1)
                    {
                        string imgType = extension.Substring(1).Replace(StringDecoder.a("ᓓᓙᓐ"), StringDecoder.a("ᓓᓙᓎᓐ"));
                        response.ContentType = StringDecoder.a("ᓒᓖᓊᓐᓎᒘ") + imgType;
                    }
                    else if(extension == StringDecoder.a("ᒗᓑᓝᓖ"))
                    {
                        response.ContentType = StringDecoder.a("ᓝᓎᓡᓝᒘᓑᓝᓖᓕ");
                    }
                    else if (Request[StringDecoder.a("ᓌᓝ")] != null)
                    {
                        response.ContentType = parameterValues[StringDecoder.a("ᓌᓝ")];
                    }
                    else
                    {
                        response.ContentType = StringDecoder.a("ᓝᓎᓡᓝᒘᓙᓕᓊᓒᓗ");
                    }
                }


                // Write file to output
                Stream image = OpenEmbeddedResource(resourceName);
                if (image != null) 
                {
                    using(image)
                    {
                        // The whole resource is read with a single Read call into a buffer sized
                        // from the stream length, then written to output.
                        byte[] buffer = new byte[image.Length];
                        image.Read(buffer, 0, buffer.Length);
                        output.Write(buffer, 0, buffer.Length);
                        buffer = null;
                    }
                }
                else
                {
                    throw new ApplicationException(StringDecoder.a("ᒻᓎᓜᓘᓞᓛᓌᓎᒉ") + resourceName + StringDecoder.a("ᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒗ"));
                }
            }
            return extension;
        }

        #endregion // Create blank image

        #region Working with files

        /// <summary>
        /// The method gets a unique fileKey string, which is
        /// based on the cached physical name with added hashcode
        /// and an optional extension.
        /// </summary>
        /// <param name="physicalName">The physical name of a cached file.</param>
        /// <param name="extension">File extension.</param>
        /// <returns>A unique string value.</returns>
        static internal string BuildCacheFileName(string physicalName,string extension)
        {
            // Get name of the application file
            string applicationAssembly = Path.GetFileName(GetCacheRoot());
            
            // The key prefix is the cache root's file name, lower-cased, with one fixed substring
            // removed.
            applicationAssembly = applicationAssembly.ToLower().Replace(StringDecoder.a("ᒗᓊᓜᓙᓡ"),StringDecoder.a(""));


            // Remove any extensions in passed physicalname and store it in imgtype
            string imgType = StringDecoder.a("");

            // Each check runs on the name as the earlier checks left it, so the last suffix that
            // matches sets imgType. Replace removes every occurrence of the suffix, not only the
            // one at the end.
            if(physicalName.EndsWith(StringDecoder.a("ᒙᒗᓐᓒᓏ")))
            {
                imgType = StringDecoder.a("ᒙ");
                physicalName = physicalName.Replace(StringDecoder.a("ᒙᒗᓐᓒᓏ"), StringDecoder.a(""));
            }
            if(physicalName.EndsWith(StringDecoder.a("ᒚᒗᓐᓒᓏ")))
            {
                imgType = StringDecoder.a("ᒚ");
                physicalName = physicalName.Replace(StringDecoder.a("ᒚᒗᓐᓒᓏ"), StringDecoder.a(""));
            }
            if(physicalName.EndsWith(StringDecoder.a("ᓑᓟᒦᒙ")))
            {
                imgType = StringDecoder.a("ᓑᓟᒖᒙ");
                physicalName = physicalName.Replace(StringDecoder.a("ᓑᓟᒦᒙ"), StringDecoder.a(""));
            }
            if(physicalName.EndsWith(StringDecoder.a("ᓑᓟᒦᒚ")))
            {
                imgType = StringDecoder.a("ᓑᓟᒖᒚ");
                physicalName = physicalName.Replace(StringDecoder.a("ᓑᓟᒦᒚ"), StringDecoder.a(""));
            }
            // These three suffixes set imgType but stay in physicalName, so they still count
            // toward the hash.
            if(physicalName.EndsWith(StringDecoder.a("ᓌᓋᓌᒗᓐᓒᓏ")) ||
                physicalName.EndsWith(StringDecoder.a("ᓌᓋᓞᒗᓐᓒᓏ")) ||
                physicalName.EndsWith(StringDecoder.a("ᓌᓋᓖᒗᓐᓒᓏ")))
            {
                imgType = StringDecoder.a("ᒖᓌᓋ");
            }

            
            if(physicalName != string.Empty)
            {
                // The key joins the prefix, a fixed separator, the formatted and lower-cased hash
                // of the name, imgType and the extension. Equal names give equal keys, but
                // different names can share a hash and so share a key.
                return applicationAssembly + StringDecoder.a("ᓈ") + String.Format(StringDecoder.a("ᓤᒙᒣᓁᓦ"), physicalName.GetHashCode()).ToLower()+ imgType +extension;
            }
            else
            {
                // An empty name has no hash part, so every empty name maps to the prefix,
                // separator and extension alone.
                return applicationAssembly + StringDecoder.a("ᓈ") + extension;
            }
        }

        /// <summary>
        /// Saves a temporary file to the disk and returns the file key.
        /// </summary>
        /// <param name="physicalName">The physical name of the cached file.</param>
        /// <param name="tempFilesPath">The directory where the file should be saved to.</param>
        /// <returns>The file key under which this file was saved.</returns>
        static internal string CreateCachedFile(string physicalName,string tempFilesPath)
        {
            // Convert query string to string parameter list
            QueryStringCollection valueList = QueryStringCollection.Parse(physicalName);
            
            // The initial value is always replaced by the extension that ProcessBlankImage
            // returns.
            string extension = StringDecoder.a("ᒗᓙᓗᓐ");

            // Process query string and return file key (file name)
            string fileKey = BuildCacheFileName(physicalName, StringDecoder.a(""));

            // Generate the image and save the stream
            using(MemoryStream imageStream = new MemoryStream())
            {
                // Process request string and get the image stream
                using(DundasGetResPage imagePage = new DundasGetResPage())
                {
                    // A null response makes every branch skip its content type. Exceptions from
                    // the dispatch escape before any file is created.
                    extension = imagePage.ProcessBlankImage(valueList, imageStream, null);
                }

                // The key is built without an extension, and the one returned by the generator is
                // added here. For example, a resource name without an extension leaves the key
                // with no extension at all.
                fileKey += extension;

                // Save image data stream to disk
                using(FileStream file = File.Create(tempFilesPath + fileKey))
                {
                    byte[] imageBuffer = imageStream.ToArray();
                    file.Write(imageBuffer, 0, imageBuffer.Length);
                    imageBuffer = null;
                }
            }

            // Return name of the new file
            return fileKey;

        }

        /// <summary>
        /// True if the page is running. False if not.
        /// </summary>
        static internal bool IsWebContext()
        {
            // True only while an HTTP request is being processed on the current thread context.
            // The cache path helpers use it to choose between server paths and the system temp
            // directory.
            return (HttpContext.Current != null);
        }
        /// <summary>
        /// Unpacks the embedded images into the given temporary directory.
        /// </summary>
        /// <param name="tempFilesPath">Path where the files should be unpacked.</param>
        static internal void ExtractEmbeddedFiles(string tempFilesPath)
        {
            Type type = typeof(DundasGetResPage);
            
            // Filter images which end with
            string []strExtension = StringDecoder.a("ᒗᓐᓒᓏᒕᒗᓙᓗᓐᒕᒗᓓᓙᓐᒕᒗᓓᓙᓎᓐᒕᒗᓊᓜᓙᓡ").Split(new Char [] {','});
            string fileName = string.Empty;
            foreach (string name in type.Assembly.GetManifestResourceNames())
            {
                // Apply image filtering
                bool filter = false;
                foreach(string filterString in strExtension) 
                {
                    if(name.EndsWith(filterString))
                    {
                        filter = true;
                        break;
                    }
                }

                // Unpack manifest resource file to temp images directory
                if(filter)
                {
                    // The namespace and one fixed segment are removed to form the file name, and
                    // File.Create overwrites any file already at that path.
                    fileName = name.Replace(type.Namespace + StringDecoder.a("ᒗᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗ"), StringDecoder.a(""));
                    using(Stream stream = type.Assembly.GetManifestResourceStream( name ))
                    using(FileStream file = File.Create(tempFilesPath + fileName))
                    {
                        // Each resource is read whole, with one Read call sized from the stream
                        // length.
                        byte[] unpackedBuffer = new byte[stream.Length];
                        stream.Read(unpackedBuffer, 0, unpackedBuffer.Length);
                        file.Write(unpackedBuffer, 0, unpackedBuffer.Length);
                        unpackedBuffer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a temporary file (used to hold bitmaps).
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="resourceName"></param>
        static internal void EnsureFileExists(string fileName, string resourceName)
        {
            // Check if the temporary file already exists
            if(!File.Exists(fileName))
            {
                // Get temporary file stream
                Stream memoryStream = OpenEmbeddedResource(resourceName);
                // An existing file is never rewritten. Only a missing file triggers extraction,
                // and a missing resource throws ApplicationException.
                if (memoryStream != null) 
                {
                    // Create a new file
                    using(memoryStream)
                    using(FileStream file = File.Create(fileName))
                    {
                        byte[] unpackedBuffer = new byte[memoryStream.Length];
                        memoryStream.Read(unpackedBuffer, 0, unpackedBuffer.Length);
                        file.Write(unpackedBuffer, 0, unpackedBuffer.Length);
                        unpackedBuffer = null;
                    }
                }
                else
                {
                    throw new ApplicationException(StringDecoder.a("ᒻᓎᓜᓘᓞᓛᓌᓎᒉ") + resourceName + StringDecoder.a("ᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒗ"));
                }
            }
        }

        #endregion // Working with files

        #region Chart helper methods

        // Returns the full name of the mapped file
        static private string UpdateFilenameCache(string key, string tmpDirectory)
        {
            // Get the cache root
            string applicationAssembly = GetCacheRoot();
            
            string fileName = string.Empty;
            if( IsWebContext() )
            {
                // In a web context the path comes from the directory part of the cache root as
                // configured, not from tmpDirectory. Outside it, the mapped key is appended to
                // tmpDirectory.
                fileName = Path.GetDirectoryName(applicationAssembly) + StringDecoder.a("ᒘ") + FilenameMapping[key];
            }
            else
            {
                fileName = tmpDirectory + FilenameMapping[key];
            }

            return fileName;
        }

        /// <summary>
        /// Outside a web context this is the system temp path plus a fixed suffix. Inside one, it
        /// is the directory of the server-mapped cache root plus the same suffix, the path
        /// GetOrCreateCachedFile writes to.
        /// </summary>
        static internal string GetCacheDirectory()
        {
            string tmpDirectory;

            if(!IsWebContext())
            {
                tmpDirectory = Path.GetTempPath() + StringDecoder.a("ᓅ");
            }
            else
            {
                tmpDirectory = Path.GetDirectoryName(GetAbsoluteUncTempDirectory()) + StringDecoder.a("ᓅ");
            }

            return tmpDirectory;
        }

        /// <summary>
        /// This differs from GetCacheDirectory in a web context: it takes the directory of the
        /// unmapped cache root and appends a different fixed character.
        /// </summary>
        static internal string GetDefaultCacheDirectory()
        {
            // Directory where the temporary files are stored
            string tempFilesPath = string.Empty;
            if(!IsWebContext())
            {
                tempFilesPath = Path.GetTempPath() + StringDecoder.a("ᓅ");
            }
            else
            {
                tempFilesPath = Path.GetDirectoryName(GetCacheRoot()) + StringDecoder.a("ᒘ");
            }
            
            return tempFilesPath;
        }

        // Returns the URL of a resource or of a cached generated image
        static internal string ResolveImageUrl(string physicalName)
        {
            // a bare name is the resource itself; "page?name=value" is read from its query part
            QueryStringCollection valueList = QueryStringCollection.Parse(physicalName.Substring(physicalName.IndexOf('?') + 1));
            // When physicalName has no '?', IndexOf returns -1 and Substring(0) parses the whole
            // string. For example, "a?b=1" without the resource key gives a null name and falls
            // through to the cached-file path.
            string resourceName = physicalName.IndexOf('=') < 0 ? physicalName : valueList[StringDecoder.a("ᓛ")];
            if(string.IsNullOrEmpty(resourceName))
            {
                return GetOrCreateCachedFile(physicalName);
            }

            // Resource names are turned into a handler URL under a fixed prefix, so no file is
            // written for them.
            return ChartHttpHandler.GetChartImageUrl(StringDecoder.a("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗ") + resourceName, null);
        }

        // Returns actual temporary cached file path
        static internal string GetOrCreateCachedFile(string physicalName)
        {
            GetCacheRoot();

            // Get temp directory path
            string tmpDirectory = string.Empty;
            if(!IsWebContext())
            {
                tmpDirectory = Path.GetTempPath() + StringDecoder.a("ᓅ");
            }
            else
            {
                tmpDirectory = Path.GetDirectoryName(GetAbsoluteUncTempDirectory()) + StringDecoder.a("ᓅ");
            }

            // A cached entry is reused only when it is in the map and its file still exists. A
            // deleted file causes the image to be generated again under the same kind of key.
            if( FilenameMapping.ContainsKey(physicalName) &&
                File.Exists( tmpDirectory + FilenameMapping[physicalName] ) )
            {
                return UpdateFilenameCache(physicalName, tmpDirectory);
            }
            
            // Create a new stream, draw the image and save the stream
            string newFileKey = CreateCachedFile(physicalName, tmpDirectory);

            // Remove followed by Add replaces any stale entry without Add throwing on a duplicate
            // key. Two requests that race past the existence check can both generate the file, and
            // the last one to write keeps its key.
            lock (typeof(DundasGetResPage))
            {
                FilenameMapping.Remove(physicalName);
                FilenameMapping.Add(physicalName, newFileKey);
            }

            return UpdateFilenameCache(physicalName, tmpDirectory);
        }

        // Returns the cache root
        static internal string GetCacheRoot()
        {
            // The explicitly set root takes precedence, then the application setting, then the
            // built-in default.
            if(_applicationAssemblyFullName != null)
            {
                return _applicationAssemblyFullName;
            }

            if( ConfigurationSettings.AppSettings[StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒻᓎᓜᓘᓞᓛᓌᓎᒱᓊᓗᓍᓕᓎᓛ")] != null  )
            {
                return ConfigurationSettings.AppSettings[StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒻᓎᓜᓘᓞᓛᓌᓎᒱᓊᓗᓍᓕᓎᓛ")];
            }

            return _defaultTempFileDirectory;
        }

        // Returns the physical path of the cache root
        static private string GetAbsoluteUncTempDirectory()
        {
            if( HttpContext.Current != null )
            {
                // Server.MapPath turns the virtual cache root into a physical path. Without a
                // request context, the root is returned unmapped.
                return HttpContext.Current.Server.MapPath( GetCacheRoot() );
            }

            return GetCacheRoot();
        }

        static internal void ResetState()
        {
        }

        #endregion // Chart helper methods

        #region Chart Picture Resource Management

        /// <summary>
        /// Resource manager for chart pictures and script files
        /// </summary>
        static internal ResourceManager GetResourceManager()
        {
            // Created once and shared by every caller. The null check sits outside the lock, and
            // IgnoreCase makes resource lookups ignore case.
            if (_chartResourceManager == null)
            {
                lock (typeof(DundasGetResPage))
                {
                    _chartResourceManager = new ResourceManager(typeof(DundasGetResPage).Namespace + StringDecoder.a("ᒗᒻᓎᓜᓘᓞᓛᓌᓎᓜ"), typeof(DundasGetResPage).Assembly);
                    _chartResourceManager.IgnoreCase = true;
                }
            }
            return _chartResourceManager;
        }

        /// <summary>
        /// Returns a stream with the data of an embedded resource.
        /// </summary>
        /// <param name="name">Picture resource name.</param>
        /// <returns>The stream with resource data.</returns>
        static internal Stream OpenEmbeddedResource(string name)
        {
            Type type = typeof(DundasGetResPage);
            // The manifest name joins the page's namespace, a fixed segment and the given name.
            // GetManifestResourceStream returns null when no such resource exists, and every
            // caller checks for that.
            string resourceName = String.Format(StringDecoder.a("ᓤᒙᓦᒗᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓤᒚᓦ"), type.Namespace, name);
            return type.Assembly.GetManifestResourceStream( resourceName );
        }

        #endregion // Chart Picture Resource Management

        #endregion // Static fields and methods
    }
}
