/*
 * Builds the tree of cloning rules used to copy a case type together with its child collections.
 * It also handles the case workflow manager's tree and grid actions: opening the case detail type
 * child applet in add or edit mode, starting a new case type in a modal page, and filling the
 * process manager tree with category nodes, case type nodes and Conditions, Inspections and
 * Reviews nodes. Tree changes are queued as commands through Page.AddCommand rather than built in
 * place. Components are shared with other handlers through CompList under ids such as
 * m_CASEDETAILTYPE_ID and m_AppTypeCompId, and modes are passed on through SaveStateValue.
 * PopulateCaseCategory adds subcategory nodes before case type nodes. The case detail handlers
 * pass UpdateCaseDetailsGrid as the callback that refreshes the details grid when the child applet
 * returns.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.Data;
using CDRCommonApplet;
using Welririx.Billing;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseWorkflowManagerApplet.
	/// </summary>
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        //**********************************************************************
        /// <summary>
        /// Creates the cloning children cloning rules for the Case Type
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <param name="cRule"></param>
        /// <returns></returns>

        //**********************************************************************
        private Result CreateChildrenCloningRules(ICaseType objCaseType, ref CloningRule cRule)
        {

            // Starts as success, and only the catch block adds an error. If an exception is thrown
            // partway, cRule keeps whatever child rules were attached before it, because cRule is
            // passed by reference and changed in place.
            Result result = Result.Success;

            try
            {
                // Each block below runs only when the matching collection on the case type has
                // items, so an empty collection adds no rule. The checks are independent of each
                // other, so any number of them can add rules to cRule.
                if (objCaseType.CaseProcessStates.Count > 0)
                {
                    #region Clone Case Process State (Component)
                    // Clone for Component CaseProcessState
                    CloningRule cPSRule = new CloningRule("CaseProcessStates");
                    // The filter lets through only components whose IsEffective is true, so
                    // process states that are not effective are left out of the copy.
                    cPSRule.Filter = delegate(IComponent c)
                    { return c.IsEffective; };
                    #endregion

                    #region Clone ProcessStateStatusChecks (Component)
                    // Clone ProcessStateStatusChecks
                    CloningRule cPSSCRule = new CloningRule("ProcessStateStatusChecks");
                    // The same IsEffective filter applies to status checks. A check that is not
                    // effective is dropped even when its process state is kept.
                    cPSSCRule.Filter = delegate(IComponent c)
                    { return c.IsEffective; };
                    #endregion

                    #region Clone InspStatusCheck
                    // Clone InspStatusCheck
                    CloningRule cInspSCRule = new CloningRule("ProcessStateInspStatusChecks");
                    // Each typed status check rule lists two repair items. The first is the id of
                    // the type collection the check refers to. The second is the shared status
                    // check id that links the check to its parent status check.
                    cInspSCRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
                    cInspSCRule.m_oReferenceRepairItems.Add(m_CaseProcessStateStatusCheck);
                    #endregion

                    #region Clone Review Status Check
                    // Clone ReviewStatusCheck
                    CloningRule cReviewSCRule = new CloningRule("ProcessStateReviewStatusChecks");
                    // This follows the same two-item pattern as the inspection check, but uses the
                    // review type collection id.
                    cReviewSCRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);
                    cReviewSCRule.m_oReferenceRepairItems.Add(m_CaseProcessStateStatusCheck);
                    #endregion

                    #region Clone Condition Status Check
                    // Clone ConditionStatusCheck
                    CloningRule cConditionSCRule = new CloningRule("ProcessStateConditionStatusChecks");
                    // This follows the same pattern for condition checks, using the condition type
                    // collection id.
                    cConditionSCRule.m_oReferenceRepairItems.Add(m_ConditionTypeCollCompId);
                    cConditionSCRule.m_oReferenceRepairItems.Add(m_CaseProcessStateStatusCheck);
                    #endregion

                    #region Clone Hearing Status Check
                    // Clone HearingStatusCheck
                    CloningRule cHearingSCRule = new CloningRule("ProcessStateHearingStatusChecks");
                    // Hearing checks name their reference with the literal "HearingType" instead
                    // of a collection id field, and pair it with the same status check id.
                    cHearingSCRule.m_oReferenceRepairItems.Add("HearingType");
                    cHearingSCRule.m_oReferenceRepairItems.Add(m_CaseProcessStateStatusCheck);
                    #endregion

                    #region Clone Case Status Check
                    // Clone CaseStatusCheckstatus
                    CloningRule cCaseSCRule = new CloningRule("ProcessStateCaseStatusCheckStatus");
                    // Unlike the other typed status check rules, this one repairs only
                    // ProcessStateStatusCheckKey and does not add m_CaseProcessStateStatusCheck.
                    cCaseSCRule.m_oReferenceRepairItems.Add("ProcessStateStatusCheckKey");

                    #endregion

                    #region Clone Fee Status Check
                    // Clone FeeStatusCheck
                    CloningRule cFeeStatusCheck = new CloningRule("ProcessStateFeeStatusChecks");
                    // Fee checks repair the fee type reference plus the shared status check id, in
                    // the same way as the inspection, review and condition checks.
                    cFeeStatusCheck.m_oReferenceRepairItems.Add(m_FeeType);
                    cFeeStatusCheck.m_oReferenceRepairItems.Add(m_CaseProcessStateStatusCheck);
                    #endregion

                    #region Clone Constraints(ContraintCollection) and its Items(Component)
                    //Clone for Component Constraints
                    CloningRule cConstraintsRule = new CloningRule(m_ConstriantsCollCompId);
                    // This constraints rule sits under process states and repairs only Milestone.
                    // The case-type-level constraints rule further down uses the same collection
                    // id but also repairs CaseTypeKey, so the two rules are kept as separate
                    // objects.
                    cConstraintsRule.m_oReferenceRepairItems.Add("Milestone");
                    #endregion

                    // Clone for component CaseProcessState Reference repair items
                    cPSRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    // A cloned process state repairs its owning case type and its DefaultNextState
                    // reference.
                    cPSRule.m_oReferenceRepairItems.Add("DefaultNextState");

                    // Clone component ProcessStateStatusChecks items references
                    cPSSCRule.m_oReferenceRepairItems.Add("ProcessState");

                    // The resulting hierarchy is: cRule holds process states, and process states
                    // hold constraints and status checks. Status checks in turn hold six typed
                    // rules: hearing, inspection, review, condition, case status and fee.
                    cRule.AddChildCloningRule(cPSRule);
                    cPSRule.AddChildCloningRule(cConstraintsRule);
                    cPSRule.AddChildCloningRule(cPSSCRule);
                    cPSSCRule.AddChildCloningRule(cHearingSCRule);
                    cPSSCRule.AddChildCloningRule(cInspSCRule);
                    cPSSCRule.AddChildCloningRule(cReviewSCRule);
                    cPSSCRule.AddChildCloningRule(cConditionSCRule);
                    cPSSCRule.AddChildCloningRule(cCaseSCRule);
                    cPSSCRule.AddChildCloningRule(cFeeStatusCheck);
                }

                // Inspection types get one rule with two child rules, detail types and filter
                // group links. Both child rules are applied per inspection type because they hang
                // under it.
                if (objCaseType.InspectionTypes.Count > 0)
                {
                    #region Clone InspectionType and its Collections

                    // Clone for InspectionTypes
                    CloningRule cInspectionTypesRule = new CloningRule("InspectionTypes");

                    // Clone for InspectionDetailTypes
                    CloningRule cInspectionDetailTypesRule = new CloningRule(m_INSPECTIONDETAILTYPECOLLECTION_ID);

                    // Clone for ClFeatureLinks
                    CloningRule cInspectionClFeatureLinksRule = new CloningRule("FilterGroupLinks");

                    // Clone Reference repaires for InspectionTypes
                    cInspectionTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    // Inspection types repair five references in all: the case type, the add-on
                    // process state, and three fee references for maximum, follow-up and
                    // re-inspection fees.
                    cInspectionTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    cInspectionTypesRule.m_oReferenceRepairItems.Add("MaximumInspectionFee");
                    cInspectionTypesRule.m_oReferenceRepairItems.Add("FollowUpInspectionFee");
                    cInspectionTypesRule.m_oReferenceRepairItems.Add("ReInspectionFee");


                    // Clone Reference repaires for InspectionDetailTypes
                    cInspectionDetailTypesRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);

                    // Clone Reference repaires for InspectionClFeatureLinks
                    cInspectionClFeatureLinksRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);

                    // Both child rules repair back to the inspection type collection id, which
                    // ties each cloned detail type and link to its cloned inspection type.
                    cRule.AddChildCloningRule(cInspectionTypesRule);
                    cInspectionTypesRule.AddChildCloningRule(cInspectionDetailTypesRule);
                    cInspectionTypesRule.AddChildCloningRule(cInspectionClFeatureLinksRule);
                    #endregion

                }

                // Hearing types follow the inspection pattern but with three child rules: detail
                // types, filter group links and attendees.
                if (objCaseType.HearingTypes.Count > 0)
                {
                    #region Clone HearingTypes and its Collections

                    // Clone for HearingType
                    CloningRule cHearingTypesRule = new CloningRule("HearingTypes");
                    
                    // Clone for HearingDetailTypes
                    CloningRule cHearingDetailTypesRule = new CloningRule(m_HEARINGDETAILTYPECOLLECTION_ID);
                    
                    // Clone for ClFeatureLinks
                    CloningRule cHearingClFeatureLinksRule = new CloningRule("FilterGroupLinks");

                    // Clone for HearingTypeAttendees
                    CloningRule cHearingTypeAttendeesRule = new CloningRule("HearingTypeAttendees");

                    // Clone Reference repaires for HearingTypes
                    cHearingTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    // Hearing types repair the same two references as review, condition and case
                    // detail types: the case type and the add-on process state.
                    cHearingTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    // All three hearing child rules repair the literal HearingType reference
                    // rather than a collection id, unlike the inspection and review children.
                    cHearingDetailTypesRule.m_oReferenceRepairItems.Add("HearingType");

                    // Clone Reference repaires for HearingClFeatureLinks
                    cHearingClFeatureLinksRule.m_oReferenceRepairItems.Add("HearingType");

                    // Clone Reference repaires for HearingTypeAttendees
                    cHearingTypeAttendeesRule.m_oReferenceRepairItems.Add("HearingType");


                    // The three child rules are attached under the hearing type rule, so they are
                    // applied for each cloned hearing type.
                    cRule.AddChildCloningRule(cHearingTypesRule);
                    cHearingTypesRule.AddChildCloningRule(cHearingDetailTypesRule);
                    cHearingTypesRule.AddChildCloningRule(cHearingClFeatureLinksRule);
                    cHearingTypesRule.AddChildCloningRule(cHearingTypeAttendeesRule);


                    #endregion
                }
                
                // These are case-type-level constraints, separate from the per-process-state
                // constraints rule built above. The rule is created only when the case type itself
                // has constraints, and it repairs CaseTypeKey as well as Milestone.
                if (objCaseType.Constraints.Count > 0)
                {
                    #region Clone Constraints(ContraintCollection) and its Items(Component)
                    //Clone for Component Constraints
                    CloningRule cConstraintsRule = new CloningRule(m_ConstriantsCollCompId);
                    // Repairing CaseTypeKey as well as Milestone points the copied constraints at
                    // the cloned case type.
                    cConstraintsRule.m_oReferenceRepairItems.Add("CaseTypeKey");
                    cConstraintsRule.m_oReferenceRepairItems.Add("Milestone");
                    cRule.AddChildCloningRule(cConstraintsRule);
                    #endregion
                }

                // Filter group links placed directly on the case type get their own rule that
                // repairs the case type id. This rule is distinct from the per-inspection,
                // per-hearing and per-review link rules, which share the "FilterGroupLinks" name.
                if (objCaseType.FilterGroupLinks.Count > 0)
                {
                    #region Clone ClFeatureLinks (Component)
                    // Clone for ClFeatureLinks
                    CloningRule cClFeatureLinksRule = new CloningRule("FilterGroupLinks");

                    // Clone for Component ClFeatureLinks Reference repaire items
                    cClFeatureLinksRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    cRule.AddChildCloningRule(cClFeatureLinksRule);
                    #endregion
                }

                // Review types mirror inspection types. A detail type rule and a filter group link
                // rule sit under the review type rule, and both repair the review type collection
                // id.
                if (objCaseType.ReviewTypes.Count > 0)
                {
                    #region Clone ReviewType and its Collections

                    // Clone for ReviewTypes
                    CloningRule cReviewTypesRule = new CloningRule("ReviewTypes");
                    
                    

                    // Clone for ReviewDetailTypes
                    CloningRule cReviewDetailTypesRule = new CloningRule(m_REVIEWDETAILTYPECOLLECTION_ID);

                    // Clone for ClFeatureLinks
                    CloningRule cReviewClFeatureLinksRule = new CloningRule("FilterGroupLinks");
                    
                    // Clone Reference repaires for ReviewTypes
                    cReviewTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    // Review types repair only the case type and the add-on process state, with no
                    // fee references.
                    cReviewTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    

                    // Clone Reference repaires for ReviewDetailTypes
                    cReviewDetailTypesRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);

                    // Clone Reference repaires for ReviewClFeatureLinks
                    cReviewClFeatureLinksRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);

                    // As with inspections, the child rules are applied for each cloned review
                    // type.
                    cRule.AddChildCloningRule(cReviewTypesRule);
                    cReviewTypesRule.AddChildCloningRule(cReviewDetailTypesRule);
                    cReviewTypesRule.AddChildCloningRule(cReviewClFeatureLinksRule);
                    #endregion
                }

                // Condition types get a single rule with no child rules, and repair the case type
                // and the add-on process state.
                if (objCaseType.ConditionTypes.Count > 0)
                {
                    #region Clone ConditionTypes and its Collections

                    // Clone for ConditionTypes
                    CloningRule cConditionTypesRule = new CloningRule("ConditionTypes");

                    // Clone Reference repaires for ConditionTypes
                    cConditionTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    cConditionTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    cRule.AddChildCloningRule(cConditionTypesRule);
                    #endregion
                }

                // Fee types repair four references: the case type, the add-on process state, and
                // two milestone references for additional deposits and fee payment.
                if (objCaseType.FeeTypes.Count > 0)
                {
                    CloningRule cFeeTypesRule = new CloningRule("FeeTypes");
                    cFeeTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    cFeeTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    cFeeTypesRule.m_oReferenceRepairItems.Add("AdditionalDepositMilestone");
                    cFeeTypesRule.m_oReferenceRepairItems.Add("PayFeeMilestone");

                    cRule.AddChildCloningRule(cFeeTypesRule);
                }

                // Case detail types are named by m_CASEDETAILTYPECOLLECTION_ID, the same id the
                // case detail handlers below use to look the collection up in CompList.
                if (objCaseType.CaseDetailTypes.Count > 0)
                {
                    #region Clone CaseDetailTypes & its Collections
                    // Clone for CaseDetailTypes
                    CloningRule cCaseDetailTypesRule = new CloningRule(m_CASEDETAILTYPECOLLECTION_ID);

                    // Clone Reference repaires for CaseDetailTypes
                    cCaseDetailTypesRule.m_oReferenceRepairItems.Add(m_CaseTypeCompId);
                    cCaseDetailTypesRule.m_oReferenceRepairItems.Add("AddOnProcessState");

                    cRule.AddChildCloningRule(cCaseDetailTypesRule);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped in a FAILEDCaseTypeCloning error and added to result
                // instead of being rethrown. Callers must check the returned Result to learn that
                // cRule may be incomplete.
                result += new Result(AppletResultCodes.FAILEDCaseTypeCloning, ResultSeverity.Error, "Failed to Clone Case Type in CreateChildrenCloningRules()", ex);
            }

            return result;

        }

        #region Resulted Methods

        //**********************************************************************
        /// <summary>
        /// OnEditCaseDetailType method processes the data's displayon grid and passes to other methods
        /// </summary>
        /// <param name="caseDetailTypeKey"></param>
        /// <returns></returns>
        //**********************************************************************
        public Result OnEditCaseDetailType(int caseDetailTypeKey)
        {
            // Edits an existing case detail type. It finds the type by key in the collection held
            // in CompList and opens the case detail child applet in Update mode.
            Result result = Result.Success;

            Boolean bCaseDetailTypeFound = false;
            // The mode is saved as Update before the lookup, so it is stored even when no matching
            // key is found and no applet opens.
            SaveStateValue("CurrentMode", "Update");
            // The collection is taken from CompList as it stands and is not loaded here, so it
            // must already be present under m_CASEDETAILTYPECOLLECTION_ID.
            ICaseDetailTypeCollection vCaseDetailTypes = (ICaseDetailTypeCollection)CompList.GetByID(m_CASEDETAILTYPECOLLECTION_ID);
            ICaseDetailType cdetailType = null;
            // This is a linear search by CaseDetailTypeKey. The first match wins, and the loop
            // stops there.
            foreach (ICaseDetailType caseDetailType in vCaseDetailTypes)
            {
                if (caseDetailType.CaseDetailTypeKey == caseDetailTypeKey)
                {
                    cdetailType = caseDetailType;
                    bCaseDetailTypeFound = true;
                    break;
                }
            }

            // When no item has the key, nothing is opened and the method still returns success.
            if (bCaseDetailTypeFound)
            {
                ArrayList data = new ArrayList();
                bool bAttachedToProcessState = false;
                // The child applet receives three items in this order: the collection, the
                // selected item and the mode string. OnCreateCaseDetailType builds the same layout
                // with "Add".
                data.Add(vCaseDetailTypes);
                data.Add(cdetailType);
                data.Add("Update");

                TreeSelectionState ts = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // Without a tree selection state the child applet is not opened, and success is
                // returned.
                if (ts == null)
                    return result;
                string actionId = ts.ActionNodeId;
                // The type counts as attached to a process state when the selected action node id
                // ends with m_ProcessStateNodeSuffix. That flag is the last argument to the child
                // applet.
                bAttachedToProcessState = actionId.EndsWith(m_ProcessStateNodeSuffix);
                // UpdateCaseDetailsGrid is the callback, so the details grid is refreshed when the
                // child applet finishes.
                CallChildApplet(CaseDetailAppletMoniker, new EventDelegate(UpdateCaseDetailsGrid), data, bAttachedToProcessState);
            }

            return result;
        }

        //**********************************************************************
        /// <summary>
        /// UpdateApplicationDetailGrid Method
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        //**********************************************************************
        public Result UpdateApplicationDetailsGrid(params object[] val)
        {
            // The arguments are not read. The method refreshes the gridCaseDetails grid, and does
            // nothing when that grid state is not found.
            Result result = Result.Success;

            // find the CaseDetail grid
            GridState srcGrid = this.FindGridState("gridCaseDetails");
            if (srcGrid != null)
            {
                srcGrid.Refresh(true);
            }

            return result;
        }

        //**********************************************************************
        /// <summary>
        /// OnCreateCaseDetailType method which gets attached to process state tree
        /// </summary>
        /// <returns></returns>
        //**********************************************************************
        public Result OnCreateCaseDetailType()
        {
            // Creates a new case detail type under the selected case type or process state node,
            // then opens the child applet in Add mode.
            Result result = Result.Success;

            // The mode is set to Add before the node is checked, so it stays set even when the
            // selection is rejected below.
            SaveStateValue("CurrentMode", "Add");
            TreeSelectionState ts = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

            if (ts != null)
            {
                string sNodeType = "";
                bool bCaseDetailsNode = false;
                // NodeTypeMatch checks the tree selection against the case details node prefix,
                // using the given grid and column, and reports the match through bCaseDetailsNode.
                // A failed result skips everything below and is returned as is.
                result = NodeTypeMatch(ts, "gridCaseDetails", "gridColumn5", m_CaseDetailsNodePrefix, out bCaseDetailsNode);

                if (result.IsSuccess)
                {

                    // A matching action node supplies the node id directly. Otherwise the id saved
                    // earlier under DtlTypeNode is used as the fallback.
                    if (bCaseDetailsNode)
                    {
                        sNodeType = ts.ActionNodeId;
                    }
                    else if (GetStateValue("DtlTypeNode") != null)
                    {
                        sNodeType = GetStateValue("DtlTypeNode").ToString();
                    }

                    // An empty id means neither source supplied a node, so warning 21 is returned
                    // and no component is created.
                    if (sNodeType.Length == 0)
                    {
                        result += new Result(21, ResultSeverity.Warning, "Invalid Node Selection");
                    }
                    else
                    {
                        #region Initalize CaseDetailType component
                        //create lists to pass to childapplet
                        ICaseDetailTypeCollection vCaseDetailTypes = (ICaseDetailTypeCollection)CompList.GetByID(m_CASEDETAILTYPECOLLECTION_ID);

                        // Any earlier case detail type stored under m_CASEDETAILTYPE_ID is removed
                        // first, so that id refers only to the new component.
                        if (CompList.GetByID(m_CASEDETAILTYPE_ID) != null)
                        {
                            CompList.RemoveByID(m_CASEDETAILTYPE_ID);
                        }

                        ICaseDetailType cdetails = (ICaseDetailType)NewComponent(CaseDetailTypeMoniker);
                        if (cdetails != null)
                        {
                            CompList.Add(cdetails, m_CASEDETAILTYPE_ID);
                        }

                        // This is the same three-item list OnEditCaseDetailType builds, but with
                        // the new component and the mode "Add".
                        ArrayList data = new ArrayList();
                        data.Add(vCaseDetailTypes);
                        data.Add(cdetails);
                        data.Add("Add");

                        // The key lies between the first underscore and the first @ of the node
                        // id. For TYPE_42@AT, IndexOf("_") is 4 and IndexOf("@") is 7, so
                        // Substring(5, 7 - 4 - 1) yields "42".
                        if (sNodeType.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // Under a process state node the parsed key is a process state key.
                            // The state is loaded so that its case type key can be copied onto the
                            // new detail type, and the child applet is told the type is attached.
                            cdetails.AddOnProcessState.ProcessStateKey = int.Parse(sNodeType.Substring(sNodeType.IndexOf("_") + 1, sNodeType.IndexOf("@") - sNodeType.IndexOf("_") - 1));
                            cdetails.AddOnProcessState.LoadByKey();
                            cdetails.CaseType.CaseTypeKey = cdetails.AddOnProcessState.CaseType.CaseTypeKey;
                            CallChildApplet(CaseDetailAppletMoniker, new EventDelegate(UpdateCaseDetailsGrid), data, true);
                        }
                        else
                        {
                            // Otherwise the parsed key is used directly as the case type key, and
                            // the child applet is opened as not attached.
                            cdetails.CaseType.CaseTypeKey = int.Parse(sNodeType.Substring(sNodeType.IndexOf("_") + 1, sNodeType.IndexOf("@") - sNodeType.IndexOf("_") - 1));
                            CallChildApplet(CaseDetailAppletMoniker, new EventDelegate(UpdateCaseDetailsGrid), data, false);
                        }

                        #endregion
                    }
                }

            }
            return result;
        }

        //**********************************************************************
        /// <summary>
        /// UpdateCaseDetailsGrid Method 
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        //**********************************************************************
        public Result UpdateCaseDetailsGrid(params object[] val)
        {
            Result result = Result.Success;

            // find the CaseDetail grid
            GridState srcGrid = this.FindGridState("gridCaseDetails");
            if (srcGrid != null)
            {
                srcGrid.Refresh(true);
            }

            return result;
        }

        //**********************************************************************
        /// <summary>
        /// OnCreateCaseType method which gets attached to process state tree
        /// </summary>
        /// <returns></returns>
        //**********************************************************************
        public Result OnCreateCaseType()
        {
            // Prepares an empty case type component and opens the CaseTypeData page as a modal
            // window in Add mode.
            Result result = Result.Success;

            try
            {

                // An existing component under m_AppTypeCompId is cleared and reused. A new one is
                // created through the server application only when none is stored.
                ICaseType objCaseTypeComponent = (ICaseType)CompList.GetByID(m_AppTypeCompId);

                if (objCaseTypeComponent != null)
                {
                    objCaseTypeComponent.Clear();
                }
                else
                {
                    objCaseTypeComponent = (ICaseType)ServerApplication.NewComponent(CaseTypeMoniker, null, CurrentUser);
                }

                if (objCaseTypeComponent != null)
                {
                    // The component is added to CompList under m_AppTypeCompId whether it was
                    // reused or newly created.
                    CompList.Add(objCaseTypeComponent, m_AppTypeCompId);
                }

	            // The bill type component is cleared only when the CDR Billing server license is
	            // held. Without that license it is left as it is.
	            if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    IBillType objBillTypeComponent = (IBillType)CompList.GetByID(m_BillTypeCompId);

                    if (objBillTypeComponent != null)
                    {
                        objBillTypeComponent.Clear();
                    }
                }

                //Set the default value for the DisplayOnPortal
                objCaseTypeComponent.DynamicPORTALDisplayLevel = DPLevel.Level1;

                // The page and mode are stored before the window opens. The result of
                // OpenModalWindow, opened with sizes 635 and 726, becomes the method's result.
                SaveStateValue("CurrentPage", "CaseTypeData.aspx");
                SaveStateValue("CurrentMode", CasePageMode.Add);
                result = OpenModalWindow(PagePath + "/CaseTypeData.aspx?Mode=Add", 635, 726, "Case Type");
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box rather than returned, so in that case the
                // method returns the initial success value.
                OpenErrorBox(ex);
            }

            return result;
        }

        //**********************************************************************
        /// <summary>
        /// CategoryHasChildNodes Method
        /// </summary>
        /// <param name="nodeKey"></param>
        /// <returns></returns>
        //**********************************************************************

        private bool CategoryHasChildNodes(int nodeKey)
        {
            // Reports whether a category node has children. Subcategories are checked first, and
            // case types only when no subcategories load.
            bool bHasChildren = false;

            ICaseTypeCategoryCollection children = (ICaseTypeCategoryCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategoryCollection", this.CurrentUser);

            if (children == null)
            {
                // Creation failures throw instead of returning false. AddAppCategoryNodes calls
                // this method inside its own try block and shows such errors in an error box.
                throw new Exception("Failed to create CaseTypeCategoryCollection component.");
            }
            else
            {
                children.ParentCategory = nodeKey;
            }

            Result res = children.Load();
            // A load counts as finding children only when it succeeds and is not NoDataFound.
            // NoDataFound is compared on its own, separately from IsSuccess.
            if (res.IsSuccess && res != Result.NoDataFound)
            {
                bHasChildren = true;
            }
            else
            {
                // This fallback runs when the subcategory load found nothing or failed. It checks
                // for case types filed directly under the same category key.
                ICaseTypeCollection appTypeChildren = (ICaseTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCollection", this.CurrentUser);

                if (appTypeChildren == null)
                {
                    throw new Exception("Failed to create CaseTypeCollection component.");
                }
                else
                {
                    appTypeChildren.CaseTypeCategory = nodeKey;
                }

                res = appTypeChildren.Load();
                if (res.IsSuccess && res != Result.NoDataFound)
                {
                    bHasChildren = true;
                }
            }

            return bHasChildren;
        }

        //**********************************************************************
        /// <summary>
        /// AddAppTypeNodes method
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result AddAppTypeNodes(int key, string nodeID)
        {

            // Adds one tree node, with a context menu, for each case type in the category with the
            // given key, under the parent node nodeID.
            Result result = Result.Success;

            try
            {

                ICaseTypeCollection apptypes = (ICaseTypeCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCollection", this.CurrentUser);

                if (apptypes == null)
                {
                    // A creation failure is shown in a message box, but the initial success value
                    // is returned, so the caller sees success.
                    OpenMessageBox("Failed to create CaseTypeCollection component.");
                    return result;
                }

                apptypes.CaseTypeCategory = key;
                result = apptypes.Load();

                // NoDataFound is excluded explicitly, so an empty category adds no nodes. In that
                // case the returned result is that NoDataFound value.
                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    foreach (ICaseType appType in apptypes)
                    {

                        // Each case type is loaded on its own. A type that fails to load is
                        // skipped and the loop continues, so the returned result is that of the
                        // last load attempted.
                        result = appType.Load();
                        if (result.IsSuccess)
                        {
                            string atDesc = appType.CaseType;
                            int atKey = appType.CaseTypeKey;

                            // add context menu
                            MenuCommandCollection contextMenu = new MenuCommandCollection();
                            // Each command is given a handler name and an access id. The clone
                            // entry's text ends with the case type name, and the delete entry uses
                            // access id 1458.
                            AddPopupMenuCommand(ref contextMenu, "Open Case Type", "OnOpenCaseType", EditCaseTypeAccessID);
                            AddPopupMenuCommand(ref contextMenu, CloneCaseTypeDisplayText + appType.CaseType, CloneCaseTypeHandler, CreateCaseTypeAccessID);
                            AddPopupMenuCommand(ref contextMenu, ChangeCategoryDisplayText, ChangeCaseTypeCategoryHandler, EditCaseTypeAccessID);
                            AddPopupMenuCommand(ref contextMenu, "Delete Case Type", "OnDeleteCaseType", 1458);
                            // Case type node ids follow the TYPE_<key>@AT pattern that
                            // OnCreateCaseDetailType parses. For key 42 the id is TYPE_42@AT.
                            CmdAddTreeContextMenuCommands addMenu = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, "TYPE_" + atKey + "@AT", true, contextMenu);

                            // The node is queued before its context menu command, so the menu
                            // command refers to a node already added earlier in the command order.
                            // The label is the case type, a dash, and then its description.
                            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, "TYPE_" + atKey + "@AT", atDesc + " - " + appType.Description, "page"));
                            Page.AddCommand(addMenu);
                        }
                    }
                }
            }

            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        //**********************************************************************
        /// <summary>
        /// AddAppCategoryNodes method
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result AddAppCategoryNodes(int key, string nodeID)
        {
            // Adds a folder node for each subcategory of the given category key, and marks a
            // folder as a leaf when it has no children.
            Result result = Result.Success;

            try
            {
                ICaseTypeCategoryCollection apptypecategories = (ICaseTypeCategoryCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategoryCollection", this.CurrentUser);

                if (apptypecategories == null)
                {
                    // As in AddAppTypeNodes, a creation failure is shown in a message box and the
                    // initial success value is returned.
                    OpenMessageBox("Failed to create CaseTypeCategoryCollection component.");
                    return result;
                }

                // Loads the categories whose parent is key. Only a successful load that is not
                // NoDataFound adds nodes.
                apptypecategories.ParentCategory = key;
                result = apptypecategories.Load();

                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    foreach (ICaseTypeCategory apptypecategory in apptypecategories)
                    {
                        result = apptypecategory.Load();

                        if (result.IsSuccess)
                        {
                            int cKey = apptypecategory.CaseTypeCategoryKey;
                            string cCategory = apptypecategory.CategoryName;
                            // Category node ids are the key followed by @AT, for example 15@AT,
                            // without the TYPE_ prefix used for case type nodes.
                            string strNodeId = cKey.ToString() + "@AT";
                            TreeNodeWeb categoryNode = new TreeNodeWeb(strNodeId, cCategory);
                            MenuCommand mCommand = null;
                            // Four menu commands are attached, each with its own view access id.
                            // Create Case Type uses CreateCaseTypeAccessID, and the category
                            // commands use fixed ids.
                            mCommand = new MenuCommand("Create Case Type", "OnCreateCaseType");
                            mCommand.ViewAccessId = CreateCaseTypeAccessID;
                            categoryNode.ContextMenu.Add(mCommand);
                            mCommand = new MenuCommand("Create Category", "OnAddCategory");
                            mCommand.ViewAccessId = 1459;
                            categoryNode.ContextMenu.Add(mCommand);
                            mCommand = new MenuCommand("Rename Category", "OnUpdateCategory");
                            mCommand.ViewAccessId = 1460;
                            categoryNode.ContextMenu.Add(mCommand);
                            mCommand = new MenuCommand("Delete Category", "OnDeleteCategory");
                            mCommand.ViewAccessId = 1461;
                            categoryNode.ContextMenu.Add(mCommand);
                            // Folder icon and text sorting apply to this node.
                            categoryNode.IconUrl = "folder";
                            categoryNode.IsSortedByText = true;
                            // Only the result of this add command is accumulated. The results of
                            // the other queued commands are not checked.
                            result += Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, categoryNode));

                            // A category with neither subcategories nor case types is marked as
                            // having no more nodes. This costs up to two extra loads for each
                            // category.
                            if (!CategoryHasChildNodes(cKey))
                            {
                                Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strNodeId));
                            }


                        }
                        else
                        {
                            // A category that fails to load stops the loop and returns its
                            // failure, so later categories are not added.
                            return result;
                        }

                    }
                }
            }
            catch (Exception e)
            {

                // Exceptions, including those thrown by CategoryHasChildNodes, are shown in an
                // error box. The result gathered so far is then returned.
                OpenErrorBox(e);
            }
            return result;
        }

        //**********************************************************************
        /// <summary>
        /// PopulateCaseCategory method which adds the nodes to the Case Category
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result PopulateCaseCategory(int key, string nodeID)
        {
            // Fills a category node: subcategory folders are queued first, then case type nodes.
            Result result = Result.Success;
            try
            {
                // Case type nodes are added only when the category step succeeds. Otherwise that
                // step's result is returned, and no case types are shown.
                result = AddAppCategoryNodes(key, nodeID);

                if (result.IsSuccess)
                {
                    return AddAppTypeNodes(key, nodeID);
                }
                else
                {
                    return result;
                }
            }

            catch (Exception e)
            {
                // Exceptions are shown in an error box, and the initial success value is returned.
                OpenErrorBox(e);
                return result;
            }
        }

        //**********************************************************************
        /// <summary>
        /// AddConditionCategoryNode method
        /// </summary>
        /// <param name="dApTypeKey"></param>
        /// <param name="dProcStateKey"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result AddConditionCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            // Adds a Conditions node, either at case type level or under a process state,
            // depending on dProcStateKey.
            Result result = Result.Success;
            try
            {
                // Without access 1465 nothing is added, and success is still returned.
                if (CurrentUser.HasAccess(1465))
                {
                    // A process state key of 1 selects the case-type-level form. Its id is CCAT_
                    // plus the parent id with its first four characters dropped, so the parent id
                    // must be at least four characters long.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb nodeCA = new TreeNodeWeb("CCAT_" + nodeID.Substring(4), "Conditions");
                        nodeCA.IconUrl = "none";
                        // The node is added with the extra true argument and is marked right away
                        // as having no more child nodes.
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeCA, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Any other state key builds an id from both keys. Type key 42 and state
                        // key 3 give PSC_42@PS3.
                        string strNodeId = "PSC_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb nodeRCA = new TreeNodeWeb(strNodeId, "Conditions");
                        nodeRCA.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeRCA, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strNodeId));
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Exceptions are shown in an error box, and success is returned.
                OpenErrorBox(e);
                return result;
            }
        }

        //**********************************************************************
        /// <summary>
        /// AddInspectionCategoryNode method
        /// </summary>
        /// <param name="dApTypeKey"></param>
        /// <param name="dProcStateKey"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result AddInspectionCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            // This is the inspection counterpart of AddConditionCategoryNode, gated on access 1469
            // and labelled Inspections.
            Result result = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(1469))
                {
                    // A state key of 1 gives ICAT_ plus the parent id without its first four
                    // characters.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb nodeCA = new TreeNodeWeb("ICAT_" + nodeID.Substring(4), "Inspections");
                        nodeCA.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeCA, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "ICAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Type key 42 and state key 3 give PSI_42@PS3.
                        string strNodeId = "PSI_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb nodeRCA = new TreeNodeWeb(strNodeId, "Inspections");
                        nodeRCA.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeRCA, true));
                        // As with conditions, the node is marked as having no more child nodes.
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strNodeId));
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
                return result;
            }
        }

        //**********************************************************************
        /// <summary>
        /// AddReviewCategoryNode method
        /// </summary>
        /// <param name="dApTypeKey"></param>
        /// <param name="dProcStateKey"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        //**********************************************************************
        private Result AddReviewCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            // This is the review counterpart, gated on ViewReviewAccessID instead of a fixed
            // access id.
            Result result = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(ViewReviewAccessID))
                {
                    // A state key of 1 gives RCAT_ plus the parent id without its first four
                    // characters.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb nodeCA = new TreeNodeWeb("RCAT_" + nodeID.Substring(4), "Reviews");
                        nodeCA.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeCA, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "RCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Type key 42 and state key 3 give PSR_42@PS3, matching the PSC_ and PSI_
                        // forms above.
                        string strNodeId = "PSR_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb nodeRCA = new TreeNodeWeb(strNodeId, "Reviews");
                        nodeRCA.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, nodeRCA, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strNodeId));
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Exceptions are shown in an error box, and success is returned, as in the other
                // category node methods.
                OpenErrorBox(e);
                return result;
            }
        }
        #endregion
    }
}
