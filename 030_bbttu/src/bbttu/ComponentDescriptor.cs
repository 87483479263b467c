using System;
using System.Reflection;
using Rebex;

namespace bbttu {
	/// <summary>
	/// Only for internal use.
	/// Full API may change.
	/// Describes one Rebex component.
	/// </summary>
	internal class ComponentDescriptor {
		private Assembly m_assembly;
		private wtsdr m_id;
		private string m_name;
		private int m_version;
		private string m_suffix;
		private string m_platform;
		private jgiuu m_edition;


		/// <summary>
		/// Gets the assembly.
		/// </summary>
		/// <value>The calling assembly, or <c>null</c> when it could not be determined.</value>
		public Assembly Assembly { get { return m_assembly; } private set { m_assembly = value; } }

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public wtsdr Id { get { return m_id; } private set { m_id = value; } }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return m_name; } private set { m_name = value; } }

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
		public int Version { get { return m_version; } private set { m_version = value; } }

		/// <summary>
		/// Gets the build suffix.
		/// </summary>
		/// <value>The build suffix.</value>
		public string Suffix { get { return m_suffix; } private set { m_suffix = value; } }

		/// <summary>
		/// Gets the target platform.
		/// </summary>
		/// <value>The target platform.</value>
		public string Platform { get { return m_platform; } private set { m_platform = value; } }

		/// <summary>
		/// Gets the edition.
		/// </summary>
		/// <value>The edition.</value>
		public jgiuu Edition { get { return m_edition; } private set { m_edition = value; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentDescriptor" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="name">The displayed name</param>
		/// <param name="build">The build.</param>
		/// <param name="version">The public version (and suffix).</param>
		/// <param name="platform">The platform.</param>
		/// <param name="edition">The edition.</param>
		public ComponentDescriptor(wtsdr id, string name, int build, string version, string platform, jgiuu edition) {
			// The calling assembly is looked up only when this flag is clear. Otherwise, or if the
			// lookup throws, Assembly stays null.
			if (!cpvbk.psouw) {
				try {
					// This returns the assembly of the method that called this constructor, so the
					// constructor must be invoked from the component's own assembly.
					Assembly = Assembly.GetCallingAssembly();
				} catch {
					Assembly = null;
				}
			}
			Id = id;
			// Always prefixed, e.g. name "Terminal" gives "Rebex.Terminal", which ToString
			// returns.
			Name = "Rebex." + name;
			// The version string is stored as Suffix, while the numeric build becomes Version.
			Suffix = version;
			Platform = platform;
			Edition = edition;
			Version = build;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString() {
			return Name;
		}
	}
}
