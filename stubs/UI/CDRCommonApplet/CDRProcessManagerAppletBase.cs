// Stand-in for the CDR common applets: the base of the CDR process (workflow) manager applets.
namespace CDRCommonApplet
{
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Base of the applets that manage a CDR module's case/application types and their workflow.
    /// The current action of the manager is kept in the state value "Action" ("Clone" while a type
    /// is being cloned).
    /// </summary>
    public abstract class CDRProcessManagerAppletBase : VisualApplet
    {
        /// <summary>Codes of the results the process managers report.</summary>
        public struct AppletResultCodes
        {
            public const long NULLComplist = 101L;
            public const long NULLMemoryReference = 102L;
            public const long NOTFOUNDTreeState = 103L;
            public const long FAILEDOperation = 104L;
            public const long FAILEDCaseTypeCloning = 105L;
        }

        /// <summary>True while the manager is cloning a case (application) type.</summary>
        public bool IsCloningApplication
        {
            get { return GetStateValue("Action") as string == "Clone"; }
        }

        /// <summary>Shows the responsible account holder drop-down of the current view and makes a choice required.</summary>
        public Result SetRespAccountHolderDropDownProperties(string controlId)
        {
            DropDownBox box = FindControl(controlId) as DropDownBox;
            if (box == null)
                return Result.NoDataFound;
            box.Visible = true;
            box.Required = true;
            if (GetControlValue(controlId) == null)
                SetControlValue(controlId, box.SelectedValue);
            return Result.Success;
        }
    }

    /// <summary>Access ids of the process manager's own functions.</summary>
    public enum ProcessManagerSecurity
    {
        AddImportApps = 1478
    }
}
