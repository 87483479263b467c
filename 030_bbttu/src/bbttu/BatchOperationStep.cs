namespace bbttu
{
	/// <summary>
	/// Step of a batch file operation (traversal, transfer or delete), reported as the state of
	/// the operation that runs it.
	/// </summary>
	internal enum qqape
	{
		asnfh = 0, // none
		glqru, // hierarchy retrieving
		wmilk, // hierarchy retrieved
		zjqgw, // directory retrieving
		oyoze, // directory retrieved
		milxf, // directory processing
		gnehd, // file transferring or deleting
		twxpw, // data block processed
		cdqlv, // file transferred
		lyyao, // file deleted
		shlwq, // directory deleted
		qkvbu, // completed
	}
}
