using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// Fee group page. The workflow manager locks ebFeeGroup and sets the edit access of nbFeeGroup
    /// in update mode, so these IDs must match the markup.
    /// </summary>
    public class CaseFeeGroup : Page
    {
        protected NavigationBar nbFeeGroup;
        protected EditBox ebFeeGroup;
        protected EditBox ebDescription;
    }
}
