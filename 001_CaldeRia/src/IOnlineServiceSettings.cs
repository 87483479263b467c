/*
 * Settings for an online service: enabled flag, auto-connect flag and service type, each with
 * getter and setter.
 */
using CaldeRia.Infrastructure.Intelligence;

public interface IOnlineServiceSettings {
	bool IsEnabled();
	void SetEnabled(bool enabled);
	bool IsAutoConnect();
	void SetAutoConnect(bool autoConnect);
	OnlineServiceType GetServiceType();
	void SetServiceType(OnlineServiceType serviceType);
}
