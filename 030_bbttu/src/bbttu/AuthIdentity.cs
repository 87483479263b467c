/*
 * Holds a user name, domain and password as wide-string fields, each followed by its length, plus
 * a flags word, all in a struct laid out for marshalling to unmanaged code.
 */
using System;
using System.Runtime.InteropServices;

namespace bbttu
{
	internal struct AuthIdentity
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string User;
		internal int UserLength;
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Domain;
		internal int DomainLength;
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string Password;
		internal int PasswordLength;
		internal int Flags;

		/// <summary>
		/// The parameters come in the order user, password, domain, which differs from the field
		/// order; each length counts UTF-16 characters, and a null string gets length 0.
		/// </summary>
		internal AuthIdentity ( string  userName, string  password, string  domain )
		{
			this.User = userName;
			this.UserLength = ( ( userName == null )  ?  0  :  userName.Length );
			this.Password = password;
			this.PasswordLength = ( ( password == null )  ?  0  :  password.Length );
			this.Domain = domain;
			this.DomainLength = ( ( domain == null )  ?  0  :  domain.Length );
			this.Flags = 2 ;
		}
	}
}
