namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Segments of the access paths under which case types and their detail types keep their access groups.
	/// </summary>
	public struct CaseAccessSchema
	{
		public const string ACCESSGROUPPATH = "CDR/Code Enforcement";
		public const string CASETYPES = "Case Types";
		public const string CASEDETAIL = "Case Detail";
	}
}
