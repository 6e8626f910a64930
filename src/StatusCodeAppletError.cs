namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for StatusCodeAppletError.
	/// </summary>
	public struct StatusCodeAppletError
	{
		public const int NOGROUPKEY  = 1;
		public const int CANNOTDELETE = 2;
	}
}
