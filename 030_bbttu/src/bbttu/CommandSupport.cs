namespace bbttu
{
	/// <summary>
	/// Command support flags.
	/// </summary>
	/// <exclude />
	internal class CommandSupport
	{
		private bool supportsMountCommand;

		/// <summary>
		/// Initializes the <see cref="CommandSupport"/> class.
		/// </summary>
		/// <param name="supportsMountCommand">Value indicating whether the 'mount' command is supported.</param>
		public CommandSupport(bool supportsMountCommand)
		{
			this.SupportsMountCommand = supportsMountCommand;
		}

		/// <summary>
		/// 'mount' command is supported.
		/// </summary>
		public bool SupportsMountCommand
		{
            get
            {
                return supportsMountCommand;
            }
            // Only the constructor calls this setter, so an instance never changes after creation.
            private set
            {
                supportsMountCommand = value;
            }
		}

		/// <summary>
		/// Changes the value in current instance if needed.
		/// </summary>
		/// <param name="supportsMountCommand">The value to apply to current instance.</param>
		/// <returns>This instance, or a new instance holding the given value.</returns>
		public CommandSupport WithSupportsMountCommand(bool supportsMountCommand)
		{
			// A different value yields a new instance, leaving shared instances untouched; an
			// equal value returns this same instance.
			if (SupportsMountCommand != supportsMountCommand)
				return new CommandSupport(supportsMountCommand);

			return this;
		}
	}
}
