/*
 * Releases a nonzero SSPI context through DeleteSecurityContext when uelxq is false, then calls
 * ayruy before the base cleanup runs.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Security;

namespace bbttu {
	class SspiContextHandle : ivzdg {
		[SecuritySafeCritical]
		protected override void xxigh(bool disposing) {
			if (lkdgz() != IntPtr.Zero && !uelxq) {
				Rebex.Security.Authentication.SspiAuthentication.DeleteSecurityContext(lkdgz());
				ayruy();
			}
			base.xxigh(disposing);
		}
	}
}
