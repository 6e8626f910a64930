namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseReviewDetailWiz
	{
		/// <summary>
		/// Values of the rbaCaseDetail1 radio list, numbered as in the other detail page wizards.
		/// </summary>
		public enum eDETAILPAGESELECTION
		{
			CREATE = 1,
			MODIFY = 2,
			SELECT = 3,
			DELETE = 4
		}
	}
}
