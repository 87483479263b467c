namespace Rebex.IO.FileSystem
{
	using System;
	/// <summary>
	/// Settings that control the behavior of the file system server
	/// and possibly the underlying file system.
	/// </summary>
	public sealed class FileSystemProviderSettings
	{
		#region Static Fields (1) 

		private static readonly bbttu.liebd<FileSystemProviderSettings> defaultSettings = new bbttu.liebd<FileSystemProviderSettings>(new FileSystemProviderSettings());

		#endregion Static Fields 
		#region Fields (1) 

		private readonly bbttu.liebd<SettingsHolder> currentHolder = new bbttu.liebd<SettingsHolder>();

		#endregion Fields 
		#region Constructors (2) 

		/// <summary>
		/// Initializes a new instance of the <see cref="Rebex.IO.FileSystem.FileSystemProviderSettings"/> class with default values.
		/// </summary>
		public FileSystemProviderSettings()
		{

            // Defaults: strict checks and directory methods off, logging off with no writer, drive
            // registration on, empty drive name, unlocked.
            const string driveName = "";
            const ILogWriter logWriter = null;
            const bool enableRegistrationAsDrive = true;

            currentHolder.nfwyc(new SettingsHolder(false, false, false, false, false, logWriter, enableRegistrationAsDrive, driveName, false));
		}
		/// <summary>
		/// Builds a copy of the given holder with its own lock flag; icsko uses this to make a
		/// locked snapshot.
		/// </summary>
		private FileSystemProviderSettings(SettingsHolder settingsHolder, bool locked)
		{
			var holder = new SettingsHolder(settingsHolder.StrictChecks,
				settingsHolder.LengthForDirectories,
				settingsHolder.ContentForDirectories,
				settingsHolder.SaveForDirectories,
				settingsHolder.Logging,
				settingsHolder.LogWriter,
				settingsHolder.RegistrationAsDrive,
				settingsHolder.DriveName,
				locked);
            currentHolder.nfwyc(holder);
		}
		#endregion Constructors 
		#region Public Properties (10) 

		/// <summary>
		/// Gets or sets the value indicating whether support for GetLength method for directory nodes
		/// is enabled in file system server.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if support for GetLength method for directory nodes is enabled in file system server; otherwise, <see langword="false"/>.
		/// </value>
		public bool EnableGetLengthMethodForDirectories
		{
			get { return CurrentSettings.LengthForDirectories; }
			set { UpdateSettings(settings => { settings.LengthForDirectories = value; return settings; }); }
		}

		/// <summary>
		/// Gets or sets the value indicating whether file system server operates in strict mode or not.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if file system server operates in strict mode; otherwise, <see langword="false"/>.
		/// </value>
		public bool EnableStrictChecks
		{
			get { return CurrentSettings.StrictChecks; }
			set { UpdateSettings(settings => { settings.StrictChecks = value; return settings; }); }
		}

		/// <summary>
		/// Gets the value indicating whether support for GetContent method for directory nodes is
		/// enabled.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if support for GetContent method for directory nodes is
		/// enabled; otherwise, <see langword="false"/>.
		/// </value>
		public bool EnableGetContentMethodForDirectories
		{
			get { return CurrentSettings.ContentForDirectories; }
			set { UpdateSettings(settings => { settings.ContentForDirectories = value; return settings; }); }
		}

		/// <summary>
		/// Gets the value indicating whether support for SaveContent method for directory nodes
		/// is enabled.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if support for SaveContent method for directory nodes is
		/// enabled; otherwise, <see langword="false"/>.
		/// </value>
		public bool EnableSaveContentMethodForDirectories
		{
			get { return CurrentSettings.SaveForDirectories; }
			set { UpdateSettings(settings => { settings.SaveForDirectories = value; return settings; }); }
		}

		/// <summary>
		/// This flag can be set apart from LogWriter, so it may be true while the writer is null.
		/// </summary>
		internal bool meurd
		{
			get { return CurrentSettings.Logging; }
			set { UpdateSettings(settings => { settings.Logging = value; return settings; }); }
		}

		/// <summary>
		/// Gets a value indicating whether and how to log FileSystem server activity.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return CurrentSettings.LogWriter; }
			set
			{

				// Logging follows the writer: a non-null writer turns it on and null turns it off.
				UpdateSettings(settings =>
				{
					settings.LogWriter = value;
					settings.Logging = value != null;
					return settings;
				} );
			}
		}

		/// <summary>
		/// Gets the value indicating whether the file system server can be registered (mapped to drive and accessed through the NT file system request) in the system.
		/// </summary>
		/// <value>Indicates whether the server can be registered in the system.</value>
		public bool EnableRegistrationAsDrive
		{
			get { return CurrentSettings.RegistrationAsDrive; }
			set { UpdateSettings(settings => { settings.RegistrationAsDrive = value; return settings; }); }
		}

		/// <summary>
		/// Gets the desired drive name for file system server registration.
		/// </summary>
		/// <value>The name of the drive for file system registration.</value>
		public string DriveName
		{
			get { return CurrentSettings.DriveName; }
			set { UpdateSettings(settings => { settings.DriveName = value; return settings; }); }
		}

		/// <summary>
		/// Gets the default settings for the file system server.
		/// </summary>
		public static FileSystemProviderSettings Default
		{
			get { return (FileSystemProviderSettings)defaultSettings; }
			set
			{
				// Null is ignored, so this setter never makes Default null.
				if (value == null) return;
				defaultSettings.nfwyc(value);
			}
		}
		private SettingsHolder CurrentSettings
		{
			get { return currentHolder.usrvj; }
		}
		#endregion Public Properties 
		#region Internal Methods (1) 

		/// <summary>
		/// Returns a locked copy and leaves the original editable. Settings that are already locked
		/// are returned as they are, so repeated calls make no further copies. Any setter on the
		/// locked copy throws FileSystemException.
		/// </summary>
		internal FileSystemProviderSettings icsko()
		{
			if (currentHolder.usrvj.IsLocked) return this;
			return new FileSystemProviderSettings(currentHolder.usrvj, true);
		}
		#endregion Internal Methods 
		#region Private Methods (1) 

		/// <summary>
		/// Holders are never changed once published. The change is made on a copy, and qcecl gets a
		/// predicate that compares the current holder by reference with the one read at the start.
		/// The lock check runs before the copy, so locked settings throw without ever calling
		/// update.
		/// </summary>
		private void UpdateSettings(Func<SettingsHolder, SettingsHolder> update)
		{
			var originalSettings = CurrentSettings;
			originalSettings.ThrowIfLocked();

			// The copy constructor always yields an unlocked holder, so the assignments in update
			// pass ThrowIfLocked.
			var settingsCopy = new SettingsHolder(originalSettings);
			settingsCopy = update(settingsCopy);

			currentHolder.qcecl(settingsCopy, (actualSettings, newSettings) => ReferenceEquals(actualSettings, originalSettings));
		}
		#endregion Private Methods 
		#region Nested Classes (1) 

		/// <summary>
		/// One snapshot of all settings. If it is built with locked set to true, every setter
		/// throws FileSystemException.
		/// </summary>
		private class SettingsHolder
		{
			#region Constants (1) 

			private const string LockedMessage = "FileSystemSettings are locked.";

			#endregion Constants 

			#region Fields (9)

			private bool strictChecks;
			private bool contentForDirectories;
			private bool isLocked;
			private bool registrationAsDrive;
			private bool saveForDirectories;
			private bool logging;
			private ILogWriter logWriter;
			private bool lengthForDirectories;
			private string driveName;

			#endregion Fields 
			#region Constructors (2) 

			//copy constructor
			public SettingsHolder(SettingsHolder originalSettings)
				: this(
					originalSettings.StrictChecks,
					originalSettings.LengthForDirectories,
					originalSettings.ContentForDirectories,
					originalSettings.SaveForDirectories,
					originalSettings.Logging,
					originalSettings.LogWriter,
					originalSettings.RegistrationAsDrive,
					originalSettings.DriveName,
					false
				)
			{
			}

			public SettingsHolder(
				bool enableStrictChecks,
				bool enableGetLengthMethodForDirectories,
				bool enableGetContentMethodForDirectories,
				bool enableSaveContentMethodForDirectories,
				bool enableLogging, ILogWriter logWriter,
				bool enableRegistrationAsDrive,
				string driveName,
				bool locked
				)
			{
				this.StrictChecks = enableStrictChecks;
				this.LengthForDirectories = enableGetLengthMethodForDirectories;
				this.ContentForDirectories = enableGetContentMethodForDirectories;
				this.SaveForDirectories = enableSaveContentMethodForDirectories;
				this.Logging = enableLogging;
				this.LogWriter = logWriter;
				this.RegistrationAsDrive = enableRegistrationAsDrive;
				this.DriveName = driveName;
				// Must stay last. Once the flag is true every setter throws, so setting it earlier
				// would make the remaining assignments fail.
				this.IsLocked = locked;
			}
			#endregion Constructors 

			#region Properties (9) 

			public bool StrictChecks
			{
				get { return this.strictChecks; }
				set
				{
					ThrowIfLocked();
					this.strictChecks = value;
				}
			}

			public bool LengthForDirectories
			{
				get { return this.lengthForDirectories; }
				set
				{
					ThrowIfLocked();
					this.lengthForDirectories = value;
				}
			}

			public bool ContentForDirectories
			{
				get { return this.contentForDirectories; }
				set
				{
					ThrowIfLocked();
					this.contentForDirectories = value;
				}
			}

			public bool SaveForDirectories
			{
				get { return this.saveForDirectories; }
				set
				{
					ThrowIfLocked();
					this.saveForDirectories = value;
				}
			}

			public bool Logging
			{
				get { return this.logging; }
				set
				{
					ThrowIfLocked();
					this.logging = value;
				}
			}

			public ILogWriter LogWriter
			{
				get { return logWriter; }
				set
				{
					ThrowIfLocked();
					logWriter = value;
				}
			}

			public bool IsLocked
			{
				get { return isLocked; }
				// There is no lock check here because only the constructor sets this, so a holder
				// cannot be unlocked after it is built.
				private set
				{
					isLocked = value;

				}
			}

			public bool RegistrationAsDrive
			{
				get { return registrationAsDrive; }
				set
				{
					ThrowIfLocked();
					registrationAsDrive = value;
				}
			}

			public string DriveName
			{
				get { return driveName; }
				set
				{
					ThrowIfLocked();
					// Null is stored as an empty string, so DriveName never returns null.
					this.driveName = value ?? string.Empty;
				}
			}

			#endregion Properties 

			#region Public Methods (1)

			public void ThrowIfLocked()
			{
				if (this.IsLocked) throw new FileSystemException(LockedMessage);
			}
			#endregion Public Methods 
		}

		#endregion Nested Classes 
	}
}
