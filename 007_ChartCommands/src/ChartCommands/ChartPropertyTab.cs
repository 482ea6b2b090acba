using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Design;

using Dundas.Olap.WebUIControls;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace ChartCommands
{
	/// <summary>
	/// This property tab class just returns the chart properties.
	/// </summary>
	internal class ChartPropertyTab : System.Windows.Forms.Design.PropertyTab
	{
        private string tabImageData = "H4sIAAAAAAAAA+2aX2yURRDAv6MWwYitkIgPpvFMYUjURP4lFuse0NByvePu+Dcx5T4CByVt9wq2vZoQXrigMTyQkDQJCdV2hUDEWP6XZ/naKBKoJIqpsQhupy5ft19Lh7MFMiZMcr/MbueGubnd2beGe0ChhDzcAJoGWdMd4mMEEghpEjRE1k/wkGbwkKHjI+FQ6vQvmTTmaUfDe8JaUsUA9uqleL6VehserzC9TY2XKlpH54Xuzh7tne6hAFbHz8ifnyeGsR4lFsOajDQ2oIZJylFJOWX7kDiKbbGtsT22yaJsYw3WIsoW2dAsoU2WzZJmCW2+0CpLpWWzhDZfaJel0rJZQpsv6JIl5ba3bU+ib8f7JMz0ubH0h3ac/bsW0+lCCRTNm0ek0eLgEAmtoqKCsuAXNZa7maxnuiD2Un1wK/Ov3EWdMqyWZihA2sJ+tiKrzidT61q7xQc+vyzD2rKq9g936znsguuw3t/01GKx4pNRF7kZhjINqheXQKW09bYX1OOJ0fEvK6R47AIR//gBRAtRqQo+VUsVj05PZ8Vf2TMeli96A2ZCwuHlo2fxy6Q9KWOrMLN4Re4fCeGUWnEq06PBzqSzk51HT80n73OPHlHBiOWVRnAFWFt8m+3NqsvM5NbW3jly6lU8lleOzAcvn97IX2CdpWyzCkuElvl8JEqnLI6RiEt3X9X1GBSmkYVMZsgDjmbV5QoOVUsFj05vb/BmahMsCZfEUsxIOApDCqBoXoD4suay8rktC7ZfOR8MBpWJsqF5oOGA6UmVWkWJwrAWYzV2IC2haBFFyyhmDBzFtthW2B7b5FC2sAJrBWUL7WiIQi6UbaFtDTG0bZZtoW0NMbRdlm2hbQ0xtF2WbaFtDTG0XZZtoW0NMbQ9lm2hbQ0xtF2RbaFtDTG0PZFtoW0NMbQ9kW2h7Sox/H2WbaFtDTG0Ad8NTS3xNg2AO6epOd6mAXDnNA3H2zQAAt0jtKYo1iNoOKNIgqsqIKnQdIE6o3HBRk0QCQRtwcKb4M7YSM5SvU8K5UlRi9bh5SZPk3GSRWy8m1rnmTYmn6SjhOljmkQ/TjOEW5Abn6Rg0NvDHiYgwRjGUUw99j81CUg+BgkkmMgETGSf1k2QBIP/0CQg2RgkkGxe52kSFHTIAoJTt4Eheh0okHS/6mGYbqJ61GXLZj2lhO4nsZB3/o3UNwBgX9Cf5XK6j5KQj2hkOB3ooqLi36rJdvij/Gf500yFZbM1WCuhKaDKglYFrXolukRXacGrtOBVOvAqHXiVDrxKB16lA6/SgVfpwKt04FU68CodeJUOvEoHXqUDr9KBV+nAq3TgVTrwKh14lUZyR7G24u4A6e5qbI+7q7G97q6W8meUT/lT5i4FsClwh39yQApGhSCpkDXdoWxR0SCvBV8RL/nsy9JEn02bAOCEFWZUQNKhyYAmBZqc14hXSdHbluXOpe4W67KvfTltHIDT1tMoQNqhyoAqA5q1VhVVpUV/yy/oLeslrwVvB89lX/tPbdrczgyU3ABAyZqOlEarg0MktIqKivJAAKvj5+XfMxDDWI8Si2FNRhob0MIk5aiknLJ9SBzFttjW2B7bZFG2sQZrEWWLbGiW0CbLZkmzhDZfaJWl0rJZQpsvtMpSadksoc0X9MtSadssoc0X9MpSaduwWUKbAEpLfQ+XBmAf0EHpVf6iduBVOvAqHXiVDrxKB16lA6/SgVfpwKt04NVSeMlnX5YmQU1NDVXB7//w8k8bUeFlBEQFEJUgOwDZI9klyQ6f+Mj7+OgS3SW6TfQ1AA5Z4UYFJB2aDGhSoEl+jXiVFL1tWe5c6m6xLvval9PGAThtPY0CpB2qDKgyoFlrVVFVWvS3/ILest6iW/R28Fz2tf/UpsntzECpDgCUrOlIabQ6OERCq6ioKA8EsDp+Xv49AzGM9SixGNZkpLEBLUxSjkrKKduHxFFsi22N7bFNFmUba7AWUbbIhmYJbbJsljRLaPOFVlkqLZsltPlCqyyVls0S2nxBvyyVts0S2nxBvyyVts0S2gQAALYNEI8AUAwA\u003d";
		public ChartPropertyTab()
		{
		}

		#region Properties 
		/// <summary>
		/// Property tab name
		/// </summary>
		public override string TabName 
		{ 
			get { return "Chart Properties"; }
		}

		/// <summary>
		/// Gets the tab's bitmap.
		/// </summary>
		/// <returns>The tab's bitmap.</returns>
		public override System.Drawing.Bitmap Bitmap
		{
			get 
			{
				// The stored image data is cut short and cannot be read, so the tab's glyph is
				// drawn: three bars of a column chart.
				Bitmap bitmap = new Bitmap(16, 16);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.FillRectangle(Brushes.RoyalBlue, 2, 8, 3, 7);
					graphics.FillRectangle(Brushes.SeaGreen, 6, 3, 3, 12);
					graphics.FillRectangle(Brushes.IndianRed, 10, 6, 3, 9);
				}
				return bitmap;
			}
		}

        private System.Drawing.Image DecodeImage(string id)
        {
            System.Drawing.Image image = null;

            byte[] imageBytes = System.Convert.FromBase64String(id);

            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.MemoryStream imageDataStream = new System.IO.MemoryStream(imageBytes);
            image = (Image)formatter.Deserialize(imageDataStream);

            // We're done with the stream
            imageDataStream.Close();

            return image;
        }
    
    

		#endregion

		/// <summary>
		/// Checks if this property tab can extend specified object.
		/// </summary>
		/// <param name="extendee">Object to check wether is can extend or not.</param>
		/// <returns>True, if this tab can extend the specified object; otherwise, false.</returns>
		public override bool CanExtend(object extendee) 
		{
			return (extendee is Chart);
		}

		/// <summary>
		/// Gets properties of specified component.
		/// </summary>
		/// <param name="component">Component to get properties of.</param>
		/// <param name="attrs">Array of attributes.</param>
		/// <returns>Collection of properties of specified component.</returns>
		public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attrs) 
		{
			return GetProperties(null, component, attrs);
		}

		/// <summary>
		/// Gets properties of specified component.
		/// </summary>
		/// <param name="context">
		/// An ITypeDescriptorContext that indicates the context in which the conversions occur. 
		/// This context provides extra information for where the arguments come from.
		/// </param>
		/// <param name="component">Component to get properties of.</param>
		/// <param name="attrs">Array of attributes.</param>
		/// <returns>Collection of properties of specified component.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attrs) 
		{
			Chart chart = component as Chart;
		
			if (chart == null) 
			{ 
				TypeConverter cvt = TypeDescriptor.GetConverter(component);
			
				if (cvt != null)
				{
					return cvt.GetProperties(context, component, attrs);
				}
				else 
				{
					return TypeDescriptor.GetProperties(component, attrs); 
				}
			}

			PropertyDescriptorCollection props;

			if (attrs == null)
			{
				props = TypeDescriptor.GetProperties(component);
			}
			else
			{
				props = TypeDescriptor.GetProperties(component, attrs);
			}

			ArrayList properties = new ArrayList();
	
			for (int i = 0; i < props.Count; i++) 
			{
				properties.Add(props[i]);
			}

			PropertyDescriptor[] propertyArray = (PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor));

			return new PropertyDescriptorCollection(propertyArray);	
		}
	}
}
