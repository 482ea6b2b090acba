/*
 * Serves chart-related content over HTTP and builds the URLs that point at it: stored chart
 * images, command icons, embedded resources, gradient and hatch swatches, page-frame slices,
 * rounded icon and styled image fragments, an upload dialog and zoom callback output.
 * ProcessRequest checks a fixed sequence of query keys and hands the request to the first handler
 * whose key is present. The static constructor reads configuration once, detecting whether the
 * handler is registered and building the shared StorageSettings, then PrepareSessionDirectory
 * claims a per-instance slot. Each Get...Url method either returns a handler URL carrying its
 * parameters (when registered) or renders a file into a resolved cache directory, named from a
 * hash of those parameters, and returns that file's URL. Both paths call the same Write... method,
 * so handler responses and cached files contain the same bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Reflection;
using System.Resources;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Provides HTTP content output for the ASP.NET chart control.
	/// </summary>
	public class ChartHttpHandler : IHttpHandler, IRequiresSessionState
	{
		// Background image of the pager, one of the embedded resources.
		internal const string BackgroundImageUrl = "pagerSprite.png";

		#region Static methods

		// Handler link was found in Web.Config
		private static bool IsHandlerInUse = false;

		/// <summary>
		/// Runs once per AppDomain. The static field initializers below run before this body, so
		/// Settings already holds a default-constructed StorageSettings and SessionDirectoryName
		/// starts empty. The steps must stay in this order, because PrepareSessionDirectory reads
		/// both IsHandlerInUse and the Settings chosen here. An exception thrown here, for example
		/// by StorageSettings validation, surfaces as a TypeInitializationException, and the class
		/// then stays unusable for the rest of the AppDomain.
		/// </summary>
		static ChartHttpHandler()
		{
			// Seeds the key prefix with the hash of the machine name joined to the application's
			// physical path, so cache keys built by BuildCacheKey differ between machines and
			// applications that share one storage.
			SessionDirectoryName = (Environment.MachineName + System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath).GetHashCode().ToString(StringDecoder.Decode("ᓡ"));

			// The as-cast yields null when the section is missing or has another type, which is
			// why null is checked before enumerating the handlers.
			System.Web.Configuration.HttpHandlersSection section = System.Web.Configuration.WebConfigurationManager.GetSection(StringDecoder.Decode("ᓜᓢᓜᓝᓎᓖᒗᓠᓎᓋᒘᓑᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛᓜ")) as System.Web.Configuration.HttpHandlersSection;
			if(section != null)
			{
				foreach(System.Web.Configuration.HttpHandlerAction handler in section.Handlers)
				{
					// Uses a prefix test on the registered type string, so an assembly-qualified
					// suffix after the type name still matches. The loop stops at the first match.
					if (handler.Type.StartsWith(StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒸᓕᓊᓙᒗᓀᓎᓋᒾᒲᒬᓘᓗᓝᓛᓘᓕᓜᒗᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ")))
					{
						IsHandlerInUse = true;
						break;
					}
				}
			}

			// The app setting is read only when the handler is registered and a request is
			// running. If the setting is absent, Settings keeps its default instance: StorageType
			// Memory (enum value 0), empty Url and Directory, and a three-minute timeout.
			if(IsHandlerInUse && HttpContext.Current != null)
			{
				string appSettingsParams = System.Web.Configuration.WebConfigurationManager.AppSettings[StringDecoder.Decode("ᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛ")];
				if(appSettingsParams != null)
				{
					// The string constructor parses and validates at once, so a bad storage
					// configuration fails here, at type initialization, rather than at the first
					// image request.
					Settings = new StorageSettings(appSettingsParams);
				}
			}
			else if(HttpContext.Current == null)
			{
				// outside of a request, use file storage in the temporary folder
				Settings.SetTempFileStorage();
			}
			else
			{
				// by default, use file storage
				Settings.SetDefaultFileStorage();
			}

			// Called last so that it sees the final Settings and IsHandlerInUse values.
			PrepareSessionDirectory();
		}

		private static object syncRoot = new object();
		private static Hashtable resourceWrappers = new Hashtable();
		private static Hashtable resourceFileNames = new Hashtable();
		/// <summary>
		/// Shared by every request and mutated in place by PrepareSessionDirectory. Callers reach
		/// it through CurrentStorage.
		/// </summary>
		private static StorageSettings Settings = new StorageSettings();
		/// <summary>
		/// Overwritten in the static constructor and extended by PrepareSessionDirectory. It feeds
		/// every BuildCacheKey input.
		/// </summary>
		private static string SessionDirectoryName = string.Empty;
		/// <summary>
		/// Appended to the resource URLs from GetChartImageUrl and the border URLs from
		/// GetBorderImageUrl after their encoded state.
		/// </summary>
		private static string UrlSuffix = StringDecoder.Decode("ᒏᓟᓎᓛᒦᒠᒗᒙᒗᒙᒗᒚᒡᒙᒞ");
		/// <summary>
		/// Stays open for the lifetime of the AppDomain. A non-null value marks this instance's
		/// slot as claimed and stops PrepareSessionDirectory from running again.
		/// </summary>
		private static StreamWriter logFile = null;

		/// <summary>
		/// Creates the log file for file storage and, if the first one is taken, 
		/// moves the image storage into a separate subfolder.
		/// </summary>
		private static void PrepareSessionDirectory()
		{
			// Only file storage used through the registered handler during a request needs a slot.
			// The logFile check keeps the method from claiming a second one.
			if(IsHandlerInUse && HttpContext.Current != null && Settings.StorageType == StorageType.File && logFile == null)
			{
				// Tries up to 128 numbered log file names in the storage directory. The writer
				// created for a slot is kept open, so another process trying the same name fails
				// and moves on to the next index. Each running instance therefore claims a
				// distinct i.
				for(int i=0; i<128; i++)
				{
					try
					{
						// Any failure here, such as a name already held open elsewhere or a
						// missing directory, jumps to the catch and the next index.
						logFile = File.CreateText(string.Format(StringDecoder.Decode("ᓤᒙᓦᓍᓌᓒᓈᓌᓗᓝᓛᓈᓤᒚᓦᒗᓝᓡᓝ"), Settings.Directory, i));

						// write access to directory is granted
						logFile.WriteLine(StringDecoder.Decode("ᓍᓞᓗᓍᓊᓜᒉᓌᓑᓊᓛᓝᒉᓒᓘᒉᓌᓘᓗᓝᓛᓘᓕᓕᓎᓛᒉᓏᓒᓕᓎ"));
						// Adds the claimed index between separators to the key prefix, so two
						// instances sharing a directory feed different strings to BuildCacheKey.
						SessionDirectoryName = string.Concat(SessionDirectoryName, StringDecoder.Decode("ᒖ"), i, StringDecoder.Decode("ᒖ"));

						// a later log file gets its own image subfolder
						if(i > 0)
						{
							try
							{
								// Slot 0 keeps the configured directory. Slot i, for example 3,
								// builds a subfolder name from the format with i, so instances
								// never write into each other's folder.
								string directory = string.Format(StringDecoder.Decode("ᓍᓌᓍᓈᓤᒙᓦ"), i);

								// create folder on server if it is not available
								if(!Directory.Exists(Settings.Directory + StringDecoder.Decode("ᒘ") + directory))
								{
									// Creates the subfolder under the configured directory when it
									// is not already there.
									Directory.CreateDirectory(Settings.Directory + directory);
								}

								// overwrite web.config settings
								Settings.Directory = Settings.Directory + directory + StringDecoder.Decode("ᓅ");
								Settings.Url = Settings.Url + directory + StringDecoder.Decode("ᒘ");
							}
							catch(Exception)
							{
								// If the subfolder cannot be prepared, the slot stays claimed and
								// the key prefix stays extended, but Settings keeps pointing at
								// the base folder.
								return;
							}
						}
					}
					catch(Exception)
					{
						// Skips the directory setup and the return, then tries the next index.
						continue;
					}

					// Stops after the first slot that opened successfully.
					return;
				}
				// Reached only when all 128 names failed. A fixed suffix is still appended so the
				// prefix differs from that of an instance that got a numbered slot.
				SessionDirectoryName += StringDecoder.Decode("ᒖᓘᓟᓛᒖ");
			}
		}

		#endregion

		#region Image processing

		/// <summary>
		/// Writes the loading dialog, storing an uploaded file in the image storage.
		/// </summary>
		/// <param name="context">HttpContext object.</param>
		private void UploadControlImage(HttpContext context)
		{
			// The URL passed back to the dialog points at this handler, with the incoming request
			// value URL-encoded into its query.
			string script = GetHandlerBaseUrl() + StringDecoder.Decode("ᓌᓖᓍᓜᒦ") + HttpUtility.UrlEncode(context.Request[StringDecoder.Decode("ᓌᓖᓍᓜ")]);

			// With no posted file, only the dialog is returned, with its script placeholder filled
			// and nothing stored.
			if(context.Request.Files.Count == 0)
			{
				context.Response.Write(Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.LoadDialog.Replace(StringDecoder.Decode("ᒍᒑᓊᓌᓝᓒᓘᓗᒒ"), script));
				return;
			}
			HttpPostedFile customFile = context.Request.Files[0];
			Stream inputStream = customFile.InputStream;
		
			// The buffer is sized from the posted ContentLength, and only the first posted file is
			// read.
			byte[] imageData = new byte[customFile.ContentLength];
			inputStream.Read(imageData, 0, imageData.Length);
			// An empty imageName means the key is built from the session prefix and the fixed
			// extension alone.
			string imageName = BuildCacheKey(StringDecoder.Decode("ᓡᓖᓕ"), string.Empty);
			// A new handler instance stores the bytes under that key, in memory or in a file
			// depending on Settings.
			Settings.CreateImageHandler().Store(Settings, imageName, imageData);

			string result = Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.LoadDialog.Replace(StringDecoder.Decode("ᒍᒑᓊᓌᓝᓒᓘᓗᒒ"), script);
			// Swaps a tag in the dialog markup for one whose attribute carries the
			// HTML-attribute-encoded request value, after a substring inside it has been replaced.
			result = result.Replace(StringDecoder.Decode("ᒥᓋᓘᓍᓢᒧ"), string.Format(StringDecoder.Decode("ᒥᓋᓘᓍᓢᒉᓘᓗᓕᓘᓊᓍᒦᒋᓙᓊᓛᓎᓗᓝᒗᓤᒙᓦᒋᒧᒉ"), HttpUtility.HtmlAttributeEncode(context.Request[StringDecoder.Decode("ᓌᓖᓍᓜ")].Replace(StringDecoder.Decode("ᒬᓑᓊᓛᓝᒬᒫᒗᓌᓊᓕᓕᒑ"), StringDecoder.Decode("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓕᓘᓊᓍᒬᓑᓊᓛᓝᒬᓘᓖᓙᓕᓎᓝᓎᒑ")))));
			// Puts the storage key into the dialog, so the page can later request the uploaded
			// image through OutputImage.
			result = result.Replace(StringDecoder.Decode("ᒍᒑᓏᓒᓕᓎᒒ"), imageName);
			context.Response.Write(result);
		}

		/// <summary>
		/// Outputs an image to the response stream.
		/// </summary>
		/// <param name="context">HttpContext object.</param>
		private void OutputImage(HttpContext context)
		{
			// The key comes straight from the query and is the one produced by
			// SaveChartImageWithRetry or UploadControlImage. Its extension also chooses the
			// content type.
			string imageName = context.Request[StringDecoder.Decode("ᓒ")];
			context.Response.ContentType = GetContentType(imageName);

			byte[] data;
			IImageHandler handler = Settings.CreateImageHandler();
			handler.Retrieve(Settings, imageName, out data);
			// The handler signals a missing key with a null array, which becomes a 404. An empty
			// array falls through both branches and gives an empty 200 response.
			if(data == null)
			{
				context.Response.Status = StringDecoder.Decode("ᒝᒙᒝᒉᒷᓘᓝᒉᒯᓘᓞᓗᓍ");
				context.Response.StatusCode = 404;
			}
			else if(data.Length != 0)
			{
				// Clearing Charset keeps a charset parameter off the binary content type.
				context.Response.Charset = string.Empty;
				context.Response.BinaryWrite(data);
			}
		}

		private IImageHandler GetImageHandler()
		{
			// Each call constructs a new handler instance; see CreateImageHandler.
			IImageHandler handler = Settings.CreateImageHandler();
			return handler;
		}

		internal static bool IsHandlerRegistered()
		{
			return IsHandlerInUse;
		}

		internal static string GetHandlerBaseUrl()
		{
			// The application root virtual path gets a separator appended only when it lacks one,
			// so the separator appears exactly once before the handler path.
			string path = HttpRuntime.AppDomainAppVirtualPath;
			// make sure it ends with '/'
			if(!path.EndsWith(StringDecoder.Decode("ᒘ")))
			{
				path += StringDecoder.Decode("ᒘ");
			}

			return path + StringDecoder.Decode("ᒸᓕᓊᓙᒬᓑᓊᓛᓝᒪᓡᓍᒗᓊᓡᓍᒨ");
		}

        internal static string EncodeState(string data)
        {
            // EncodeState and DecodeState must build the formatter with matching arguments, or
            // deserializing fails. DecodeState returns null when the payload is not a string.
            System.Web.UI.LosFormatter formater = new System.Web.UI.LosFormatter(true, string.Empty);
            using (StringWriter writer = new StringWriter())
            {
                formater.Serialize(writer, data);
                return writer.ToString();
            }
        }

        internal static string DecodeState(string data)
        {
            System.Web.UI.LosFormatter formater = new System.Web.UI.LosFormatter(true, string.Empty);
            return formater.Deserialize(data) as string;
        }

		/// <summary>
		/// Returns the real physical directory, corresponding to the image output URL path.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="directory"></param>
		/// <param name="urlPath"></param>
		private static void ResolvePaths(string url, ref string directory, ref string urlPath)
		{
			// Outside a request the configured storage paths are used. Inside one, both values
			// come from the given URL: its directory part, normalized, becomes the URL path, and
			// that path mapped to disk with a trailing separator becomes the directory.
			directory = Settings.Directory;
			urlPath = Settings.Url;

			if(HttpContext.Current != null)
			{
				urlPath = ChartWebHelpers.NormalizeTrailingSeparator(Path.GetDirectoryName(url));
				directory = ChartWebHelpers.AppendTrailingSeparator(HttpContext.Current.Server.MapPath(urlPath));
			}
		}

		/// <summary>
		/// Retrieves the content type from the file path extension.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <returns>Content type.</returns>
		internal static string GetContentType(string filePath)
		{
			// Path.GetExtension keeps the leading dot. All comparisons below are case-sensitive,
			// so an upper-case extension falls through to the final default.
			string ext = Path.GetExtension(filePath);

			if(string.IsNullOrEmpty(ext))
			{
				return StringDecoder.Decode("ᓝᓎᓡᓝᒘᓙᓕᓊᓒᓗ");
			}
			else if(ext == StringDecoder.Decode("ᒗᓓᓜ"))
			{
				return StringDecoder.Decode("ᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ");
			}
			else if(ext == StringDecoder.Decode("ᒗᓑᓝᓖ"))
			{
				return StringDecoder.Decode("ᓝᓎᓡᓝᒘᓑᓝᓖᓕ");
			}
			else if(StringDecoder.Decode("ᒗᓌᓜᓜᒕᒗᓑᓝᓖᓕᒕᒗᓡᓖᓕ").IndexOf(ext) != -1)
			{
				return StringDecoder.Decode("ᓝᓎᓡᓝᒘ") + ext.Substring(1);
			}
			else if(StringDecoder.Decode("ᒗᓓᓙᓐᒤᒗᓓᓙᓎᓐᒤᒗᓐᓒᓏᒤᒗᓙᓗᓐ").IndexOf(ext) != -1)
			{
				// Rewrites part of the extension before prefixing it, so the short and long
				// spellings map to one content type.
				string longJpeg = ext.Substring(1).Replace(StringDecoder.Decode("ᓓᓙᓐ"), StringDecoder.Decode("ᓓᓙᓎᓐ"));
				return StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘ") + longJpeg;
			}
			else if(ext == ".svg")
			{
				return "image/svg+xml";
			}
			else if(ext == ".bmp" || ext == ".tiff" || ext == ".emf")
			{
				// For example, ".emf" gives "image/x-emf", while ".bmp" and ".tiff" give
				// "image/bmp" and "image/tiff".
				return (ext == ".emf" ? "image/x-" : "image/") + ext.Substring(1);
			}
			else
			{
				return StringDecoder.Decode("ᓝᓎᓡᓝᒘᓙᓕᓊᓒᓗ");
			}
		}

		/// <summary>
		/// Forms the internal chart image hash Id.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="imageName">Image name.</param>
		/// <returns>Hash Id.</returns>
		internal static string BuildCacheKey(string fileName, string imageName)
		{
			// The hashed string is prefix, session prefix, marker, optional imageName and then
			// fileName. Because the session prefix carries the machine, application and slot,
			// equal arguments in different instances hash different input.
			string fullName = StringDecoder.Decode("ᓍᓌᓙᓈ") + SessionDirectoryName + StringDecoder.Decode("ᓤᒙᒣᓁᓦ");
			if(!string.IsNullOrEmpty(imageName))
			{
                fullName = fullName + StringDecoder.Decode("ᒩ") + imageName;
			}
            fullName = fullName + StringDecoder.Decode("ᒗ") + fileName;

            // The returned key comes from HashFactory.GetRotation(...).NextKey(), and its form
            // depends on that factory.
            HashResult hash = HashFactory.GetRotation(fullName);

            return hash.NextKey();
        }

		/// <summary>
		/// Forms the URL for internal chart image.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="imageName">Image name.</param>
		/// <returns>Image URL.</returns>
		internal static string BuildImageUrl(string fileName, string imageName, bool unique)
		{
			// For file storage, a Url with the decoded prefix is used as-is, and any other Url is
			// made absolute with VirtualPathUtility.ToAbsolute. When unique is set, a query with a
			// fresh GUID makes each returned URL differ.
			if(Settings.StorageType == StorageType.File)
			{
                string spath = Settings.Url.Trim();
                if (spath.StartsWith(StringDecoder.Decode("ᓑᓝᓝᓙ")))
                {
                    return spath + imageName + (
                        unique ? StringDecoder.Decode("ᒨᓐᓞᓒᓍᒦ") + Guid.NewGuid().ToString() : string.Empty);
                }
                else
                {
                    return VirtualPathUtility.ToAbsolute(spath) + imageName + (
                        unique ? StringDecoder.Decode("ᒨᓐᓞᓒᓍᒦ") + Guid.NewGuid().ToString() : string.Empty);
                }
			}
			else if(Settings.StorageType == StorageType.Memory)
			{
				// For memory storage the URL points back at this handler. SaveChartImageWithRetry
				// passes the same query key that OutputImage reads, with the storage key as its
				// value.
				return GetHandlerBaseUrl() + fileName + StringDecoder.Decode("ᒦ") + imageName;
			}
			else
			{
				// Reached only for a value outside the two declared StorageType members.
				throw new NotSupportedException(StringDecoder.Decode("ᒼᓝᓘᓛᓊᓐᓎᒽᓢᓙᓎᒣ") + Settings.StorageType.ToString());
			}
		}

		/// <summary>
		/// Stores the image to the active image storage.
		/// </summary>
		/// <param name="parent">Hosting chart control.</param>
		/// <param name="data">Image data bytes.</param>
		/// <param name="imageFileExtension">Image format/extension.</param>
		/// <returns>Image URL.</returns>
		internal static string SaveChartImage(Chart parent, MemoryStream data, ChartImageType imageFileExtension, string imageName)
		{
			// The enum name serves as the extension and is lower-cased inside
			// SaveChartImageWithRetry.
			return SaveChartImageWithRetry(parent, data, imageFileExtension.ToString(), imageName);
		}

		/// <summary>
		/// Stores the image to the active image storage.
		/// </summary>
		/// <param name="parent">Hosting chart control.</param>
		/// <param name="data">Image data bytes.</param>
		/// <param name="imageFileExtension">Image format/extension.</param>
		/// <returns>Image URL.</returns>
		internal static string SaveChartImageWithRetry(Chart parent, MemoryStream data, string imageFileExtension, string imageName)
		{
			// unique is true when the control's ImageUrl lacks the marker text. It decides whether
			// file URLs get a GUID query.
			bool unique = parent.ImageUrl.IndexOf(StringDecoder.Decode("ᒌᒷᒸᒰᒾᒲᒭᒹᒪᒻᒪᒶ")) == -1;

			// repeat file writing attempts several times to minimize concurrency file write issues 
			int counter = 10;
			// Makes up to 10 attempts. Each one rebuilds the key through BuildCacheKey, so a retry
			// can target a new name.
			while(counter > 0)
			{
				counter--;

				try
				{
					// The key depends on the extension, the image name and the session prefix.
					string fileName = BuildCacheKey(imageFileExtension.ToLower(), imageName);

					if (IsHandlerRegistered())
					{
						IImageHandler handler = Settings.CreateImageHandler();
						// ToArray copies the whole MemoryStream whatever its Position.
						handler.Store(Settings, fileName, data.ToArray());

						string imageResult = BuildImageUrl(StringDecoder.Decode("ᓒ"), fileName, unique);

						// memory storage URLs get a unique suffix
						if(Settings.StorageType == StorageType.Memory)
						{
							// Memory URLs always get this GUID suffix, even when unique is false.
							imageResult += StringDecoder.Decode("ᒏᓈᓐᓞᓒᓍᓈᒦ") + Guid.NewGuid().ToString();
						}

						return imageResult;
					}

					string url = string.Empty, physicalPath = string.Empty;
					// The first ref argument receives the mapped directory and the second the URL
					// path, so outputFile below is a disk path and the return value is a URL.
					ResolvePaths(parent.ResolveClientUrl(parent.ImageUrl), ref url, ref physicalPath);

					string outputFile = url + fileName;

					using(FileStream stream = File.Create(outputFile))
					{
						// File.Create truncates any existing file with the same name.
						stream.Write(data.ToArray(), 0 , (int)data.Length);
					}

					return physicalPath + fileName + (unique ? StringDecoder.Decode("ᒨᓐᓞᓒᓍᒦ") + Guid.NewGuid().ToString() : string.Empty);
				}
				catch(IOException)
				{
					// will try again (counter--)
					continue;
				}
				catch
				{
					// rethrow
					throw;
				}
			}

			// Only IOExceptions are retried. After the tenth one this exception is thrown, and any
			// other exception propagates on its first occurrence.
			throw new IOException(StringDecoder.Decode("ᒬᓑᓊᓛᓝᒉᓌᓊᓗᓗᓘᓝᒉᓜᓊᓟᓎᒉᓊᓗᒉᓒᓝᓎᓖᒉᓒᓗᓝᓘᒉᓖᓎᓍᓒᓞᓖᒉᓊᓏᓝᓎᓛᒉᒚᒙᒉᓝᓛᓒᓎᓜᒗ"));
		}

		#endregion

		#region Resource file creation code

		private void DumpResourceFile(HttpContext context)
		{
			// The query value is LOS state built by EncodeState in GetChartImageUrl. A null or
			// empty decoded name writes nothing.
			string parameter = context.Request[StringDecoder.Decode("ᓛᓜ")];
			string source = DecodeState(parameter);
			if(!string.IsNullOrEmpty(source))
			{
				HttpCachePolicy cache = context.Response.Cache;
				// Cached publicly for a year and varied only by this parameter.
				// SetValidUntilExpires keeps the cached copy valid until expiry even when a client
				// sends cache-invalidation headers.
				cache.SetCacheability(HttpCacheability.Public);
				cache.VaryByParams[StringDecoder.Decode("ᓛᓜ")] = true;
				cache.SetOmitVaryStar(true);
				cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
				cache.SetValidUntilExpires(true); 

				// The content type comes from the resource name's extension, before WriteResource
				// adds the namespace prefix.
				context.Response.ContentType = GetContentType(source);
				context.Response.Charset = string.Empty;

				WriteResource(source, context.Response.OutputStream);
			}
		}
         
        internal static string GetChartImageUrl(string file, Chart chart)
        {
			// Files with either of the two extensions are written to disk instead of served
			// through the handler, but only when no request is running.
			bool shouldCacheOnServer = (file.EndsWith(StringDecoder.Decode("ᒗᓓᓜ")) ||
				file.EndsWith(StringDecoder.Decode("ᒗᓌᓜᓜ"))) &&
				IsOutsideRequest();

			if (IsHandlerRegistered() && ! shouldCacheOnServer)
			{
				// The resource name travels LOS-encoded and URL-encoded, so DumpResourceFile can
				// restore it exactly.
				return GetHandlerBaseUrl() + StringDecoder.Decode("ᓛᓜᒦ") + HttpUtility.UrlEncode(EncodeState(file)) + UrlSuffix;
			}

			string directoryPath = string.Empty;
			string urlPath = string.Empty;
			// Without a chart, the page helper's cache root decides where the file is written.
			ResolvePaths(chart==null?DundasGetResPage.GetCacheRoot():chart.ImageUrl, ref directoryPath, ref urlPath);
			string extension = Path.GetExtension(file);
            // For example, a name hashing to -12345 gives the prefix plus "12345" plus the
            // original extension.
            string fileName = StringDecoder.Decode("ᓍᓌᓛᓈ") + Math.Abs(file.GetHashCode()) + extension;
            string tempFile = directoryPath + fileName;

			// create the file if it does not exist
            if (!File.Exists(tempFile))
            {
				// write the file to the disk
				using (FileStream stream = File.Create(tempFile))
				{
					// check if file content is generated or transformed
					if (file.EndsWith(StringDecoder.Decode("ᒗᒭᓞᓗᓍᓊᓜᒲᓖᓊᓐᓎᓜᒗᓓᓜ")))
					{
						// Special names are generated rather than copied: this one produces
						// diagnostics text for the chart.
						WriteChartXml(stream, chart);
					}
					else if (file.EndsWith(StringDecoder.Decode("ᒗᒽᓘᓘᓕᓋᓊᓛᒗᓌᓜᓜ")))
					{	
						// Adds the Chart namespace to the file name here, because
						// WriteTransformedResource expects a full manifest resource name.
						string source = string.Format(StringDecoder.Decode("ᓤᒙᓦᒗᓤᒚᓦ"), typeof(Chart).Namespace, file);
						WriteTransformedResource(stream, source, chart);
					}
					else
					{
						WriteResource(file, stream);
					}
				}
			}

			// The file is created only when absent, so content written the first time is reused by
			// every later call with the same name.
			return urlPath + fileName;
		}
        
		internal static void WriteChartXml(Stream stream, Chart chart)
		{	
			string source = ChartWebHelpers.BuildChartDiagnostics(chart);
			// Encoding.GetBytes emits no byte-order mark, so the stream holds the UTF-8 text only.
			byte[] buffer = System.Text.Encoding.UTF8.GetBytes(source);
			stream.Write(buffer, 0, buffer.Length);
		}

		internal static void WriteTransformedResource(Stream stream, string source, Chart chart)
		{	
			// fetch the manifest resource file
			using(Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(source))
			{
				// read the code
				byte[] buffer = new byte[resStream.Length];

				resStream.Read(buffer, 0, buffer.Length);
                // The resource is decoded as UTF-8, has its tokens replaced for the given chart
                // (possibly null), and is re-encoded as UTF-8.
                char[] chars = System.Text.Encoding.UTF8.GetChars(buffer);
                string temp = new String(chars);
                temp = ChartWebHelpers.ReplaceChartImageTokens(temp, chart);
                buffer = System.Text.Encoding.UTF8.GetBytes(temp);  

				// write into the stream
				stream.Write(buffer, 0, buffer.Length);
			}
		}

		internal static void WriteResource(string source, Stream stream)
		{
			// Every name is resolved relative to the Chart type's namespace.
			source = string.Format(StringDecoder.Decode("ᓤᒙᓦᒗᓤᒚᓦ"), typeof(Chart).Namespace, source);
			// The marker means "resource file, then entry": the extension is dropped, the text
			// before the marker is the base name, and the text two characters after it is the
			// entry name.
			if(source.Contains(StringDecoder.Decode("ᒣᒣ")))
			{
				string ext = System.IO.Path.GetExtension(source);
				if(!string.IsNullOrEmpty(ext))
				{
					source = source.Substring(0, source.Length - ext.Length);
				}

				// this notation is used to fetch an object from a resource
				int index = source.IndexOf(StringDecoder.Decode("ᒣᒣ"));
				string resourceName = source.Substring(0, index);
				string bitmapName = source.Substring(index+2);
				
				ResourceManager wrapper = null;
				// One particular resource set uses the shared manager exposed by the Images class.
				// Any other set gets a new ResourceManager on each call.
				if(resourceName.EndsWith(StringDecoder.Decode("ᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᒲᓖᓊᓐᓎᓜ")))
				{
					wrapper = Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.ResourceManager;
				}
				else
				{
					wrapper = new ResourceManager(resourceName, Assembly.GetExecutingAssembly());
				}
				// A null result means the entry does not exist and leads to the ArgumentException
				// below.
				object resource = wrapper.GetObject(bitmapName);
				if(resource != null)
				{
					try
					{
						if(resource is Bitmap)
						{
							// Passing false keeps the bitmap in its own format instead of
							// converting it to a transparent GIF.
							DumpImage((Bitmap)resource, stream, false);
						}
						else if(resource is string)
						{
							// string resource is dumped as-is
							StreamWriter writer = new StreamWriter(stream);
							// The writer is flushed but not disposed, because disposing it would
							// also close the target stream.
							writer.Write((string)resource);
							writer.Flush();
						}
						else if(resource is Stream)
						{
							// stream resource is dumped as-is
							Stream resourceStream = resource as Stream;
							byte[] buffer = new byte[resourceStream.Length];
							resourceStream.Read(buffer, 0, buffer.Length);
							stream.Write(buffer, 0, buffer.Length);
						}
					}
					finally
					{
						// The resource object is disposed whatever its type, once its bytes have
						// been written.
						if(resource is IDisposable)
						{
							(resource as IDisposable).Dispose();
						}
					}
				}
				else
				{
					throw new ArgumentException(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᒣ") + bitmapName + StringDecoder.Decode("ᒉᓒᓜᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒗ"));
				}
			}
			else
			{
				if(source.EndsWith(StringDecoder.Decode("ᒗᒭᓞᓗᓍᓊᓜᒲᓖᓊᓐᓎᓜᒗᓓᓜ")))
				{
					// These two names are generated without a chart, in the same way as in
					// GetChartImageUrl.
					WriteChartXml(stream, (Chart)null);
				}
				else if(source.EndsWith(StringDecoder.Decode("ᒗᒽᓘᓘᓕᓋᓊᓛᒗᓌᓜᓜ")))
				{
					WriteTransformedResource(stream, source, (Chart)null);
				}
				else
				{
					// fetch the manifest resource file
					using(Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(source))
					{
						// read & write the file
						byte[] buffer = new byte[resStream.Length];
						// Plain resources are copied byte for byte with no transformation.
						resStream.Read(buffer, 0, buffer.Length);
						stream.Write(buffer, 0, buffer.Length);
					}
				}
			}
		}

		internal static string ReplaceWebResourceUrls(string text)
		{
			// A throwaway Page exists only to reach ClientScript.GetWebResourceUrl. It replaces
			// four placeholder tokens with WebResource URLs for embedded resources of the Chart
			// assembly.
			using(System.Web.UI.Page page = new System.Web.UI.Page())
			{
				text = text.Replace(StringDecoder.Decode("ᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏᒒ"), page.ClientScript.GetWebResourceUrl(typeof(Chart), StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒬᓑᓊᓛᓝᓒᓗᓐᒗᓀᓎᓋᒬᓘᓗᓝᓛᓘᓕᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᓋᓞᓝᓝᓘᓗᒖᓋᓐᒗᓐᓒᓏ")));
				text = text.Replace(StringDecoder.Decode("ᒍᒑᓋᓞᓝᓝᓘᓗᒖᓋᓐᒖᓘᓟᓛᒗᓐᓒᓏᒒ"), page.ClientScript.GetWebResourceUrl(typeof(Chart), StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒬᓑᓊᓛᓝᓒᓗᓐᒗᓀᓎᓋᒬᓘᓗᓝᓛᓘᓕᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᓋᓞᓝᓝᓘᓗᒖᓋᓐᒖᓘᓟᓛᒗᓐᓒᓏ")));
				text = text.Replace(StringDecoder.Decode("ᒍᒑᓑᓎᓊᓍᓎᓛᒖᓋᓐᒚᓙᓌᒗᓐᓒᓏᒒ"), page.ClientScript.GetWebResourceUrl(typeof(Chart), StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒬᓑᓊᓛᓝᓒᓗᓐᒗᓀᓎᓋᒬᓘᓗᓝᓛᓘᓕᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᓑᓎᓊᓍᓎᓛᒖᓋᓐᒚᓙᓌᒗᓐᓒᓏ")));
				text = text.Replace(StringDecoder.Decode("ᒍᒑᓖᓊᓒᓗᒖᓋᓐᒗᓐᓒᓏᒒ"), page.ClientScript.GetWebResourceUrl(typeof(Chart), StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜᒗᒬᓑᓊᓛᓝᓒᓗᓐᒗᓀᓎᓋᒬᓘᓗᓝᓛᓘᓕᒗᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒪᓓᓊᓡᒗᓖᓊᓒᓗᒖᓋᓐᒗᓐᓒᓏ")));
			}
			return text;
		}

		#endregion

		#region Icon & styled image methods

		private void ProcessImageRequest(HttpContext context)
		{
			HttpCachePolicy cache = context.Response.Cache;
			// Unlike the other image responses, this one is cacheable only on the server and in
			// private caches.
			cache.SetCacheability(HttpCacheability.ServerAndPrivate);
			cache.SetOmitVaryStar(true);
			cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
			cache.SetValidUntilExpires(true); 

			context.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
			context.Response.Charset = string.Empty;

			// Both parameters may appear in one request, and then both images are written one
			// after the other into the same response.
			if(!string.IsNullOrEmpty(context.Request[StringDecoder.Decode("ᓏᓛᓊᓖᓎ")]))
			{
				cache.VaryByParams[StringDecoder.Decode("ᓏᓛᓊᓖᓎ")] = true;
				WriteIconImage(context.Request[StringDecoder.Decode("ᓏᓛᓊᓖᓎ")], context.Response.OutputStream);
			}

			if(!string.IsNullOrEmpty(context.Request[StringDecoder.Decode("ᓊᓡᓋᓝᓗ")]))
			{
				cache.VaryByParams[StringDecoder.Decode("ᓊᓡᓋᓝᓗ")] = true;
				WriteStyledImage(context.Request[StringDecoder.Decode("ᓊᓡᓋᓝᓗ")], context.Response.OutputStream);
			}
		}

		internal static string GetIconUrl(int row, int column, int lineWidth, Color color)
		{
			// Builds the four fields that WriteIconImage splits on ';'. One character is stripped
			// from the color string here and added back by WriteIconImage before parsing.
			string parameters = string.Format(StringDecoder.Decode("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦ"), new object[] { row, column, lineWidth, ChartWebHelpers.ColorToString(color).Replace(StringDecoder.Decode("ᒌ"), string.Empty) });

			if(IsHandlerRegistered())
			{
				return GetHandlerBaseUrl() + StringDecoder.Decode("ᓏᓛᓊᓖᓎᒦ") + parameters;
			}

			string directoryPath = string.Empty;
			string urlPath = string.Empty;
			ResolvePaths(DundasGetResPage.GetCacheRoot(), ref directoryPath, ref urlPath);

			// The cached file name comes from the absolute hash of the parameter string, so
			// identical icon parameters reuse one file.
			string file = StringDecoder.Decode("ᓘᓕᓙᓏᓛᓖᓈ") + Math.Abs(parameters.GetHashCode()) + StringDecoder.Decode("ᒗᓙᓗᓐ");
			string tempFile = directoryPath + file;

			// create the file if it does not exist
			if(!File.Exists(tempFile))
			{
				using(FileStream stream = File.Create(tempFile))
				{
					WriteIconImage(parameters, stream);
				}
			}

			return urlPath + file;
		}

		internal static void WriteIconImage(string parameters, Stream stream)
		{
			string[] parts = parameters.Split(new char[] { ';' });
			// Any field count other than four writes nothing.
			if(parts.Length == 4)
			{
				int row = 0;
				int column = 0;
				Color color = Color.LightGray;
				int lineWidth = 1;
				// TryParse sets its output to 0 on failure, so an unparsable line width becomes 0
				// rather than the initial 1.
				int.TryParse(parts[0], out row);
				int.TryParse(parts[1], out column);
				int.TryParse(parts[2], out lineWidth);
				color = ChartWebHelpers.ParseHexColor(StringDecoder.Decode("ᒌ") + parts[3]);

				// The whole frame is drawn on a 22x32 canvas, and one cell of a 3x3 grid is cut
				// from it.
				Rectangle bounds = new Rectangle(0, 0, 22, 32);
				Bitmap image = new Bitmap(22, 32);
				using(Graphics g = Graphics.FromImage(image))
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.Clear(Color.Transparent);
					DrawRoundedFrame(g, bounds, color, lineWidth);
				}

				// Rows give the vertical bands 0–21, 22–24 and 25–31, and columns give x 0–6, a
				// 6-pixel middle and x 15–21. A row or column outside 1–3 leaves Rectangle.Empty,
				// whose zero size makes the Bitmap constructor in WriteImagePart throw.
				Rectangle part = Rectangle.Empty;
				switch(row)
				{
					case 1:
						switch(column)
						{
							case 1:
								part = new Rectangle(0, 0, 7, 22);
								break;
							case 2:
								part = new Rectangle(7, 0, 6, 22);
								break;
							case 3:
								part = new Rectangle(15, 0, 7, 22);
								break;
						}
						break;
					case 2:
						switch(column)
						{
							case 1:
								part = new Rectangle(0, 22, 7, 3);
								break;
							case 2:
								part = new Rectangle(8, 22, 6, 3);
								break;
							case 3:
								part = new Rectangle(15, 22, 7, 3);
								break;
						}
						break;
					case 3:
						switch(column)
						{
							case 1:
								part = new Rectangle(0, 25, 7, 7);
								break;
							case 2:
								part = new Rectangle(8, 25, 6, 7);
								break;
							case 3:
								part = new Rectangle(15, 25, 7, 7);
								break;
						}
						break;
				}

				WriteImagePart(image, part, stream);
			}
		}

		private static void WriteImagePart(Bitmap image, Rectangle part, Stream stream)
		{
			using(Bitmap outputImage = new Bitmap(part.Width, part.Height))
			{
				using(Graphics g = Graphics.FromImage(outputImage))
				{
					// Draws the source region unscaled at the origin of a bitmap the size of that
					// region.
					g.DrawImage(image, 0, 0, part, GraphicsUnit.Pixel);
				}

				using(MemoryStream ms = new MemoryStream())
				{
					// Encoding into a MemoryStream first gives the PNG encoder a seekable stream,
					// which a response output stream is not.
					outputImage.Save(ms, ImageFormat.Png);
					stream.Write(ms.ToArray(), 0, (int)ms.Length);
				}
			}
		}

		private static void DrawRoundedFrame(Graphics g, Rectangle rect, Color color, int lineWidth)
		{
			// For example, with 22x32 bounds and a line width of 2: 21x31, then inset 2 to
			// (2,2,17,27), moved down 8 to (2,10,17,19), then inset by half the pen width to
			// (3,11,15,17). Integer division means a width of 1 adds no inset.
			rect.Width -= 1;
			rect.Height -= 1;
			rect.Inflate(-2, -2);
			rect.Y += 8;
			rect.Height -= 8;
			rect.Inflate(-lineWidth / 2, -lineWidth / 2);

			int radius = 2;
			Rectangle vertical = rect;
			Rectangle horizontal = rect;
			// Each straight edge is shortened by the radius at both ends, leaving room for the 4x4
			// corner arcs.
			horizontal.Inflate(-radius, 0);
			vertical.Inflate(0, -radius);

			using(GraphicsPath path = new GraphicsPath())
			{
				// Traces the outline clockwise, from the top edge through the right, bottom and
				// left edges, adding a quarter arc at each corner.
				path.AddLine(horizontal.Left, horizontal.Top, horizontal.Right + 1, horizontal.Top);
				path.AddArc(horizontal.Right - radius, horizontal.Top, 4, 4, 270f, 90f);
				path.AddLine(vertical.Right, vertical.Top, vertical.Right, vertical.Bottom);
				path.AddArc(vertical.Right - 4, vertical.Bottom - radius, 4, 4, 0f, 90f);
				path.AddLine(horizontal.Right, horizontal.Bottom, horizontal.Left, horizontal.Bottom);
				path.AddArc(horizontal.Left - radius, horizontal.Bottom - 4, 4, 4, 90f, 90f);
				path.AddLine(vertical.Left, vertical.Bottom, vertical.Left, vertical.Top);
				path.AddArc(vertical.Left, horizontal.Top, 4, 4, 180f, 90f);
				path.CloseAllFigures();

				using(Pen pen = new Pen(color, (float)lineWidth))
				{
					g.DrawPath(pen, path);
				}
			}
		}

		internal static string GetStyledImageUrl(string part, Color color1, Color color2, Color color3, bool state)
		{
			// Defaults to a height of 24 and style 1.
			return GetStyledImageUrl(part, color1, color2, color3, state, 24, 1);
		}

		internal static string GetStyledImageUrl(string part, Color color1, Color color2, Color color3, bool state, int height, int style)
		{
			// Builds the seven fields, in the order WriteStyledImage reads them back.
			string parameters = string.Format(StringDecoder.Decode("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦᒤᓤᒝᓦᒤᓤᒞᓦᒤᓤᒟᓦ"), new object[] {
				part,
				ChartWebHelpers.ColorToRgbString(color1),
				ChartWebHelpers.ColorToRgbString(color2),
				ChartWebHelpers.ColorToRgbString(color3),
				state,
				height,
				style });

			if(IsHandlerRegistered())
			{
				return GetHandlerBaseUrl() + StringDecoder.Decode("ᓊᓡᓋᓝᓗᒦ") + parameters;
			}

			string directoryPath = string.Empty;
			string urlPath = string.Empty;
			ResolvePaths(DundasGetResPage.GetCacheRoot(), ref directoryPath, ref urlPath);

			string file = StringDecoder.Decode("ᓘᓕᓙᓊᓡᓋᓈ") + Math.Abs(parameters.GetHashCode()) + StringDecoder.Decode("ᒗᓙᓗᓐ");
			string tempFile = directoryPath + file;

			// create the file if it does not exist
			if(!File.Exists(tempFile))
			{
				using(FileStream stream = File.Create(tempFile))
				{
					WriteStyledImage(parameters, stream);
				}
			}

			return urlPath + file;
		}

		private static void WriteStyledImage(string parameters, Stream stream)
		{
			// Cuts off the marker and everything after it, so query text appended after the
			// parameters does not corrupt the last field.
			if(parameters.Contains(StringDecoder.Decode("ᒨᓝᒦ")))
			{
				parameters = parameters.Substring(0, parameters.IndexOf(StringDecoder.Decode("ᒨᓝᒦ")));
			}

			string[] parts = parameters.Split(new char[] { ';' });
			// Any field count other than seven writes nothing.
			if(parts.Length == 7)
			{
				int style = 0;
				int.TryParse(parts[6], out style);
				int height = 24;
				int.TryParse(parts[5], out height);
				bool state = false;
				string part = parts[0];
				Color color1 = ChartWebHelpers.ParseRgbColor(parts[1]);
				Color color2 = ChartWebHelpers.ParseRgbColor(parts[2]);
				Color color3 = ChartWebHelpers.ParseRgbColor(parts[3]);
				// Empty first and second colors fall back to white. The third color is used as
				// parsed.
				color1 = color1.IsEmpty ? Color.White : color1;
				color2 = color2.IsEmpty ? Color.White : color2;
				bool.TryParse(parts[4], out state);

				// Renders a 60-pixel-wide strip and then cuts one slice from it: the 8-pixel ends
				// at x 0 and 52, a 3-pixel slice at x 8, or a 22-pixel slice at x 16 or 38. An
				// unknown part code leaves the slice empty.
				Bitmap image = BorderImages.CreateImage(new Size(60, height), color1, color2, color3, state, style);
				Rectangle bounds = Rectangle.Empty;
				if(part == StringDecoder.Decode("ᓕ"))
				{
					bounds = new Rectangle(0, 0, 8, image.Height);
				}
				else if(part == StringDecoder.Decode("ᓛ"))
				{
					bounds = new Rectangle(52, 0, 8, image.Height);
				}
				else if(part == StringDecoder.Decode("ᓌ"))
				{
					bounds = new Rectangle(8, 0, 3, image.Height);
				}
				else if(part == StringDecoder.Decode("ᓛᒚ"))
				{
					bounds = new Rectangle(16, 0, 22, image.Height);
				}
				else if(part == StringDecoder.Decode("ᓛᒛ"))
				{
					bounds = new Rectangle(38, 0, 22, image.Height);
				}

				WriteImagePart(image, bounds, stream);
			}
		}

		#endregion

		#region Command image generation methods

		private static void DumpCommand(HttpContext context)
		{
			// int.Parse throws on a missing or non-numeric value, and the cast to the enum accepts
			// any integer.
			int commandTypeInd = int.Parse(context.Request[StringDecoder.Decode("ᓌᓖᓍ")]);
			ChartCommandType commandType = (ChartCommandType)commandTypeInd;
			// A new chart supplies the default command set, so only built-in commands, plus the
			// user-defined fallback, can be rendered here.
			Chart chart = new OlapChart();
			Command command = chart.UI.Commands.FindCommand(commandType);
			if (command == null && commandType == ChartCommandType.UserDefined)
			{
				command = new Command(ChartCommandType.UserDefined);
			}
			// When no command matches, nothing is written and the response is an empty 200.
			if (command != null)
			{
				HttpCachePolicy cache = context.Response.Cache;
				cache.SetCacheability(HttpCacheability.Public);
				cache.VaryByParams[StringDecoder.Decode("ᓌᓖᓍ")] = true;
				cache.SetOmitVaryStar(true);
				cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
				cache.SetValidUntilExpires(true);
				context.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓐᓒᓏ");
				context.Response.Charset = string.Empty;

				WriteCommandToStream(command, context.Response.OutputStream);
			}
		}
        
		internal static string GetCommandImageUrl(Command command)
        {
            Chart parent = null;
            // parent stays null when the command has no UI. The paths below then fall back to the
            // cache root, or end in the catch-all.
            if( command.ChartUI != null )
                parent = command.ChartUI.GetChart();
			string imageName = command.GetImageName();

            // Names with the prefix or the resource marker, and empty names, are rendered from
            // resources by WriteCommandToStream. Any other name is treated as an application file
            // path.
            if (
				imageName.StartsWith(StringDecoder.Decode("ᒍᒍᒍ")) || 
				imageName.Contains(StringDecoder.Decode("ᒣᒣ")) ||
				string.IsNullOrEmpty(imageName)
			   )
			{
				if(IsHandlerRegistered())
				{
					// The handler URL carries only the numeric command type, which DumpCommand
					// uses to rebuild the command.
					return GetHandlerBaseUrl() + StringDecoder.Decode("ᓌᓖᓍᒦ") + ((int)command.CommandType).ToString();
				}

                string directoryPath = string.Empty;
                string urlPath = string.Empty;
                ResolvePaths(parent == null ? DundasGetResPage.GetCacheRoot() : parent.ResolveClientUrl(parent.ImageUrl), ref directoryPath, ref urlPath);

                // The cached file name comes from the hash of the image name, so commands sharing
                // an image reuse one file.
                string file = StringDecoder.Decode("ᓍᓌᓌᓈ") + Math.Abs(command.GetImageName().GetHashCode()) + StringDecoder.Decode("ᒗᓐᓒᓏ");
                string tempFile = directoryPath + file;

                // create the file if it does not exist
                if (!File.Exists(tempFile))
                {
                    // write the file to the disk
                    using (FileStream stream = File.Create(tempFile))
                    {
                        WriteCommandToStream(command, stream);
                    }
                }

                return urlPath + file;
			}

			bool resourceExists = false;
			string filePath;
			try
			{
				// Failures here, for example when no request is running, are swallowed and leave
				// resourceExists false.
				filePath = HttpContext.Current.Server.MapPath(command.GetImageName());
				resourceExists = File.Exists(filePath);
			}
			catch{}
			// A file that exists and needs no transparency color is returned unchanged.
			if(resourceExists && command.ImageTranspColor == Color.Empty)
			{
				return command.GetImageName();
			}

            try
            {
                // Otherwise the image is loaded, converted to a transparent GIF keyed on the
                // command's color, and stored like a chart image. If anything fails, command.Image
                // is returned instead.
                using (Bitmap bitmap = new Bitmap(command.LoadImage(false)))
                {
                    using (MemoryStream ms = ImageTransparency.CreateTransparentGif(bitmap, command.ImageTranspColor))
                    {
                        string file = SaveChartImageWithRetry(parent, ms, StringDecoder.Decode("ᓐᓒᓏ"), string.Empty);
                        return file;
                    }
                }
            }
            catch
            {
            }
            return command.Image;
		}
        
		private static void WriteCommandToStream(Command command, Stream stream)
		{
			string commandImage = command.GetImageName();
			bool IsResourceWritten = false;

			if(string.IsNullOrEmpty(commandImage))
			{
				// An empty name is replaced by a fixed default name before the marker test.
				commandImage = StringDecoder.Decode("ᒣᒣᒾᓜᓎᓛᒭᓎᓏᓒᓗᓎᓍ");
			}

			// if it is an image from this assembly
			if(commandImage.IndexOf(StringDecoder.Decode("ᒣᒣ")) != -1)
			{
				// The entry name is the text two characters after the marker. If it contains one
				// particular character, that character is replaced and a prefix is added.
				int index = commandImage.IndexOf(StringDecoder.Decode("ᒣᒣ"));

				// resource inner name
				string bitmapName = commandImage.Substring(index + 2);
				if(bitmapName.Contains(StringDecoder.Decode("ᒎ")))
				{
					bitmapName = StringDecoder.Decode("ᓈ") + bitmapName.Replace(StringDecoder.Decode("ᒎ"), StringDecoder.Decode("ᓈ"));
				}

				// fetch the image
				Bitmap resource = Dundas.Olap.WebUIControls.SourceCode.Ajax.Images.ResourceManager.GetObject(bitmapName) as Bitmap;
				if(resource != null)
				{
					// Uses GIF conversion unless the bitmap is already 8bpp indexed.
					DumpImage(resource, stream);
					IsResourceWritten = true;
				}
			}

			// When no resource entry was found, the command's own image is loaded and converted
			// with magenta as the transparent key.
			if(!IsResourceWritten)
			{
				// preserve transparency if needed
				using(MemoryStream ms = ImageTransparency.CreateTransparentGif((Bitmap)command.LoadImage(false), Color.Magenta))
				{
					// write into the stream
					stream.Write(ms.ToArray(), 0, (int)ms.Length);
				}
			}
		}
        
		private static void DumpImage(Bitmap image, Stream outStream)
		{
			DumpImage(image, outStream, true);
		}

		private static void DumpImage(Bitmap image, Stream outStream, bool gif)
		{
			// Images that are 8bpp indexed, or that callers ask to keep, are saved in their
			// original raw format. All others become a GIF in which magenta is transparent.
			if(image.PixelFormat == PixelFormat.Format8bppIndexed || !gif)
			{
				using(MemoryStream  ms = new MemoryStream())
				{
					image.Save(ms, image.RawFormat);

					// write image to the response stream
					outStream.Write(ms.ToArray(), 0, (int)ms.Length);
				}
			}
			else
			{
				using(MemoryStream ms = ImageTransparency.CreateTransparentGif(image, Color.Magenta))
				{
					// write image to the response stream
					outStream.Write(ms.ToArray(), 0, (int)ms.Length);
				}
			}
		}
        
		#endregion

		#region Gradient & Hatch methods

		/// <summary>
		/// Processes the gradient command.
		/// </summary>
		/// <param name="context">HttpContext object.</param>
		private void ProcessGradient(HttpContext context)
		{
			// The value holds five ';'-separated fields: two HTML colors, a gradient type name
			// (matched case-insensitively), then width and height. For example,
			// "#FF0000;#0000FF;<type>;40;20" renders a 40x20 PNG.
			string gradientString = context.Request[StringDecoder.Decode("ᓐᓛᓒ")];
			if(!string.IsNullOrEmpty(gradientString))
			{
				HttpCachePolicy cache = context.Response.Cache;
				cache.SetCacheability(HttpCacheability.Public);
				cache.VaryByParams[StringDecoder.Decode("ᓐᓛᓒ")] = true;
				cache.SetOmitVaryStar(true);
				cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
				cache.SetValidUntilExpires(true); 

				context.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
				context.Response.Charset = string.Empty;

				string[] gradientParams = gradientString.Split(';');
				try
				{
					Color firstColor = ColorTranslator.FromHtml(gradientParams[0]);
					Color secondColor = ColorTranslator.FromHtml(gradientParams[1]);
					GradientType gradientType = (GradientType)Enum.Parse(typeof(GradientType), gradientParams[2], true);
					int width = int.Parse(gradientParams[3]);
					int height = int.Parse(gradientParams[4]);

					using(MemoryStream ms = new MemoryStream())
					{			
						WriteGradientImage(ms, gradientType, firstColor, secondColor, width, height);
				
						// write image bits
						context.Response.BinaryWrite(ms.ToArray());
					}
				}
				catch(Exception ex)
				{
					// A parse error or a missing field rethrows, so the request fails instead of
					// returning a partial image.
					throw ex;
				}
			}
		}

		internal static void WriteGradientImage(Stream stream, GradientType gradientType, Color color1, Color color2, int width, int height)
		{
			// A throwaway chart supplies the common context that ChartGraphics needs to build the
			// gradient brush.
			using(Chart chart = new OlapChart())
			{
				Brush gradientBrush = null;

				try
				{
					using(Bitmap image = new Bitmap(width, height))
					{			
						using(Graphics g = Graphics.FromImage(image))
						{
							g.SmoothingMode = SmoothingMode.HighQuality;

							RectangleF rect = new RectangleF(0,0,width,height);

							// With no gradient, the swatch is a solid fill in the first color.
							if(gradientType != GradientType.None)
							{
								// create gradient brush
								using(ChartGraphics chartGraphics = new ChartGraphics(chart.Core.Common))
								{
									gradientBrush = chartGraphics.GetGradientBrush(rect, color1, color2, gradientType);
								}

							}
							else
							{
								gradientBrush = new SolidBrush(color1);
							}

							g.FillRectangle(gradientBrush, rect);
							// The outline uses width-1 and height-1 so its right and bottom edges
							// fall inside the bitmap. With width 40 it spans x 0–39.
							g.DrawRectangle(Pens.Black, 0,0, width-1, height-1);
						}

						image.Save(stream, ImageFormat.Png);
					}
				}
				finally
				{
					// The brush is created on one of two paths, so it is disposed here, after
					// drawing, whichever path made it.
					if(gradientBrush != null)
					{
						gradientBrush.Dispose();
						gradientBrush = null;
					}
				}
			}
		}

		internal static string GetGradientImageUrl(Chart parent, GradientType type, Color color1, Color color2, int width, int height)
		{
            // These five fields match the ones ProcessGradient splits out, in the same order.
            string stringValue = string.Format(StringDecoder.Decode("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦᒤᓤᒝᓦ"), 
                                               ColorTranslator.ToHtml(color1),
				                               ColorTranslator.ToHtml(color2),
				                               type.ToString(),
				                               width,
				                               height);

            if (IsHandlerRegistered())
            {
                // Needs a running request for Server.UrlEncode.
                return GetHandlerBaseUrl() + StringDecoder.Decode("ᓐᓛᓒᒦ") + HttpContext.Current.Server.UrlEncode(stringValue);
            }

            string directoryPath = string.Empty;
            string urlPath = string.Empty;
            // Outside the handler path, parent must be non-null because its ImageUrl chooses the
            // cache directory.
            ResolvePaths(parent.ResolveClientUrl(parent.ImageUrl), ref directoryPath, ref urlPath);
            // Gradient and hatch files share this prefix. With None, both types produce the same
            // text and the same solid fill with outline, so a shared file shows the same picture.
            string file = StringDecoder.Decode("ᓍᓌᓐᓒᓈ") + Math.Abs(stringValue.GetHashCode()) + StringDecoder.Decode("ᒗᓙᓗᓐ");
            string tempFile = directoryPath + file;

            // create the file if it does not exist
            if (!File.Exists(tempFile))
            {
                // write the file to the disk
                using (FileStream stream = File.Create(tempFile))
                {
                    WriteGradientImage(stream, type, color1, color2, width, height);
                }
            }

            return urlPath + file;
		}

		/// <summary>
		/// Processes the pattern command.
		/// </summary>
		/// <param name="context">HttpContext object.</param>
		private void ProcessPattern(HttpContext context)
		{
			// Has the same five-field layout as gradients, but the third field is a
			// ChartHatchStyle name.
			string gradientString = context.Request[StringDecoder.Decode("ᓐᓛᓑ")];
			if(!string.IsNullOrEmpty(gradientString))
			{
				HttpCachePolicy cache = context.Response.Cache;
				cache.SetCacheability(HttpCacheability.Public);
				cache.VaryByParams[StringDecoder.Decode("ᓐᓛᓑ")] = true;
				cache.SetOmitVaryStar(true);
				cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
				cache.SetValidUntilExpires(true); 

				context.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
				context.Response.Charset = string.Empty;

				string[] gradientParams = gradientString.Split(';');
				try
				{
					Color firstColor = ColorTranslator.FromHtml(gradientParams[0]);
					Color secondColor = ColorTranslator.FromHtml(gradientParams[1]);
					ChartHatchStyle patternType = (ChartHatchStyle)Enum.Parse(typeof(ChartHatchStyle), gradientParams[2], true);
					int width = int.Parse(gradientParams[3]);
					int height = int.Parse(gradientParams[4]);

					using(MemoryStream ms = new MemoryStream())
					{			
						WriteHatchImage(ms, patternType, firstColor, secondColor, width, height);
				
						// write image bits
						context.Response.BinaryWrite(ms.ToArray());
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// Mirrors WriteGradientImage. The hatch brush takes no rectangle, only the style and the
		/// two colors.
		/// </summary>
		internal static void WriteHatchImage(Stream stream, ChartHatchStyle hatchStyle, Color color1, Color color2, int width, int height)
		{
			using(Chart chart = new OlapChart())
			{
				Brush hatchBrush = null;

				try
				{
					using(Bitmap image = new Bitmap(width, height))
					{			
						using(Graphics g = Graphics.FromImage(image))
						{
							g.SmoothingMode = SmoothingMode.HighQuality;

							RectangleF rect = new RectangleF(0,0,width,height);

							if(hatchStyle != ChartHatchStyle.None)
							{
								// create hatch brush
								using(ChartGraphics chartGraphics = new ChartGraphics(chart.Core.Common))
								{
									hatchBrush = chartGraphics.GetHatchBrush(hatchStyle, color1, color2);
								}
							}
							else
							{
								hatchBrush = new SolidBrush(color1);
							}

							g.FillRectangle(hatchBrush, rect);
							g.DrawRectangle(Pens.Black, 0,0, width-1, height-1);
						}

						image.Save(stream, ImageFormat.Png);
					}
				}
				finally
				{
					if(hatchBrush != null)
					{
						hatchBrush.Dispose();
						hatchBrush = null;
					}
				}
			}
		}

		internal static string GetHatchImageUrl(Chart parent, ChartHatchStyle type, Color color1, Color color2, int width, int height)
		{	
			// The field order matches what ProcessPattern splits out.
			string stringValue = string.Format(StringDecoder.Decode("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦᒤᓤᒝᓦ"), 
				ColorTranslator.ToHtml(color1),
				ColorTranslator.ToHtml(color2),
				type.ToString(),
				width,
				height);

            if (IsHandlerRegistered())
            {
                return GetHandlerBaseUrl() + StringDecoder.Decode("ᓐᓛᓑᒦ") + HttpContext.Current.Server.UrlEncode(stringValue);
            }

            string directoryPath = string.Empty;
            string urlPath = string.Empty;
            ResolvePaths(parent.ResolveClientUrl(parent.ImageUrl), ref directoryPath, ref urlPath);

            string file = StringDecoder.Decode("ᓍᓌᓐᓒᓈ") + Math.Abs(stringValue.GetHashCode()) + StringDecoder.Decode("ᒗᓙᓗᓐ");
            string tempFile = directoryPath + file;

            // create the file if it does not exist
            if (!File.Exists(tempFile))
            {
                // write the file to the disk
                using (FileStream stream = File.Create(tempFile))
                {
                    WriteHatchImage(stream, type, color1, color2, width, height);
                }
            }

            return urlPath + file;
		}

		#endregion

		#region Page frame methods

		private void ProcessPageFrame(HttpContext context)
		{
            // The value is LOS-serialized by GetBorderImageUrl.
            string parameters = context.Request[StringDecoder.Decode("ᓝᓋᓏ")];
			if(!string.IsNullOrEmpty(parameters))
			{
				HttpCachePolicy cache = context.Response.Cache;
				cache.SetCacheability(HttpCacheability.Public);
				cache.VaryByParams[StringDecoder.Decode("ᓝᓋᓏ")] = true;
				cache.SetOmitVaryStar(true);
				cache.SetExpires(DateTime.Now + TimeSpan.FromDays(365));
				cache.SetValidUntilExpires(true); 

				context.Response.ContentType = StringDecoder.Decode("ᓒᓖᓊᓐᓎᒘᓙᓗᓐ");
				context.Response.Charset = string.Empty;

				parameters = (string)ChartWebHelpers.DeserializeFromLosString(parameters);
				// The eight ','-separated fields are: background, border and page colors, then
				// height, line width, skin style as an integer and role character, with the frame
				// color last at index 7.
				string[] paramsArray = parameters.Split(',');
				try
				{
					Color backgroundColor = ChartWebHelpers.ParseRgbColor(paramsArray[0]);
					Color borderColor = ChartWebHelpers.ParseRgbColor(paramsArray[1]);
					Color pageColor = ChartWebHelpers.ParseRgbColor(paramsArray[2]);
					Color frameColor = ChartWebHelpers.ParseRgbColor(paramsArray[7]);
					int height = int.Parse(paramsArray[3]);
					int lineWidth = int.Parse(paramsArray[4]);
					BorderSkinStyle type = (BorderSkinStyle)int.Parse(paramsArray[5]);
					// Only the first character of the role field is used.
					char role = paramsArray[6][0];

					using(MemoryStream stream = new MemoryStream())
					{
						WriteBorderImage(stream, backgroundColor,
							borderColor,
							pageColor,
							frameColor,
							height, lineWidth, type, role);
						
						// write image to the response stream
						context.Response.BinaryWrite(stream.ToArray());
					}
				}
				catch(Exception e)
				{
					throw e;
				}
			}
		}

		internal static void WriteBorderImage(Stream stream, 
			Color backgroundColor, 
			Color borderColor, 
			Color pageColor, 
			Color frameColor, 
			int height, 
			int lineWidth, 
			BorderSkinStyle skinStyle, 
			char role)
		{
			// The chart and border settings only carry colors and style into ChartGraphics. The
			// image is always drawn as a 226-pixel-wide strip of the requested height.
			Chart chart = new OlapChart();

			// setting chart border attributes
			chart.BorderSkin.SkinStyle = skinStyle;
			chart.BorderLineColor = borderColor;
			chart.BorderLineWidth = lineWidth;
			chart.BorderLineStyle = ChartDashStyle.Solid;
			chart.BackColor = backgroundColor;

			chart.Width = 226;
			chart.Height = height;

			BorderSkinAttributes border = new BorderSkinAttributes();
			border.SkinStyle = skinStyle;
			border.PageColor = pageColor;
			border.FrameBackColor = frameColor;

			RectangleF cbounds = new RectangleF(0,0,226,height);

            using (Bitmap background = new Bitmap(226, height))
            {
                using (Graphics gback = Graphics.FromImage(background))
                {
					Graphics g = Graphics.FromImage(background);
					// Starts from the page color, so areas outside the border show the page
					// background.
					g.Clear(pageColor);
					g.SmoothingMode = SmoothingMode.HighQuality;

					using(ChartGraphics graph = new ChartGraphics(chart.Core.Common))
					{
						graph.Graphics = g;

						// draw a border if there is no skin
						if(border.SkinStyle == BorderSkinStyle.None)
						{
							// Without a skin, the plain border rectangle is shrunk by one pixel so
							// its right and bottom lines stay inside the bitmap.
							cbounds.Width -= 1;
							cbounds.Height -= 1;

							graph.DrawBorderRel(cbounds, 
								backgroundColor, 
								ChartHatchStyle.None, 
								string.Empty, 
								ChartImageWrapMode.Tile, 
								Color.Empty,
								ChartImageAlign.Center,
								GradientType.None, 
								Color.Empty,
								borderColor, 
								lineWidth, 
								ChartDashStyle.Solid, 
								PenAlignment.Outset);
						}
						// draw a border skin
						else
						{
							graph.DrawBorderSkinRel(border,
								cbounds, 
								backgroundColor, 
								ChartHatchStyle.None, 
								string.Empty, 
								ChartImageWrapMode.Tile, 
								Color.Empty,
								ChartImageAlign.Center,
								GradientType.None, 
								Color.Empty,
								borderColor, 
								lineWidth, 
								ChartDashStyle.Solid,
								true);
						}

						graph.Dispose();
						g.Dispose();
					}
				}

				// The offset widens both end slices and narrows the center by the same amount on
				// each side.
				int offset = ChartToolbar.BorderBandOffset(skinStyle);

				// store into stream
				if(role == 'l')
				{
					using(Bitmap outputImage = new Bitmap(20 + offset, background.Height))
					{
						using(Graphics gout = Graphics.FromImage(outputImage))
						{
							gout.DrawImage(background, 0, 0, new Rectangle(0, 0, 20 + offset, background.Height), GraphicsUnit.Pixel);
						}

						outputImage.Save(stream, ImageFormat.Png);
					}
				}
				else if(role == 'r')
				{
					using(Bitmap outputImage = new Bitmap(26 + offset, background.Height))
					{
						using(Graphics gout = Graphics.FromImage(outputImage))
						{
							gout.DrawImage(background, 0, 0, new Rectangle(200 - offset, 0, 26 + offset, background.Height), GraphicsUnit.Pixel);
						}

						outputImage.Save(stream, ImageFormat.Png);
					}
				}
				else if(role == 'c')
				{
					using(Bitmap outputImage = new Bitmap(174 - offset*2, background.Height))
					{
						using(Graphics gout = Graphics.FromImage(outputImage))
						{
							gout.DrawImage(background, 0, 0, new Rectangle(20 + offset, 0, 180 - offset, background.Height), GraphicsUnit.Pixel);
						}

						outputImage.Save(stream, ImageFormat.Png);
					}
				}
				else if(role == 'a')
				{
					background.Save(stream, ImageFormat.Png);
				}
            }
		}

		internal static string GetBorderImageUrl(Chart parent, 
			Color backgroundColor, 
			Color borderColor, 
			Color pageColor, 
			Color frameColor, 
			int height, 
			int lineWidth, 
			BorderSkinStyle skinStyle, 
			char role)
		{
			// The field order must match the indexes that ProcessPageFrame reads.
			string imageName = string.Format(StringDecoder.Decode("ᓤᒙᓦᒕᓤᒚᓦᒕᓤᒛᓦᒕᓤᒜᓦᒕᓤᒝᓦᒕᓤᒞᓦᒕᓤᒟᓦᒕᓤᒠᓦ"), new object[] {
				ChartWebHelpers.ColorToRgbString(backgroundColor),
				ChartWebHelpers.ColorToRgbString(borderColor),
				ChartWebHelpers.ColorToRgbString(pageColor),
				height,
				lineWidth,
				(int)skinStyle,
				role,
				ChartWebHelpers.ColorToRgbString(frameColor) });

			if(IsHandlerRegistered())
			{
				// LOS serialization lets ProcessPageFrame restore the string exactly from the
				// query.
				imageName = ChartWebHelpers.SerializeToLosString(imageName);
				return GetHandlerBaseUrl() + StringDecoder.Decode("ᓝᓋᓏᒦ") + HttpUtility.UrlEncode(imageName) + UrlSuffix;
			}

			string directoryPath = string.Empty;
			string urlPath = string.Empty;
			ResolvePaths(parent==null?DundasGetResPage.GetCacheRoot():parent.ResolveClientUrl(parent.ImageUrl), ref directoryPath, ref urlPath);

            string file = StringDecoder.Decode("ᓍᓌᓏᓈ") + Math.Abs(imageName.GetHashCode()) + StringDecoder.Decode("ᒗᓙᓗᓐ");
            string tempFile = directoryPath + file;

            // create the file if it does not exist
            if (!File.Exists(tempFile))
            {
                // write the file to the disk
                using (FileStream stream = File.Create(tempFile))
                {
                    WriteBorderImage(stream, backgroundColor, borderColor, pageColor, frameColor, height, lineWidth, skinStyle, role);
                }
            }

            return urlPath + file;
		}

		#endregion

		#region Callback methods

		private void HandleCallback(HttpContext context)
		{
            // A fresh chart takes its ID from the request, and its state is then restored from the
            // session through the callback manager.
            Chart chart = new OlapChart();
            chart.ID = context.Request[StringDecoder.Decode("ᓌᓕᓒᓍ")];
            chart.Core.IsCallback = true; // enable internal callback mode

			ChartCallbackManager callbackManager = chart.CallbackManager;
            // The session key comes from the same query key that routes the request here in
            // ProcessRequest.
            callbackManager.SessionKey = context.Request[StringDecoder.Decode("ᓣᓘᓘᓖ")];

			// Check to ensure session has not timed out before performing a callback
			if (context.Session.IsNewSession)
			{
                // A new session means the stored chart state is gone. The client receives a fixed
                // marker response instead of zoom output.
                context.Response.Write(StringDecoder.Decode("ᓜᒖᒖᓛᓎᓕᓘᓊᓍᒖᒖ"));
                return;
            }
            
            callbackManager.ProcessSession();

            ChartZoomController controller = callbackManager.GetZoomController();
            
			string areaName = context.Request[StringDecoder.Decode("ᓊ")];
			context.Response.ContentType = StringDecoder.Decode("ᓝᓎᓡᓝᒘᓙᓕᓊᓒᓗ");

			// fetch area
			if(!String.IsNullOrEmpty(areaName))
			{
				// x and y must both parse, or nothing more is written.
				ChartArea area = chart.ChartAreas[areaName];
                int x = 0, y = 0;
                bool intConversionSucceed = false;
                try
                {
                    x = int.Parse(context.Request[StringDecoder.Decode("ᓡ")]);
                    y = int.Parse(context.Request[StringDecoder.Decode("ᓢ")]);
                    intConversionSucceed = true;
                }
                catch
                {
                }
                if (intConversionSucceed)
                {
                    // Hover mode holds unless the value equals the decoded literal exactly, so a
                    // missing value also counts as hover.
                    bool hover = context.Request[StringDecoder.Decode("ᓏᓘᓛᓌᓎ")] != StringDecoder.Decode("ᓏᓊᓕᓜᓎ");

                    using (AreaZoomer handler = new AreaZoomer(area, controller))
                    {
                        handler.SetRegions(
                            ChartWebHelpers.ParseRectangleF(context.Request[StringDecoder.Decode("ᓛᓊ")]),
                            ChartWebHelpers.ParseRectangleF(context.Request[StringDecoder.Decode("ᓛᓒ")]));

                        try
                        {
                            // Writes a leading marker, then each command's output with a separator
                            // between items and none after the last.
                            context.Response.Write(StringDecoder.Decode("ᓜ"));

                            handler.Init(x, y);

                            using (Bitmap t = controller.RenderAreaBitmap(area))
                            {
                                List<DataPoint2> commands = handler.Execute(t, hover);
                                for (int i = 0; i < commands.Count; ++i)
                                {
                                    context.Response.Write(commands[i].GetOutput());
                                    if (i < commands.Count - 1)
                                    {
                                        context.Response.Write(StringDecoder.Decode("ᒗ"));
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // On failure, output already written is discarded and replaced by an
                            // error prefix plus the exception message.
                            context.Response.Clear();
                            context.Response.Write(StringDecoder.Decode("ᓎ") + e.Message);
                        }
                        finally
                        {
                            // Release runs even after an error, before the zoomer is disposed.
                            handler.Release();
                        }
                    }
                }
			}
		}

		#endregion

		#region Private methods

		internal static bool IsOutsideRequest()
		{
			// Returns true when no HttpContext is available on the current thread.
			if(HttpContext.Current != null)
			{
				return false;
			}
			return true;
		}

		internal static StorageSettings CurrentStorage()
		{
			// Returns the shared instance itself, so changes made through it affect every later
			// call.
			return Settings;
		}

		#endregion

		#region Common part of IHttpHandler Members

		bool IHttpHandler.IsReusable
		{
			// The handler has no instance fields, and everything it uses is static, so one
			// instance can serve any number of requests.
			get { return true; }
		}

		void IHttpHandler.ProcessRequest(HttpContext context)
		{
			// stored image requested
            if (context.Request[StringDecoder.Decode("ᓒ")] != null)
            {
                OutputImage(context);
                return;
            }

			// command image requested
			if(context.Request[StringDecoder.Decode("ᓌᓖᓍ")] != null)
			{
				DumpCommand(context);
				return;
			}

			// border frame image requested
			if(context.Request[StringDecoder.Decode("ᓝᓋᓏ")] != null)
			{
				ProcessPageFrame(context);
				return;
			}

			// resource requested
			if(context.Request[StringDecoder.Decode("ᓛᓜ")] != null)
			{
				DumpResourceFile(context);
				return;
			}

			// gradient sample requested
			if(context.Request[StringDecoder.Decode("ᓐᓛᓒ")] != null)
			{
				ProcessGradient(context);
				return;
			}

			// hatch sample requested
			if(context.Request[StringDecoder.Decode("ᓐᓛᓑ")] != null)
			{
				ProcessPattern(context);
				return;
			}

			// loading dialog requested
			if(context.Request[StringDecoder.Decode("ᓌᓖᓍᓜ")] != null)
			{
				UploadControlImage(context);
				return;
			}

			// zoom callback request
			if(context.Request[StringDecoder.Decode("ᓣᓘᓘᓖ")] != null)
			{
				HandleCallback(context);
				return;
			}

			// icon or styled image requested
			if(context.Request[StringDecoder.Decode("ᓏᓛᓊᓖᓎ")] != null || context.Request[StringDecoder.Decode("ᓊᓡᓋᓝᓗ")] != null)
			{
				ProcessImageRequest(context);
			}
		}

		#endregion

		#region Storage settings

		/// <summary>
		/// Image storage settings of the handler.
		/// </summary>
		public class StorageSettings
		{
			/// <summary>
			/// storageType defaults to Memory because Memory has the value 0.
			/// </summary>
			private StorageType storageType;
			private Type handlerType;
			private ConstructorInfo handlerConstructor;

			public StorageType StorageType
			{
				get { return storageType; }
				set { storageType = value; }
			}

			public TimeSpan Timeout
			{
				get { return timeout; }
				set { timeout = value; }
			}

			public string Url
			{
				get { return url; }
				set { url = value; }
			}

			public string Directory
			{
				get { return directory; }
				set { directory = value; }
			}

			public string CustomHandlerName
			{
				get { return customHandlerName; }
				set { customHandlerName = value; }
			}

			public Type HandlerType
			{
				get
				{
					// Resolved once and cached. throwOnError makes a missing type throw, and
					// ignoreCase lets the name, lower-cased by ParseParameters, still resolve.
					if(handlerType == null)
					{
						handlerType = Type.GetType(CustomHandlerName, true, true);
					}
					return handlerType;
				}
			}

			public NameValueCollection Params
			{
				// Holds every name=value pair from the configuration string, including
				// unrecognized ones. It is read-only after string construction, so Add then
				// throws.
				get { return paramCollection; }
			}

			private ParameterCollection paramCollection = new ParameterCollection();
			private TimeSpan timeout = TimeSpan.FromMinutes(3);
			private string url = string.Empty;
			private string directory = string.Empty;
			private string customHandlerName = typeof(DefaultImageHandler).FullName;

			internal StorageSettings()
			{
			}

			internal StorageSettings(string parameters)
			{
				ParseParameters(parameters);
				// Locked after parsing, so callers can read Params but not change it.
				paramCollection.SetReadOnly(true);
			}

			public bool IsInfinite()
			{
				// Timeout equals MaxValue only when a timeout of -1 was configured.
				return Timeout == TimeSpan.MaxValue;
			}

			internal IImageHandler CreateImageHandler()
			{
				if(handlerConstructor == null)
				{
					LoadHandlerConstructor();
				}
				// Returns a new handler instance on each call. The result is null if the type does
				// not implement IImageHandler.
				return handlerConstructor.Invoke(new object[0]) as IImageHandler;
			}

			private void LoadHandlerConstructor()
			{
				// Accepts a parameterless instance constructor, whether public or not.
				handlerConstructor = HandlerType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], new ParameterModifier[0]);
				if(handlerConstructor == null)
				{
					throw new ApplicationException(StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓕᓘᓊᓍᒉᓝᓢᓙᓎᒉ") + HandlerType.FullName);
				}
				// The constructor is already cached at this point, so this call does not recurse.
				// It checks that the type implements IImageHandler.
				if(CreateImageHandler() == null)
				{
					throw new ApplicationException(StringDecoder.Decode("ᒽᓢᓙᓎᒉ") + ChartHttpHandler.CurrentStorage().HandlerType.FullName + StringDecoder.Decode("ᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓜᓞᓙᓙᓘᓛᓝᒉᒬᓑᓊᓛᓝᒱᓝᓝᓙᒱᓊᓗᓍᓕᓎᓛᒗᒲᓖᓊᓐᓎᒱᓊᓗᓍᓕᓎᓛᒉᓒᓗᓝᓎᓛᓏᓊᓌᓎᒗ"));
				}
			}

			private void ParseParameters(string parameters)
			{
				// Empty segments are dropped, pairs without '=' are ignored, and only the first
				// '=' splits, so "a=b=c" yields the name "a" and the value "b=c". Names and values
				// are trimmed and lower-cased, and names are matched by prefix.
				foreach(string parameter in parameters.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string pair = parameter.Trim();
					int index = pair.IndexOf('=');
					if(index != -1)
					{
						string name = pair.Substring(0, index).Trim().ToLower();
						string value = pair.Substring(index + 1).Trim().ToLower();
						paramCollection.Add(name, value);

						if(name.StartsWith(StringDecoder.Decode("ᓜᓝᓘᓛ")))
						{
							if(value.StartsWith(StringDecoder.Decode("ᓖᓎᓖᓘᓛᓢ")))
							{
								this.StorageType = StorageType.Memory;
							}
							else if(value.StartsWith(StringDecoder.Decode("ᓏᓒᓕᓎ")))
							{
								this.StorageType = StorageType.File;
							}
							else
							{
								throw new ArgumentException(StringDecoder.Decode("ᒾᓗᓔᓗᓘᓠᓗᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒣ") + name + StringDecoder.Decode("ᒦ") + value);
							}
						}
						else if(name.StartsWith(StringDecoder.Decode("ᓞᓛᓕ")))
						{
							// A separator is appended when missing, so file names can be joined
							// directly after the Url.
							if(!value.EndsWith(StringDecoder.Decode("ᒘ")))
							{
								value += StringDecoder.Decode("ᒘ");
							}
							Url = value;
						}
						else if(name.StartsWith(StringDecoder.Decode("ᓍᓒᓛ")))
						{
							Directory = value;
						}
						else if(name.StartsWith(StringDecoder.Decode("ᓝᓒᓖᓎ")))
						{
							try
							{
								// For example, "20" gives 20 seconds and -1 means infinite. Values
								// below -1, and non-numbers, end in an ApplicationException that
								// wraps the cause.
								int seconds = int.Parse(value);
								if(seconds < -1)
								{
									throw new ArgumentException(StringDecoder.Decode("ᒿᓊᓕᓞᓎᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓕᓎᓜᓜᒉᓝᓑᓊᓗᒉᒖᒚᒗ"));
								}
								if(seconds == -1)
								{
									Timeout = TimeSpan.MaxValue;
								}
								else
								{
									Timeout = TimeSpan.FromSeconds(seconds);
								}
							}
							catch(Exception ex)
							{
								throw new ApplicationException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓝᓒᓖᓎᓘᓞᓝᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗ"), ex);
							}
						}
						else if(name.StartsWith(StringDecoder.Decode("ᓑᓊᓗᓍᓕᓎᓛ")))
						{
							CustomHandlerName = value;
						}
					}
				}

				// Validation runs once, after all pairs are applied, so the order of the pairs
				// does not matter.
				Validate();
			}

			private void Validate()
			{
				switch(this.StorageType)
				{
					case StorageType.File:
						// File storage needs a Url. The directory defaults to the Url mapped to
						// disk, which requires a current request.
						if(Url == string.Empty)
						{
							throw new ArgumentException(StringDecoder.Decode("ᒶᓒᓜᓜᓒᓗᓐᒉᒐᓞᓛᓕᒐᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗ"));
						}

						string path = Directory;
						if(path == string.Empty)
						{
							try
							{
								path = HttpContext.Current.Server.MapPath(Url);
							}
							catch(Exception ex)
							{
								throw new ApplicationException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᒐᓞᓛᓕᒐᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗ"), ex);
							}
						}

						// Normalizes the separators and ensures a trailing one, so callers can
						// append file names directly.
						path = path.Replace(StringDecoder.Decode("ᒘ"), StringDecoder.Decode("ᓅ"));
						if(!path.EndsWith(StringDecoder.Decode("ᓅ")))
						{
							path += StringDecoder.Decode("ᓅ");
						}

						if(!System.IO.Directory.Exists(path))
						{
							throw new ApplicationException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓝᓎᓖᓙᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗᓄ") + path + StringDecoder.Decode("ᓆ"));
						}

						// check write access to the directory
						try
						{
							// Checks write access by creating an empty GUID-named file. Failing to
							// delete it afterwards is ignored.
							string testFile = path + Guid.NewGuid().ToString();
							using(FileStream stream = File.Create(testFile))
							{
							}
							try
							{
								File.Delete(testFile);
							}
							catch
							{
							}
						}
						catch(Exception ex)
						{
							throw new ApplicationException(StringDecoder.Decode("ᒽᓑᓎᒉᓝᓎᓖᓙᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉᓒᓗᒉᓌᓑᓊᓛᓝᒉᓑᓊᓗᓍᓕᓎᓛᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᓒᓜᒉᓗᓘᓝᒉᓊᓌᓌᓎᓜᓒᓋᓕᓎᒗᓄ") + path + StringDecoder.Decode("ᓆ"), ex);
						}

						// Stores the normalized path as the directory actually used.
						Directory = path;
						break;
					case StorageType.Memory:
						break;
				}

				if(CustomHandlerName != string.Empty)
				{
					// Loads the handler constructor now, so a bad handler type fails when the
					// configuration is read rather than on the first Store.
					LoadHandlerConstructor();
				}
			}

			internal void SetTempFileStorage()
			{
				// Used when no request is running: files go straight into the system temp folder,
				// with a 3-second timeout.
				this.StorageType = StorageType.File;
				Timeout = TimeSpan.FromSeconds(3);
				Url = Path.GetTempPath();
				Directory = Path.GetTempPath();
			}

			internal void SetDefaultFileStorage()
			{
				this.StorageType = StorageType.File;
				Timeout = TimeSpan.FromMinutes(3);
				// Empty paths mean every request resolves locations from the control's ImageUrl
				// through ResolvePaths.
				Url = string.Empty;
				Directory = string.Empty;
			}

			private class ParameterCollection : NameValueCollection
			{
				internal void SetReadOnly(bool value)
				{
					// Exposes NameValueCollection's protected IsReadOnly setter so the settings
					// can lock the collection.
					this.IsReadOnly = value;
				}

				public ParameterCollection()
				{
				}
			}
		}

		/// <summary>
		/// Stores and retrieves image data.
		/// </summary>
		public interface IImageHandler
		{
			void Store(StorageSettings settings, string key, byte[] data);
			/// <summary>
			/// OutputImage treats a null result as a missing image and an empty array as an empty
			/// body.
			/// </summary>
			void Retrieve(StorageSettings settings, string key, out byte[] data);
			void Remove(StorageSettings settings, string key);
			bool Exists(StorageSettings settings, string key);
		}

		/// <summary>
		/// Image storage kinds.
		/// </summary>
		public enum StorageType
		{
			/// <summary>
			/// Memory is 0, so an uninitialized StorageType and a default StorageSettings both mean
			/// memory storage.
			/// </summary>
			Memory = 0,
			File = 1,
		}

		#endregion
	}
}
