/*
 * Contract that checks whether a session is valid and returns its user group.
 */
using CaldeRia.Infrastructure.Contracts.System;

public interface SessionProviderBase {
	bool IsValidSession();
	CaldeRia.App.Shared.Account.UserGroup GetSessionUserGroup();
}
