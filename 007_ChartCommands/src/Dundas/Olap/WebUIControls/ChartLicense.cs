/*
 * Carries a license key for the provider that created it. LicenseKey returns the key exactly as
 * given to the constructor, and Dispose does nothing.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Dundas.Olap;

namespace Dundas.Olap.WebUIControls
{
	public class ChartLicense : License
	{
		private ChartLicenseProvider owner;
		private string key;

		/// <param name="owner"></param>
		/// <param name="key"></param>
		public ChartLicense(ChartLicenseProvider owner, string key)
		{
			this.owner = owner;
			this.key = key;
		}

		public override string LicenseKey
		{
			get
			{
				return this.key;
			}
		}

		public override void Dispose()
		{
		}
	}
}
