/*
 * Builds the initial client response for an OAuth2 bearer-token SASL login, where the password
 * argument carries the access token.
 */
using System;
using System.Text;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	class SecurityUtil
	{
		public static string EncodeOAuth2SaslInitialClientResponse(string username, string password)
		{
			if (String.IsNullOrEmpty(password))
			{
				throw new ArgumentException(@"Access token cannot be null or empty.", "password");
			}

			// if username is empty/null return only token
			if (String.IsNullOrEmpty(username))
			{
				// With no username the bare token is returned without Base64 encoding.
				return password;
			}

			// encode token
			// The format of the response is
			//	user={username}ctrl+Aauth=Bearer {access}ctrl+Actrl+A
			// This data is Base64 encoded.
			var asciiSource = StringUtil.Format("user={0}{1}auth=Bearer {2}{1}{1}", username, (char)1, password);
			// Encoding.ASCII turns non-ASCII characters in the username or token into question
			// marks.
			var bytes = Encoding.ASCII.GetBytes(asciiSource);
			return Convert.ToBase64String(bytes);
		}
	}
}
