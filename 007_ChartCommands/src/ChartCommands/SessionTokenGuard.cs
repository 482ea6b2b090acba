namespace ChartCommands
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.Web;

	/// <summary>
	/// Utility class to prevent post back data spoofing.
	/// </summary>
	sealed class SessionTokenGuard
	{
		Guid m_valid;
		Exception m_error;
		bool m_active;

		/// <summary>
		/// Call in OnInit after LoadViewState is called. Creates a cookie with a key.
		/// </summary>
		internal SessionTokenGuard()
		{
			Invalidate(false);
		}

		private void Invalidate(bool isValid)
		{
			if (HttpContext.Current == null)
			{
				return;
			}
			HttpContext currentContext = HttpContext.Current;
			m_error = null;

			if (!isValid && currentContext.Session[SessionKey] != null)
			{
				m_valid = new Guid((string)currentContext.Session[SessionKey]);
			}
			else
			{
				m_valid = System.Guid.NewGuid();
				currentContext.Session[SessionKey] = m_valid.ToString();
			}

			var allKeys = new List<string>();
			allKeys.AddRange(currentContext.Response.Cookies.AllKeys);
			if (!allKeys.Contains(CookieKey))
			{
				currentContext.Response.Cookies.Add(new HttpCookie(CookieKey, m_valid.ToString()));
			}
			else
			{
				currentContext.Response.Cookies[CookieKey].Value = m_valid.ToString();
			}
			m_active = true;
		}

		/// <summary>
		/// Call in LoadViewState directly passing the viewstate string.
		/// </summary>
		internal void ValidateToken(string viewState)
		{
			if (!m_active)
			{
				return;
			}
			m_error = null;
			int keyId = viewState.IndexOf(CookieKey + StringDecoder.Decode("ᒦ"));
			try
			{
				if (keyId > -1)
				{
					string guid = viewState.Substring(keyId + CookieKey.Length + 1);
					if (new Guid(guid).CompareTo(m_valid) != 0)
					{
						m_error = new SecurityException(StringDecoder.Decode("ᒻᓎᓚᓞᓎᓜᓝᒉᓒᓜᒉᓗᓘᓝᒉᓊᓕᓕᓘᓠᓎᓍ"));
					}
				}
				else
				{
					m_error = new SecurityException(StringDecoder.Decode("ᒻᓎᓚᓞᓎᓜᓝᒉᓒᓜᒉᓗᓘᓝᒉᓊᓕᓕᓘᓠᓎᓍ"));
				}
			}
			catch (Exception)
			{
				m_error = new SecurityException(StringDecoder.Decode("ᒻᓎᓚᓞᓎᓜᓝᒉᓒᓜᒉᓗᓘᓝᒉᓊᓕᓕᓘᓠᓎᓍ"));
			}
			if (m_error != null)
			{
				throw m_error;
			}
			Invalidate(true);
		}

		/// <summary>
		/// Call in LoadViewState to check post back data validity.
		/// </summary>
		internal void ThrowIfInvalid()
		{
			if (m_error != null)
			{
				throw m_error;
			}
		}

		private static string CookieKey = StringDecoder.Decode("ᓈᓈᓍᓗᓜᓜᓌᓑᓊᓛᓝ");
		private static string SessionKey = StringDecoder.Decode("ᓈᓈᓍᓗᓌᓜᓜᓑᓊᓛᓝᓈ");
	}
}
