[System.Flags]
internal enum ProtectionFlags
{
	Initialized = 16
}
