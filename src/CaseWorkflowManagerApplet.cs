/*
 * Backs the case workflow process-manager tree and its detail pages for case types, process
 * states, status checks, fee groups and fee setups. SetDefaultValues resets the status-check table
 * and key seeds, then adds to CompList each empty business component it lacks, the bill type only
 * under the "CDR Billing" license. The status-check hashtable moves between a field and applet
 * state through RetrieveStateSettings and SaveStateSettings. InitView records the tree page in the
 * "CurrentPage" state value, and InitialLoad reads that value to choose a page loader that sets
 * navigation-bar access IDs and shows or disables controls. CleanUpStateSettings clears these
 * state keys and the session popup entry.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using Welririx.Core.Data.Paging;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Fields

        /// <summary>
        /// Message texts for status code validation: one for an unknown code, one for a code
        /// already defined for the case type.
        /// </summary>
        private const string INVALIDSTATUSCODE = "Invalid Status Code";
        private const string STATUSCODEEXISTS = "The Status Code has already been defined for this Case Type";

        /// <summary>
        /// ID of the responsible account holder drop-down, passed to
        /// SetRespAccountHolderDropDownProperties when the case type data page loads under the
        /// billing license.
        /// </summary>
        private const string RespAccountHolderDDBCtrlId = "ddbRespAccountHolder";

        /// <summary>
        /// Table of status checks for the current process state. SetDefaultValues creates it empty,
        /// RetrieveStateSettings reloads it from the m_AllChecks state value, and SaveStateSettings
        /// writes it back. If no value was saved it is null after retrieval.
        /// </summary>
        Hashtable m_AllChecksHashTable;

        /// <summary>
        /// Monikers are the type names given to ServerApplication.NewComponent to create business
        /// components, as SetDefaultValues does with ProcessStateMoniker.
        /// </summary>
        private const string ReviewTypePopupAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseReviewTypePopupApplet";

        private const string ReviewDetailTypeMoniker = "Welririx.CDR.CodeEnforcement.ReviewDetailType";
        private const string ReviewDetailTypeCollectionMoniker = "Welririx.CDR.CodeEnforcement.ReviewDetailTypeCollection";
        private const string InspectionDetailTypeMoniker = "Welririx.CDR.CodeEnforcement.InspectionDetailType";
        private const string InspectionDetailAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseInspectionDetailApplet";
        private const string InspectionDetailTypeCollectionMoniker = "Welririx.CDR.CodeEnforcement.InspectionDetailTypeCollection";

        private const string HearingDetailAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseHearingDetailApplet";
        
        private const string ProcessStateMoniker = "Welririx.CDR.CodeEnforcement.CaseProcessState";

        //constants related to Tree Nodes
        private const string ReviewDetailsATPage = "/CaseWorkFlowReviewDetailsAddOn.ascx";
        /// <summary>
        /// Each detail kind has a pair of user controls: the AT constant names the "AddOn" control
        /// and the PS constant the base control.
        /// </summary>
        private const string ReviewDetailsPSPage = "/CaseWorkFlowReviewDetails.ascx";
        private const string InspectionDetailsATPage = "/CaseInspectionDetailsAddOn.ascx";
        private const string InspectionDetailsPSPage = "/CaseInspectionDetails.ascx";
        private const string HearingDetailsATPage = "/CaseHearingDetailsAddOn.ascx";
        private const string HearingDetailsPSPage = "/CaseHearingDetails.ascx";

        /// <summary>
        /// Component IDs and node display texts for review detail types. The inspection, hearing
        /// and case detail constants below follow the same pattern.
        /// </summary>
        private const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes";
        private const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";

        private const string m_ReviewDetailsNodeDisplayText = "Review";

        private const string m_INSPECTIONDETAILTYPE_ID = "InspectionDetailType";
        private const string m_InspectionDetailsNodeDisplayText = "Inspection";
        private const string m_INSPECTIONDETAILTYPECOLLECTION_ID = "InspectionDetailTypes";
		
        private const string m_HearingDetailsNodeDisplayText = "Hearing";
        
        private const string m_strSystemSetupImageFile = "CDR/PermitsSystemSetup.gif";

        /// <summary>
        /// Prefixes and suffixes that mark tree node identifiers by kind, so a node's kind can be
        /// told apart from the key it carries.
        /// </summary>
        private const string m_CaseDetailsNodePrefix = "CASEDETAILS_";
        private const string m_HearingDetailsNodePrefix = "HEARINGDETAILS_";
        private const string m_ReviewDetailsNodePrefix = "REVIEWDETAILS_";
        private const string m_InspectionDetailsNodePrefix = "INSPECTIONDETAILS_";
        private const string m_CaseTypeNodeSuffix = "@APPLICATIONTYPE";

        //constants related to case detail types
        private const string m_CASEDETAILTYPECOLLECTION_ID = "CaseDetailTypes";
        private const string m_CASEDETAILTYPE_ID = "CaseDetailType";
        private const string m_CaseDetailsNodeDisplayText = "Case";

        /// <summary>
        /// Text and prefix of the grouping node that holds the case, review, inspection and hearing
        /// detail nodes.
        /// </summary>
        private const string m_DetailsGroupNodeDisplayText = "Details";
        private const string m_DetailsGroupNodePrefix = "DETAILSGROUP_";

        //MONIKERS
        private const string CaseDetailTypeCollectionMoniker = "Welririx.CDR.CodeEnforcement.CaseDetailTypeCollection";

        private const string m_HEARINGDETAILTYPECOLLECTION_ID = "HearingDetailTypes";
        private const string m_HEARINGDETAILTYPE_ID = "HearingDetailType";
        
        private const string ReviewDetailAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseWorkFlowReviewDetailApplet";
        private const string HearingDetailTypeMoniker = "Welririx.CDR.CodeEnforcement.HearingDetailType";
        private const string HearingDetailTypeCollectionMoniker = "Welririx.CDR.CodeEnforcement.HearingDetailTypeCollection";
        private const string CaseDetailTypeMoniker = "Welririx.CDR.CodeEnforcement.CaseDetailType";
        private const string CaseDetailAppletMoniker = "Welririx.CDR.CodeEnforcement.CaseDetailApplet";

        private const string CaseTypeMoniker = "Welririx.CDR.CodeEnforcement.CaseType";

        private const string CaseDetailsATPage = "/CaseDetailsAddOn.ascx";
        private const string CaseDetailsPSPage = "/CaseDetails.ascx";

        private const string m_ProcessStateNodeSuffix = "@PROCESSSTATE";

        // System node
        private const string m_PERMITSSYSTEM_ID = "treeNodePermitsSystem";
        private const string m_ROOT_DB_STR = "";


        //constants related to fee schedule
        private const string m_InitialDeposit = "Initial Deposit";
        private const string m_AdditionalDeposit = "Additional Deposit";
        private const string m_AtCost = "At Cost";
        private const string m_Regular = "Standard";

        private const string m_INITIALDEPOSITPREFIX = "INITIALDEPOSIT_";
        private const string m_ADDITIONALDEPOSITPREFIX = "ADDITIONALDEPOSIT_";
        private const string m_ATCOSTPREFIX = "ATCOST_";
        private const string m_REGULARPREFIX = "REGULAR_";

        private const string m_strFeeGroupImageFile = "CDR/FeeGroup.gif";
        private const string m_strFeeTypeImageFile = "CDR/FeeType.gif";

        /// <summary>
        /// CompList ID of the constraints collection component.
        /// </summary>
        private const string m_ConstriantsCollCompId = "Constraints";


        /// <summary>
        /// Tree node ID of the fee schedules branch, followed by the CompList IDs of the fee
        /// components that SetDefaultValues creates.
        /// </summary>
        private const string m_FEESCHEDULES_ID = "treeNodeFeeSchedules";
        private const string m_FeeGroup = "FeeGroup";
        private const string m_FeeType = "FeeType";
        private const string m_FeeTypeLib = "FeeTypeLib";

        /// <summary>
        /// Moniker of the penalty code popup and ID of the penalty assessment code edit box.
        /// InitialLoadFeeSetup shows that box only when the "CDR Billing" license is held.
        /// </summary>
        private const string m_PenaltyAssessmentCode_POPUPApplet = "Welririx.Billing.ManagePenaltyCodePopupApplet";
        private const string m_CODEControl = "ebPenaltyAssessmentCode";

        /// <summary>
        /// State key of a fee type key seed. SetDefaultValues sets it to 1 and CleanUpStateSettings
        /// clears it.
        /// </summary>
        private const string m_FeeTypeKey = "FeeTypeKey";

        // CaseTypes, ApplicationTypes and ApplicationTypeCategories
        private const string m_AppCatImageFile = "CDR/ApplicationTypeCategories.gif";
        private const string m_AppTypeImageFile = "CDR/ApplicationTypes.gif";
        /// <summary>
        /// CompList IDs. m_AppTypeCompId holds the ICaseType component built from CaseTypeMoniker,
        /// and InitialLoad reads the case type's BillTypeKey from it.
        /// </summary>
        private const string m_CaseTypeCompId = "CaseType";
        private const string m_AppTypeCompId = "ApplType";
        private const string m_CatTypeCompId = "CaseTypeCategory";
        private const string m_InspTypeCollCompId = "InspectionType";
        private const string m_ReviewTypeCollCompId = "ReviewType";
        private const string m_ConditionTypeCollCompId = "ConditionType";

        /// <summary>
        /// IDs of the code violation group collections for case types and inspection types.
        /// </summary>
        private const string m_CaseTypeCodeViolationGroupCollId = "CaseTypeCodeViolationGroupCollection";
        private const string m_InspTypeCVGroupCollId = "InspectionTypeCodeViolationGroup";
        private const string m_InspTypeCVGroupId = "InspectionTypeCodeViolationGroupId";


        //Hearing Types
        private const string m_HEARINGTYPECOL = "CaseHearingType";
        /// <summary>
        /// Component ID of the hearing type collection and IDs of its base and add-on grids.
        /// </summary>
        private const string m_HEARINGTYPE_GRID_ID = "gdHearingTypeList";
        private const string m_HEARINGTYPE_ADDON_GRID_ID = "gdHearingTypeListAddOn";

        // Bill type for the case type

        private const string m_BillTypeCompId = "BillType";
        
        //WorkflowManager
        private const int m_RootKey = 1;
        
        //Source AccessIds
        private const int m_CaseTypeSourceAccessGroupKey = 2305;
        private const int m_CaseTypeParentAccessGroupKey = 2387;
        private const int m_InspTypeSourceAccessGroupKey = 2355;
        private const int m_ReviewTypeSourceAccessGroupKey = 11214;
        private const int m_FeeTypeSourceAccessGroupKey = 12353;
        private const int m_HearingTypeSourceAccessGroupKey = 1642;
        private const int m_HearingDetailTypeSourceAccessGroupKey = 6178;
        private const int m_InspectionDetailTypeSourceAccessGroupKey = 2300;
        private const int m_ReviewDetailTypeSourceAccessGroupKey = 11215;
        private const int m_CaseDetailTypeSourceAccessGroupKey = 2301;

        // Label IDs of the formula popups of the at-cost and minimum balance fee setups: value and
        // minimum balance formulas use the labels of the fee value popup, quantity formulas those
        // of the fee quantity popup.
        private const int FeeSetupMinimumBalanceFormula = 2105;
        private const int FeeSetupMinimumBalanceFormula_Decimal = 2106;
        private const int FeeSetupMinimumBalanceFormula_Calc = 2107;
        /// <summary>
        /// The inspection and review value formulas share the label IDs 2105 to 2107 with the
        /// minimum balance formula. Changing one constant therefore does not move the others,
        /// although all three point to the same labels today.
        /// </summary>
        private const int FeeSetupInspFormula = 2105;
        private const int FeeSetupInspFormula_Decimal = 2106;
        private const int FeeSetupInspFormula_Calc = 2107;
        private const int FeeSetupInspQtyFormula = 2101;
        private const int FeeSetupInspQtyFormula_Decimal = 2102;
        private const int FeeSetupInspQtyFormula_Calc = 2103;
        private const int FeeSetupReviewFormula = 2105;
        private const int FeeSetupReviewFormula_Decimal = 2106;
        private const int FeeSetupReviewFormula_Calc = 2107;
        private const int FeeSetupReviewQtyFormula = 2101;
        private const int FeeSetupReviewQtyFormula_Decimal = 2102;
        private const int FeeSetupReviewQtyFormula_Calc = 2103;


        /// <summary>
        /// Session key for the popup source, scoped to this applet instance so that two instances
        /// in one session do not share it. For example, instance "A7" uses "A7_SOURCE".
        /// CleanUpStateSettings removes it from the session.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        //for Review detail type
        private const int ViewDtls_ReviewAccessID = 29002;
        /// <summary>
        /// Access IDs that guard viewing review detail types and reviews.
        /// </summary>
        private const int ViewReviewAccessID = 29007;

        /// <summary>
        /// Menu text, handler names and access IDs for the clone case type and change category
        /// actions. The clone text is a prefix that is followed by a case type's name.
        /// </summary>
        private const string CloneCaseTypeDisplayText = "Create Case Type based on ";
        private const string ChangeCategoryDisplayText = "Change Case Type Category";
        private const string CloneCaseTypeHandler = "OnCloneCaseType";
        private const string ChangeCaseTypeCategoryHandler = "OnChangeCaseTypeCategory";
        private const int CreateCaseTypeAccessID = 1455;
        private const int EditCaseTypeAccessID = 1457;

        /// <summary>
        /// Milestone flag kept in applet state. It reads false while no value has been saved, and
        /// DisableAddOn uses it to lock the process state edit box.
        /// </summary>
        protected bool IsMileStone
        {
            get
            {
                // The null check runs first, so the bool cast only happens when a value exists.
                return (GetStateValue("IsMileStone") != null) && ((bool)GetStateValue("IsMileStone"));
            }
            set
            {
                SaveStateValue("IsMileStone", value);
            }
        }

        #endregion
      
        public CaseWorkflowManagerApplet()
        {
        }       

        /// <summary>
        /// Returns the ui url for the applet.
        /// </summary>
        protected override  string PageUrl
        {
            get
            {
                    // Appends the tree page to PagePath. The page name matches the value that
                    // InitView stores in "CurrentPage".
                    return PagePath + "/CaseWorkflowProcessManagerTree.aspx";
            }
        }

        #region Workflow Manager Tree Related Code

        // CaseTypes and ApplicationTypes
        private const string m_APPLICATIONTYPES_ID = "treeNodeCaseTypes";
        /// <summary>
        /// CompList ID of the process state component, followed by the IDs of the tree control, its
        /// root node and the process states branch.
        /// </summary>
        private const string m_CaseProcessState = "CaseProcessState";

        private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
        private const string m_ROOT_ID = "Root";
        private const string m_ProcessState_ID = "treeNodeProcessStates";

        #endregion

        #region ProcessState
        //ProcessState
        private const string m_CaseProcessStateStatusCheck = "ProcessStateStatusCheck";
        /// <summary>
        /// CompList IDs for process state data. m_AllChecks is the state key of the status-check
        /// hashtable, and m_CheckKey is a key seed set to 1 by SetDefaultValues.
        /// </summary>
        private const string m_ApProcessStateColl = "CaseTypeProcessStates";
        private const string m_ApProcessState = "CaseTypeProcessState";
        private const string m_AllChecks = "AllChecks";
        private const string m_CheckKey = "StatusCheckKey";
        private const string m_HEARING_STATUSCHECK = "ProcessStateHearingStatusCheck";


        #endregion ProcessState

        #region Auto Key
        /// <summary>
        /// Hands out status-check keys one at a time. Each read of the getter adds 1 to the stored
        /// value, saves the result and returns it, so reading the property uses up a key. For
        /// example, after the setter stores 0, the reads return 1, 2, 3.
        /// </summary>
        private int NextProcessStateStatusCheckKey
        {
            get
            {
                int iKey;
                // The nullable read tells "no value yet" apart from 0. Only when a value exists is
                // it read as int and increased.
                if (GetStateValue<int?>("NextProcessStateStatusCheckKey") != null)
                {
                    iKey = GetStateValue<int>("NextProcessStateStatusCheckKey") + 1;
                    SaveStateValue("NextProcessStateStatusCheckKey", iKey);
                    return iKey;
                }
                // First use with no stored value: saves 1 and returns it, so the next read returns
                // 2.
                SaveStateValue("NextProcessStateStatusCheckKey", 1);
                return 1;
            }
            set
            {
                SaveStateValue("NextProcessStateStatusCheckKey", value);
            }
        }
        #endregion

        #region Default Values

        /// <summary>
        /// Switches page validation to simple validators, resets the status-check table and the two
        /// key seeds, then runs the base defaults. Only when the base succeeds does it add the
        /// missing components. Each component is added only if its ID is absent from CompList and
        /// NewComponent returned an instance, so components already in the list are kept.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            PageValidationMode = PageValidationMode.SimpleValidatorsOnly;
            try
            {
                // The table is replaced before the base call, so any checks held in the field are
                // dropped.
                m_AllChecksHashTable = new Hashtable();
                this.SaveStateValue(m_CheckKey, 1);
                this.SaveStateValue(m_FeeTypeKey, 1);

                result = base.SetDefaultValues();
                if (result.IsSuccess)
                {
                    if (this.CompList.GetByID(m_CaseProcessState) == null)
                    {
                        // The process state moniker is used twice: one instance goes under
                        // m_CaseProcessState and a separate one under m_ApProcessState further
                        // down.
                        ICaseProcessState pstate = (ICaseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                        if (pstate != null)
                        {
                            this.CompList.Add(pstate, m_CaseProcessState);
                        }
                    }
                    if (this.CompList.GetByID(m_CaseProcessStateStatusCheck) == null)
                    {
                        IProcessStateStatusCheck check = (IProcessStateStatusCheck)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateStatusCheck", null, CurrentUser);
                        if (check != null)
                        {
                            this.CompList.Add(check, m_CaseProcessStateStatusCheck);
                        }
                    }
                    if (this.CompList.GetByID(m_ApProcessState) == null)
                    {
                        ICaseProcessState pstate = (ICaseProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                        if (pstate != null)
                        {
                            this.CompList.Add(pstate, m_ApProcessState);
                        }
                    }
                    if (this.CompList.GetByID(m_AppTypeCompId) == null)
                    {
                        ICaseType applType = ServerApplication.NewComponent(CaseTypeMoniker, null, CurrentUser) as ICaseType;
                        if (applType != null)
                        {
                            this.CompList.Add(applType, m_AppTypeCompId);
                        }
                    }

                    // The bill type component exists only under the "CDR Billing" license, and the
                    // billing branches of InitialLoad check the same license before reading it.
                    if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                    {
                        if (this.CompList.GetByID(m_BillTypeCompId) == null)
                        {
                            Welririx.Billing.IBillType billType = ServerApplication.NewComponent("Welririx.Billing.BillType", null, CurrentUser) as Welririx.Billing.IBillType;
                            if (billType != null)
                            {
                                this.CompList.Add(billType, m_BillTypeCompId);
                            }
                        }
                    }

                    if (this.CompList.GetByID(m_CatTypeCompId) == null)
                    {
                        ICaseTypeCategory appCatType = (ICaseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategory", null, CurrentUser);
                        if (appCatType != null)
                        {
                            this.CompList.Add(appCatType, m_CatTypeCompId);
                        }
                    }
                    if (this.CompList.GetByID(m_InspTypeCollCompId) == null)
                    {
                        IInspectionTypeCollection inspectionTypeColl = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeCollection", null, CurrentUser);
                        if (inspectionTypeColl != null)
                        {
                            this.CompList.Add(inspectionTypeColl, m_InspTypeCollCompId);
                        }
                    }
                    if (this.CompList.GetByID(m_ConditionTypeCollCompId) == null)
                    {
                        IConditionTypeCollection conditionTypeColl = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", null, CurrentUser);
                        if (conditionTypeColl != null)
                        {
                            this.CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);
                        }
                    }
                    

                    #region Fee Setup

                    if (this.CompList.GetByID(m_FeeType) == null)
                    {
                        IFeeType feeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeType", null, CurrentUser);
                        if (feeType != null)
                        {
                            // The product family is set to code enforcement before the component
                            // is added, so fee types made through it carry that family.
                            feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                            this.CompList.Add(feeType, m_FeeType);
                        }
                    }

                    if (this.CompList.GetByID(m_FeeTypeLib) == null)
                    {
                        // A second fee type, from the general CDR namespace rather than code
                        // enforcement, kept under m_FeeTypeLib with AutoLoad turned off.
                        Welririx.CDR.IFeeType feeType = (Welririx.CDR.IFeeType)ServerApplication.NewComponent("Welririx.CDR.FeeType", null, CurrentUser);
                        if (feeType != null)
                        {
                            feeType.AutoLoad = false;
                            feeType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                            this.CompList.Add(feeType, m_FeeTypeLib);
                        }
                    }

                    if (this.CompList.GetByID(m_FeeGroup) == null)
                    {
                        IFeeGroup feeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeGroup", null, CurrentUser);
                        if (feeGroup != null)
                        {
                            this.CompList.Add(feeGroup, m_FeeGroup);
                        }
                    }
                    #endregion
                }
            }
            catch (System.Exception e)
            {
                // An exception is shown in an error box, and the result is returned as it stood.
                // If the failure came before the base call finished, that result is still Success.
                OpenErrorBox(e);
            }
            return result;
        }

        #endregion

        #region State Values

        /// <summary>
        /// Runs the base cleanup first, then clears every state key this applet sets, including the
        /// status-check table, the key seeds and the page and mode markers.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
                       
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("CurrentMode");
            this.ClearStateValue("CurrentStatusCheckMode");
            this.ClearStateValue("CheckTypeID");

            //Process State
            this.ClearStateValue(m_AllChecks);
            this.ClearStateValue(m_CheckKey);

            //clear all nodes
            this.ClearStateValue("HearingCaseTypeKey");
            this.ClearStateValue("HearingProcessStateKey");

            this.ClearStateValue("PROCESSSTATE");
            this.ClearStateValue("CurrentGrid");
            this.ClearStateValue("IsMileStone");

            this.ClearStateValue(m_FeeType);
            this.ClearStateValue("Key");
            this.ClearStateValue("DtlTypeNode");
            this.ClearStateValue("FeeTypeNode");
            this.ClearStateValue("Action");
            this.ClearStateValue("CategoryKey");
            this.ClearStateValue(m_FeeTypeKey);

            // After this is cleared, the next read of NextProcessStateStatusCheckKey starts again
            // at 1.
            this.ClearStateValue("NextProcessStateStatusCheckKey");

            // The popup source lives in the session rather than in applet state, so it is removed
            // separately.
            this.VContext.Session.Remove(this.SessionPopupSource);

        }

        /// <summary>
        /// Restores the status-check table after the base settings. The cast leaves the field null
        /// when nothing was saved.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            m_AllChecksHashTable = (Hashtable)GetStateValue(m_AllChecks);
            return result;
        }
        /// <summary>
        /// Saves the status-check table after the base settings, so the table is kept between
        /// requests.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            SaveStateValue(m_AllChecks, m_AllChecksHashTable);
        }

        #endregion

        #region Page Init and Load

        /// <summary>
        /// Records the tree page as the current page and shows it. InitialLoad has no branch for
        /// this page name, so the tree page gets only the base load.
        /// </summary>
        public override Result InitView()
        {
            SaveStateValue("CurrentPage", "CaseWorkflowProcessManagerTree.aspx");
            return SetViewPage(PageUrl);
        }

        /// <summary>
        /// Runs the base load and, only if it succeeds, picks a page loader by comparing
        /// "CurrentPage" against known page names. A missing value, a value that is not a string or
        /// an unknown page does nothing more. Any exception goes to an error box, and the result as
        /// it stood is returned.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            try
            {
                result = base.InitialLoad();
                if (result.IsSuccess)
                {
                    object o = GetStateValue("CurrentPage");

                    // The type check skips the dispatch when no page name has been stored.
                    if (o is string)
                    {
                        string currentPageString = (string)GetStateValue("CurrentPage");
                        if (currentPageString.CompareTo("CaseWorkflowProcessManagerProcessState.aspx") == 0)
                        {
                            result = InitialLoadProcessState();
                        }
                        else if (currentPageString.CompareTo("CaseFeeSetup.aspx") == 0)
                        {
                            // Case Fee
                            CaseFeeSetup feeSetup = this.VContext.Page as CaseFeeSetup;
                            // Puts focus on the fee description, then loads the fee setup. This is
                            // the only branch that passes false.
                            feeSetup.AddCommand(new CmdSetFocus(feeSetup.FeeDescription.ClientID));
                            result = InitialLoadFeeSetup(false);
                        }
                        else if (currentPageString.CompareTo("CaseFeeSetupAddOn.aspx") == 0)
                        {
                            CaseFeeSetupAddOn feeSetup = this.VContext.Page as CaseFeeSetupAddOn;
                            feeSetup.AddCommand(new CmdSetFocus(feeSetup.FeeDescription.ClientID));
                            result = InitialLoadFeeSetup(true);
                        }
                        else if (currentPageString.CompareTo("CaseFeeStandard.aspx") == 0)
                        {
                            CaseFeeStandard feeSetup = this.VContext.Page as CaseFeeStandard;
                            feeSetup.AddCommand(new CmdSetFocus(feeSetup.FeeDescription.ClientID));
                            result = InitialLoadFeeSetup(true);
                        }
                        else if (currentPageString.CompareTo("CaseFeeInitialDeposit.aspx") == 0)
                        {
                            // The deposit and at-cost pages have their own loaders and set no
                            // focus here.
                            result = InitialLoadInitialDepositFeeSetup(true);
                        }
                        else if (currentPageString.CompareTo("CaseFeeAdditionalDeposit.aspx") == 0)
                        {
                            result = InitialLoadAdditionalFeeSetup(true);
                        }
                        else if (currentPageString.CompareTo("CaseFeeAtCost.aspx") == 0)
                        {
                            result = InitialLoadAtCostFeeSetup(true);
                        }
                        else if (currentPageString.CompareTo("CaseFeeSetupAddOnBilling.aspx") == 0)
                        {
                            CaseFeeSetupAddOnBilling feeSetup = this.VContext.Page as CaseFeeSetupAddOnBilling;
                            feeSetup.AddCommand(new CmdSetFocus(feeSetup.FeeDescription.ClientID));
                            result = InitialLoadFeeSetup(true);
                        }

                        else if (currentPageString.CompareTo("CaseWorkflowProcessManagerStatusCheck.aspx") == 0)
                        {
                            result = InitialLoadProcessStateStatusCheck();
                        }
                        else if (currentPageString.CompareTo("CaseFeeGroup.aspx") == 0)
                        {
                            // Fee Schedules
                            result = InitialLoadFeeGroup();
                        }
                        else if (currentPageString.CompareTo("CaseTypeData.aspx") == 0)
                        {
                            // Case Types
                            string action = string.Empty;
                            // In a "Clone" action the category edit box is made visible. Other
                            // actions leave it as the page defines it.
                            if (GetStateValue("Action") != null)
                            {
                                action = Converter.CastToString(GetStateValue("Action"));
                                if (action.Equals("Clone"))
                                {
                                    EditBox ebCategory = (EditBox)this.FindControl("ebCategory");
                                    if (ebCategory != null)
                                        ebCategory.Visible = true;
                                }
                            }
                            // Under the billing license the bill type box is shown and required.
                            // In Update mode it stays enabled only while cloning.
                            if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                            {
                                ICaseType caseType = (ICaseType)this.CompList.GetByID(m_AppTypeCompId);

                                Welririx.Billing.IBillType billType = (Welririx.Billing.IBillType)this.CompList.GetByID(m_BillTypeCompId);

                                EditBox moneyTypeCompId = (EditBox)(this.FindControl("ebBillType"));
                                CasePageMode m_CurrentMode;
                                if (moneyTypeCompId != null)
                                {
                                    moneyTypeCompId.Visible = true;
                                    moneyTypeCompId.Required = true;
                                    m_CurrentMode = (CasePageMode)GetStateValue("CurrentMode");
                                    if (m_CurrentMode == CasePageMode.Update)
                                    {
                                        moneyTypeCompId.Enabled = IsCloningApplication;
                                    }

                                    // The bill type component is loaded only for a case type whose
                                    // BillTypeKey is above 1. For example, a key of 1 or 0 leaves
                                    // the component unloaded.
                                    if (caseType != null && caseType.BillTypeKey > 1)
                                    {
                                        billType.BillTypeKey = caseType.BillTypeKey;
                                        billType.LoadByKey();
                                    }
                                }
                          
                                // Shows the account type drop-down, then sets up the responsible
                                // account holder drop-down. The result of that setup is added to
                                // this method's result.
                                DropDownBox ddbAccountType = (DropDownBox)FindControl("ddbAccountType");
                                if (ddbAccountType != null)
                                {
                                    ddbAccountType.Visible = true;
                                }

                                // Setup the Responsible Account Holder
                                result += SetRespAccountHolderDropDownProperties(RespAccountHolderDDBCtrlId);

                             
                            }
                        }
                    }
                }
               
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Disables the process state edit box while the milestone flag is set. Otherwise it leaves
        /// the box alone. It always returns Success.
        /// </summary>
        Result DisableAddOn()
        {
            Result result = Result.Success;
            if (IsMileStone)
            {
                EditBox ebProcessState = (EditBox)FindControl("ebProcessState");
                if (ebProcessState != null)
                {
                    ebProcessState.Enabled = false;
                }
            }
            return result;
        }

        /// <summary>
        /// In Update mode, gives the first item of the process state navigation bar access group
        /// 1431, the edit group. Other modes keep the page's own setting.
        /// </summary>
        Result InitialLoadProcessState()
        {
            Result result = Result.Success;
            try
            {
                string m_currentMode = (string)GetStateValue("CurrentMode");
                if (m_currentMode == "Update")
                {
                    NavigationBar nbApplicationProcessState = (NavigationBar)this.FindControl("nbCaseWorkflowManagerProcessState");
                    if (nbApplicationProcessState != null)
                    {
                        nbApplicationProcessState.Items[0].ViewAccessId = 1431; // Edit access group
                    }
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Applies the milestone lock, then in Update mode gives the first item of the fee setup
        /// navigation bar access group 1475. Under the billing license it also shows the penalty
        /// assessment code box and the delinquency exempt checkbox. Controls are looked up through
        /// the page cast to CaseFeeStandard.
        /// </summary>
        Result InitialLoadFeeSetup(bool bAddOn)
        {
            Result result = Result.Success;
            try
            {
                result += DisableAddOn();
                string m_currentMode = (string)GetStateValue("CurrentMode");
                CaseFeeStandard page = this.Page as CaseFeeStandard;
                if (m_currentMode == "Update")
                {
                    if (bAddOn)
                    {
                        NavigationBar nbApplicationProcessState = (NavigationBar)page.FindControl("nbFeeSetup");
                        if (nbApplicationProcessState != null)
                        {
                            nbApplicationProcessState.Items[0].ViewAccessId = 1475; // Edit access group
                        }
                    }
                    else
                    {
                        NavigationBar nbApplicationProcessState = (NavigationBar)page.FindControl("nbFeeSetup");
                        if (nbApplicationProcessState != null)
                        {
                            nbApplicationProcessState.Items[0].ViewAccessId = 1475; // Edit access group
                        }
                    }
                }
                if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    EditBox ebPenaltyAssessmentCode = (EditBox)page.FindControl(m_CODEControl);
                    if (ebPenaltyAssessmentCode != null)
                    {
                        ebPenaltyAssessmentCode.Visible = true;
                    }
                    CheckBox cbDelinquencyExempt = (CheckBox)page.FindControl("cbDelinquencyExempt");
                    if (cbDelinquencyExempt != null)
                    {
                        cbDelinquencyExempt.Visible = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Resets the status-check key counter to 0, so the first key handed out on this page is 1.
        /// In Update mode it sets edit group 2122 on the navigation bar. When a status-check
        /// component exists, it passes that component's check type to CheckTypeSwap and sets
        /// PerformToWindow.
        /// </summary>
        Result InitialLoadProcessStateStatusCheck()
        {
            Result result = Result.Success;
            try
            {
                NextProcessStateStatusCheckKey = 0;
                //Process State
                string m_currentMode = (string)GetStateValue("CurrentStatusCheckMode");
                NavigationBar nbApplTypeProcessStateStatusCheck;
                if (m_currentMode == "Update")
                {
                    nbApplTypeProcessStateStatusCheck = (NavigationBar)this.FindControl("nbCaseProcessStateStatusCheck");
                    if (nbApplTypeProcessStateStatusCheck != null)
                    {
                        nbApplTypeProcessStateStatusCheck.Items[0].ViewAccessId = 2122; // Edit access group
                    }
                }

                IProcessStateStatusCheck check = (IProcessStateStatusCheck)this.CompList.GetByID(m_CaseProcessStateStatusCheck);
                if (check != null)
                {
                    result = CheckTypeSwap(check.CheckType);
                    this.PerformToWindow = true;
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// In Update mode, disables the fee group edit box and gives the first navigation item edit
        /// group 1472. In other modes both stay as the page defines them.
        /// </summary>
        Result InitialLoadFeeGroup()
        {
            Result result = Result.Success;
            try
            {
                string m_currentMode = (string)GetStateValue("CurrentMode");
                if (m_currentMode == "Update")
                {
                    CaseFeeGroup page = this.Page as CaseFeeGroup;

                    EditBox ebFeeGroup = (EditBox)page.FindControl("ebFeeGroup");
                    if (ebFeeGroup != null)
                    {
                        ebFeeGroup.Enabled = false;
                    }
                    NavigationBar nbApplicationChecklist = (NavigationBar)page.FindControl("nbFeeGroup");
                    if (nbApplicationChecklist != null)
                    {
                        nbApplicationChecklist.Items[0].ViewAccessId = 1472; // Edit access group
                    }

                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }


        /// <summary>
        /// In Update mode, gives the first item of the case type creation navigation bar edit group
        /// 1456.
        /// </summary>
        Result InitialLoadCaseTypeData()
        {
            Result result = Result.Success;
            try
            {
                string m_currentMode = (string)GetStateValue("CurrentMode");
                if (m_currentMode == "Update")
                {
                    NavigationBar nbCreateApplApplType = (NavigationBar)this.FindControl("nbCreateCaseApplType");
                    if (nbCreateApplApplType != null)
                    {
                        nbCreateApplApplType.Items[0].ViewAccessId = 1456; // Edit access group
                    }
                }
            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }


        /// <summary>
        /// Fills the "ddlBillType" drop-down with bill types whose BillingFamily is 1. It selects
        /// each bill type's key and name. If the control is missing it does nothing and returns
        /// Success. Otherwise it returns the result of the query.
        /// </summary>
        Result LoadCDRBillType()
        {
            Result result = Result.Success;

            DropDownBox ddBillTypesId = (DropDownBox)FindControl("ddlBillType");

            if (ddBillTypesId != null)
            {
                SqlBuilder sqlBuilder = new SqlBuilder(CurrentUser.UserInfo.UsersDefaultProvider);
                sqlBuilder.InitializeQuery();
                DBOperativeCollection operatives = new DBOperativeCollection();
                operatives.Add(new IDOperativeByCommonID("Billing", "BillType.BillingFamily", ComparisonOperator.Eq, 1));
                if (operatives.Count > 0)
                    sqlBuilder.SetAllWhereOperatives(operatives);

                // The constant "BillType" is used here as the table name, matching the table
                // prefix of the column names.
                sqlBuilder.AddTableToQuery("Billing", m_BillTypeCompId);

                sqlBuilder.AddSelectColumn("Billing", "BillType.BillTypeKey");
                sqlBuilder.AddSelectColumn("Billing", "BillType.BillType");

                DataSetPager resultsetRV;

                result = sqlBuilder.ExecuteSql(out resultsetRV);
                if (resultsetRV != null)
                {
                    // Only the first table is read. Column 0 is the key and column 1 the name, in
                    // the order the columns were added.
                    DataTablePager dtPager = resultsetRV.Tables[0];
                    foreach (DataRow row in dtPager.Rows)
                    {
                        DropDownItem newItem = new DropDownItem();
                        if (newItem != null)
                        {
                            // The key becomes both ID and Value, and the name becomes the text.
                            // For example, a row (7, "Fines") gives ID "7", Value "7" and Text
                            // "Fines".
                            newItem.ID = row[0].ToString();
                            newItem.Text = row[1].ToString();
                            newItem.Value = row[0].ToString();
                        }
                        ddBillTypesId.AddItem(newItem);
                    }
                }
            }
            return result;

        }

        #endregion
    }
}
