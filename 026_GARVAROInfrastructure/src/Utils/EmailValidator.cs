/*
 * Checks that a string has an email shape: name part, "@", domain, a dot and a suffix of 2 to 15
 * letters, ignoring case.
 */
using System.Text.RegularExpressions;

namespace GARVARO.Infrastructure.Utils
{
	public static class EmailValidator
	{
		public static bool IsValidEmail(string email)
		{
			// Null and strings shorter than six characters fail before the regex runs.
			if (email != null && email.Length >= 6)
			{
				Regex regex = new Regex(@"^([a-z0-9_\.\+-]+)@([\da-z\.-]+)\.([a-z]{2,15})$"
					, RegexOptions.IgnoreCase);
				return regex.IsMatch(email);
			}
			return false;
		}
	}
}
