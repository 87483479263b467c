/*
 * Kinds of notification: Info or Warning.
 */
using System.Windows.Forms;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Infrastructure.GUI;

namespace CaldeRia.Entities {
	public enum NotificationType {
		Info,
		Warning,
	}

}
