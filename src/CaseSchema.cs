namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Names of the Case business object, as the formula events are registered under it.
	/// </summary>
	public struct CaseSchema
	{
		public const string BUSINESSPACKAGE = "Welririx.CDR.CodeEnforcement.Case";
		public const string AddOnCondition = "AddOnCondition";
	}
}
