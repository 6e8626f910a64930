/*
 * Holds status code error message texts as string constants that are read by name; the struct
 * itself holds no instance data.
 */
namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for StatusCodeAppletErrorMsg.
	/// </summary>
	public struct StatusCodeAppletErrorMsg
	{
		public const string NOGROUPKEY		= "No group key was found for the Duplicate Per Status Code node.";
		/// <summary>
		/// The limit of 10 is written only into this text, so it has to be kept in step by hand.
		/// </summary>
		public const string STATUSCODELEN	= "Status code length exceeds maximum length of 10.";
		public const string STATUSCODEDUP	= "Status Code already exists";

	}
}
