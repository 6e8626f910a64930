/*
 * Saves and clones case types for the case workflow manager applet, working on the case type
 * component stored in CompList under m_AppTypeCompId. OnSaveCaseType checks the form (the expiry
 * formula, the bill type when the billing license is present, and whether the case type name is
 * unique), then closes the modal view with an action name that depends on the "CurrentMode" and
 * "Action" state values. CloneCaseType removes expired child types from the selected case type and
 * builds cloning rules. It then clones the case type inside a named transaction and creates access
 * groups for the copy and its children before it commits and refreshes the tree. The
 * Manage*AccessGroup helpers walk one kind of child each and stop at the first failure.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Billing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using CDRCommonApplet;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement 
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		#region Event Handling Methods

		#region Private Helper methods

        /// <summary>
        /// Returns false when the bill type entered cannot be loaded or may not be assigned, and
        /// otherwise copies the loaded BillTypeKey onto the case type in CompList. The messages it
        /// sets, either on the ebBillType field or in a message box, tell the user what went wrong.
        /// </summary>
        private bool ValidateBillType(string sBillType)
        {
            Result result = Result.Success;
            // Assume validation success
            bool bSuccess = true;
            // Validate Value in case type (ApplType Component) only if it is not null
            IBillType billType = (IBillType)ServerApplication.NewComponent("Welririx.Billing.BillType", null, base.CurrentUser);
            // When the BillType component cannot be created, no check runs and the method returns
            // true.
            if (billType != null)
            {
                //Build the criterion to load the case type
                DBOperativeCollection operativeCollOne = new DBOperativeCollection();
                DBOperativeCollection operativeCollTwo = new DBOperativeCollection();
                // Selection criteria: the bill type code must match the trimmed input and
                // BillingFamily must be greater than 1.
                operativeCollOne.Add(new IDOperativeByCommonID("Billing", "BillType.BillType", ComparisonOperator.Eq, sBillType));
                operativeCollOne.Add(new IDOperativeByCommonID("Billing", "BillType.BillingFamily", ComparisonOperator.GreaterThan, 1));
                operativeCollTwo.Add(new IDOperativeByCommonID("Billing", "BillType.ExpireDate", ComparisonOperator.GreaterThanEqual, ServerApplication.GetDateNow()));
                operativeCollTwo.Add(new IDOperativeByCommonID("Billing", "BillType.ExpireDate", ComparisonOperator.Is, System.DBNull.Value));
                // The two ExpireDate conditions, the date still being in the future or the field
                // being null, sit in their own nested collection, which is joined by And to the
                // code and family conditions.
                operativeCollOne.Add(new IDOpNestCollection(operativeCollTwo, Concatinator.And, Concatinator.None));
                result = billType.Load(operativeCollOne);
                if (result.IsSuccess)
                {
                    // A load that finds no row still counts as success, so "not found" is checked
                    // separately inside the success branch.
                    if (!result.IsNoDataFound)
                    {
                        // Gets the ApplType component
                        ICaseType caseType = (ICaseType)base.CompList.GetByID(m_AppTypeCompId);
                        if (caseType != null)
                        {
                            // A key above 1 means the case type already has a bill type. For
                            // example, if the stored key is 5 and the loaded key is 7, the change
                            // is only allowed when the case type has no fee types or the
                            // application is being cloned.
                            if (caseType.BillTypeKey > 1)
                            {
                                if (caseType.BillTypeKey != billType.BillTypeKey)
                                {
                                    if (caseType.FeeTypes.Count > 0 &&
                                        !base.IsCloningApplication)
                                    {
                                        // The change is blocked while fee types exist, because
                                        // they would be left tied to the old bill type. When
                                        // cloning, this check is skipped and the key is
                                        // overwritten.
                                        base.OpenMessageBox("Cannot change bill type because Fee types are associated with this case type.");
                                        bSuccess = false;
                                    }
                                    else
                                    {
                                        caseType.BillTypeKey = billType.BillTypeKey;
                                    }
                                }
                            }
                            else
                            {
                                // A stored key of 1 or less is treated as having no bill type, so
                                // the loaded key is assigned without the fee type check.
                                caseType.BillTypeKey = billType.BillTypeKey;
                            }
                        }
                    }
                    else
                    {
                        // The code and criteria matched no row, so the user gets a field-level
                        // message and the save stops.
                        bSuccess = false;
                        result += base.SetValidationMessage("ebBillType", "Invalid bill type");
                    }
                }
                else
                {
                    // The load itself failed, and the user gets the same field message as when no
                    // row is found.
                    bSuccess = false;
                    result += base.SetValidationMessage("ebBillType", "Invalid bill type");

                }
            }
            // Only the boolean is returned. Validation messages added to the local result are not
            // passed back to the caller.
            return bSuccess;
        }

		#endregion Private Helper methods

		/// <summary>
		/// Handles the save button for the case type dialog and returns the result of
		/// CloseModalView with "CloneCaseType", "UpdateCaseType" or "SaveCaseType". When validation
		/// fails it returns early and shows a message instead. Any exception is shown in an error
		/// box, and the last assigned result is returned.
		/// </summary>
		public Result OnSaveCaseType()
		{
			Result result = Result.Success;
			try
			{
                // If the expire date formula field is empty, any formula already held on the case
                // type is cleared, so that saving an emptied field removes the stored formula.
                ICaseType caseType;
                //If expiration date is set with a date formula then clear the exp date for that case type
                if (this.GetFormulaString("ebExpireDateFormula") == "")
                {
                    caseType = (ICaseType)this.CompList.GetByID(m_AppTypeCompId);
                    if (caseType != null)
                    {
                        caseType.ExpirationDateFormula.Clear();
                    }
                }

                // The bill type is only checked when the user has purchased the "CDR Billing"
                // server license. Without it the field is ignored.
                if (base.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    string strBillType = (string)base.GetControlValue("ebBillType");
                    // If the control value is null, Trim throws. The catch block below shows that
                    // as an error box.
                    strBillType = strBillType.Trim();
                    if (!ValidateBillType(strBillType))
                    {
                        // A failed bill type check returns the initial Result.Success. The message
                        // from ValidateBillType is what stops the user, and the dialog stays open.
                        return result;
                    }
                }

                string strCaseType  = (string)GetControlValue("ebCaseType");
                strCaseType = strCaseType.Trim();
				//To verify whether the case type already exists in database

                ICaseType caseNewType = (ICaseType)ServerApplication.NewComponent(CaseTypeMoniker, null, base.CurrentUser);
				if (caseNewType != null)
				{
                    // "CurrentMode" tells an edit of the loaded case type (Update) apart from the
                    // creation of a new one.
                    CasePageMode caseGroupsMode = (CasePageMode)GetStateValue("CurrentMode");

                    if (caseGroupsMode == CasePageMode.Update)
                    {

                        ICaseType existingCase = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                        if (existingCase != null)
                        {
                            // A fresh component is loaded by the entered name, only to see whether
                            // a case type with that name already exists in the database.
                            caseNewType.CaseType = strCaseType; // caseType
                            result = caseNewType.Load();
                            if (result.IsSuccess)
                            {
                                // A non-null "Action" state value marks a clone in progress, where
                                // any existing row with the name is a conflict, even the source
                                // case type itself.
                                if (GetStateValue("Action") != null)
                                {
                                    // Not-found is checked by reference, so a match counts as not
                                    // found only when Load returns the shared Result.NoDataFound
                                    // instance itself.
                                    if (!Object.ReferenceEquals(result, Result.NoDataFound))
                                    {
                                        OpenMessageBox("Case Type " + strCaseType + " already exists.");
                                        return result;
                                    }
                                    else
                                    {
                                        string action = Converter.CastToString(GetStateValue("Action"));
                                        // "Action" is cleared before closing, so a later save of
                                        // the same dialog takes the normal update branch. For any
                                        // action other than "Clone", execution falls through and
                                        // the load result is returned.
                                        this.SaveStateValue("Action", null);
                                        if (action.Equals("Clone"))
                                        {
                                            return CloseModalView("CloneCaseType");
                                        }
                                    }
                                }
                                else
                                {
                                    // In a plain update, finding the name is only a conflict when
                                    // it belongs to a different case type key. Keeping the case
                                    // type's own name passes.
                                    if (!Object.ReferenceEquals(result, Result.NoDataFound)
                                        && caseNewType.CaseTypeKey != existingCase.CaseTypeKey)
                                    {
                                        OpenMessageBox("Case Type " + strCaseType + " already exists.");
                                        return result;
                                    }
                                    // The responsible account holder is read from the dropdown as
                                    // text and turned into the CDRRespAccountHolder enum before
                                    // the dialog closes.
                                    existingCase.RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>((string)GetControlValue(RespAccountHolderDDBCtrlId));
                                    return CloseModalView("UpdateCaseType");
                                }
                            }

                        }
                    }
                    else
                    {

                        caseNewType.CaseType = strCaseType;
                        result = caseNewType.Load();
                        // In create mode, any row with the entered name blocks the save, whatever
                        // its key.
                        if (result.IsSuccess && !Object.ReferenceEquals(result, Result.NoDataFound)) {
                            OpenMessageBox("Case type " + strCaseType + " already exists.");
                            return result;
                        }
                    
                        // The case type being created is the one held in CompList. Only its
                        // responsible account holder is set here before the dialog closes with
                        // "SaveCaseType".
                        caseType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                        if (caseType != null)
                            caseType.RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>((string)GetControlValue(RespAccountHolderDDBCtrlId));
                        result = CloseModalView("SaveCaseType");
                    }

				}
			}
			catch (Exception ex)
			{
				// Exceptions are shown to the user rather than rethrown, and result keeps whatever
				// value it had when the exception occurred.
				base.OpenErrorBox(ex); 
			}
			return result;
		}

        /// <summary>
        /// Method to Clone the selected node of TreeView control as CaseTypeCategory node.
        /// </summary>
        /// <returns>
        /// Returns the result type, the different result types are listed below.
        ///</returns>
        public Result CloneCaseType()
        {
            Result result = Result.Success;
            try
            {
                // The tree selection state must be present. If it is not, an NOTFOUNDTreeState
                // error result is returned and nothing is cloned.
                TreeSelectionState treeSelectionState = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (treeSelectionState != null)
                {
                    string caseType = treeSelectionState.ActionNodeId;
                    ICaseType newCase = null;
                    // This empty case type component is passed by ref to CloneCaseType, which
                    // fills it with the copy.
                    IComponent comContainer = ServerApplication.NewComponent(CaseTypeMoniker, null, base.CurrentUser);
                    if (comContainer != null)
                    {
                        // The root cloning rule starts at "this". CreateChildrenCloningRules later
                        // adds the rules for the child collections.
                        CloningRule cloningRule = new CloningRule("this");
                        string strTransactionName = "Clone";
                        ICaseType caseExisting = (ICaseType)this.CompList.GetByID(m_AppTypeCompId); ;
                       
                        if (caseExisting != null)
                        {
                            //step 0 eliminate any fee types that are expired.
                            IFeeTypeCollection cloneFeeTypeColl = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeTypeCollection", null, base.CurrentUser) as IFeeTypeCollection;
                            // The fee types are copied into a separate collection and that copy is
                            // walked. Removing items from the case type's own collection then does
                            // not change the collection being enumerated.
                            if (cloneFeeTypeColl != null)
                            {
                                result += cloneFeeTypeColl.CopyFrom(caseExisting.FeeTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (IFeeType feeType in cloneFeeTypeColl)
                                    {
                                        // An item is removed when its expire date is before today.
                                        // For example, with today as the 10th, an item expiring on
                                        // the 9th is dropped and one expiring on the 10th is kept.
                                        if (feeType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            // Dates in year 1, where an unset default date falls,
                                            // are excluded, so items with no expiry date are kept.
                                            if (feeType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.FeeTypes.RemoveByKey(feeType.FeeTypeKey);
                                            }
                                        }
                                    }
                                }

                            }
                            //step 0 inspection
                            IInspectionTypeCollection cloneInspCollection = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeCollection", null, base.CurrentUser) as IInspectionTypeCollection;
                            // Inspection types follow the same copy, check and remove pattern,
                            // keyed by CaseInspTypeKey.
                            if (cloneInspCollection != null)
                            {
                                result += cloneInspCollection.CopyFrom(caseExisting.InspectionTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (IInspectionType inspType in cloneInspCollection)
                                    {
                                        if (inspType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (inspType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.InspectionTypes.RemoveByKey(inspType.CaseInspTypeKey);
                                            }
                                        }
                                    }
                                }
                            }
                            //step0 review types


                            IReviewTypeCollection cloneReviewTypeCollection = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeCollection", null, base.CurrentUser) as IReviewTypeCollection;
                            // Review types follow the same pattern, keyed by ReviewTypeKey.
                            if (cloneReviewTypeCollection != null)
                            {
                                result += cloneReviewTypeCollection.CopyFrom(caseExisting.ReviewTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (IReviewType reviewType in cloneReviewTypeCollection)
                                    {
                                        if (reviewType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (reviewType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.ReviewTypes.RemoveByKey(reviewType.ReviewTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            //step 0 condition
                            IConditionTypeCollection cloneConditionTypeCollection = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", null, base.CurrentUser) as IConditionTypeCollection;
                            // Condition types follow the same pattern, keyed by
                            // CaseConditionTypeKey.
                            if (cloneConditionTypeCollection != null)
                            {
                                result += cloneConditionTypeCollection.CopyFrom(caseExisting.ConditionTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (IConditionType conditionType in cloneConditionTypeCollection)
                                    {
                                        if (conditionType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (conditionType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.ConditionTypes.RemoveByKey(conditionType.CaseConditionTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            //step0-1
                            ICaseDetailTypeCollection cloneDetailTypeColl = ServerApplication.NewComponent(CaseDetailTypeCollectionMoniker, null, base.CurrentUser) as ICaseDetailTypeCollection;
                            // Case detail types follow the same pattern, keyed by
                            // CaseDetailTypeKey.
                            if (cloneDetailTypeColl != null)
                            {
                                result += cloneDetailTypeColl.CopyFrom(caseExisting.CaseDetailTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (ICaseDetailType caseDetailType in cloneDetailTypeColl)
                                    {
                                        if (caseDetailType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (caseDetailType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.CaseDetailTypes.RemoveByKey(caseDetailType.CaseDetailTypeKey);
                                            }
                                        }
                                    }
                                }
                            }
                            //step0 hearing component
                            ICaseHearingTypeCollection hearingTypeCollection = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection", null, base.CurrentUser) as ICaseHearingTypeCollection;
                            // Hearing types follow the same pattern, keyed by HearingTypeKey.
                            if (hearingTypeCollection != null)
                            {
                                result += hearingTypeCollection.CopyFrom(caseExisting.HearingTypes);
                                if (result.IsSuccess)
                                {
                                    foreach (ICaseHearingType caseHearingType in hearingTypeCollection)
                                    {
                                        if (caseHearingType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (caseHearingType.ExpireDate.Year > 1)
                                            {
                                                caseExisting.HearingTypes.RemoveByKey(caseHearingType.HearingTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            ICaseProcessStateCollection processStateCollection = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseProcessStateCollection", null, base.CurrentUser) as ICaseProcessStateCollection;
                            ICaseProcessStateCollection deletedProcessStates = ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseProcessStateCollection", null, base.CurrentUser) as ICaseProcessStateCollection;
                            // Process states need a second collection, because the removed states
                            // are kept so that references to them can be redirected afterwards.
                            if (processStateCollection != null && deletedProcessStates != null)
                            {
                                result += processStateCollection.CopyFrom(caseExisting.CaseProcessStates);
                                if (result.IsSuccess)
                                {
                                    foreach (ICaseProcessState caseProState in processStateCollection)
                                    {
                                        if (caseProState.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (caseProState.ExpireDate.Year > 1)
                                            {
                                                // The expired state is recorded before it is
                                                // removed, so its DefaultNextState is still
                                                // available for the redirect pass.
                                                deletedProcessStates.Add(caseProState);
                                                caseExisting.CaseProcessStates.RemoveByKey(caseProState.ProcessStateKey);
                                            }
                                        }
                                    }
                                    // Any remaining state whose default next state was removed is
                                    // pointed at the removed state's own default next state. For
                                    // example, with A to B to C and B expired, A's default next
                                    // state becomes C.
                                    foreach (ICaseProcessState procState in deletedProcessStates)
                                    {
                                        foreach (ICaseProcessState deletedProcState in caseExisting.CaseProcessStates)
                                        {
                                            if (deletedProcState.DefaultNextState.ProcessStateKey == procState.ProcessStateKey)
                                            {
                                                deletedProcState.DefaultNextState = procState.DefaultNextState;
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Cloning rules are built from the case type after the expired
                            // children are removed, and before any transaction is opened. A
                            // failure here means no transaction begins.
                            result += CreateChildrenCloningRules(caseExisting, ref cloningRule);
                          
                            if (result.IsSuccess)
                            {
                                // Everything from the clone to the access groups runs inside the
                                // "Clone" transaction, which is committed or rolled back below
                                // under the same name.
                                result += caseExisting.BeginTransaction(strTransactionName);
                                if (result.IsSuccess)
                                {
                                    result += caseExisting.CloneCaseType(cloningRule, ref comContainer);
                                    // The copy is used only when the clone succeeds and the by-ref
                                    // container comes back non-null. Otherwise the transaction is
                                    // rolled back.
                                    if (result.IsSuccess && comContainer != null)
                                    {
                                        newCase = (ICaseType)comContainer;

                                        // An access group for the new case type is created first,
                                        // using the parent and source access group keys held by
                                        // the applet.
                                        result += AddTypeAccessGroup(m_CaseTypeParentAccessGroupKey, m_CaseTypeSourceAccessGroupKey, newCase.CaseType);
                                        // Each child kind gets its access groups only if the copy
                                        // has items of that kind. After the first failure, the
                                        // later kinds are skipped through the IsSuccess check.
                                        if (result.IsSuccess && newCase.CaseDetailTypes.Count > 0)
                                        {
                                            result += ManageCaseDetailTypeAccessGroup(newCase);
                                        }
                                        if (result.IsSuccess && newCase.HearingTypes.Count > 0)
                                        {
                                            result += ManageHearingAccessGroup(newCase);
                                        }
                                        if (result.IsSuccess && newCase.InspectionTypes.Count > 0)
                                        {
                                            result += ManageInspectionAccessGroup(newCase);
                                        }
                                        if (result.IsSuccess && newCase.ReviewTypes.Count > 0)
                                        {
                                            result += ManageReviewAccessGroup(newCase);
                                        }
                                        if (result.IsSuccess && newCase.FeeTypes.Count > 0)
                                        {
                                            result += ManageFeeTypeAccessGroup(newCase);
                                        }

                                        if (result.IsSuccess)
                                        {
                                            // Commit happens only after every access group step
                                            // has succeeded. The category key is read from the new
                                            // copy for the tree refresh.
                                            result += caseExisting.CommitTransaction(strTransactionName);
                                            int nNewCaseTypeCategory = newCase.CaseTypeCategory.CaseTypeCategoryKey;
                                            //Refresh the tree
                                            if (this.GetStateValue("CategoryKey") != null)
                                            {
                                                int nOldCaseTypeCategory = Convert.ToInt32(this.GetStateValue("CategoryKey"));
                                                // A category key of 1, or a category that differs
                                                // from the stored "CategoryKey", reloads the whole
                                                // application types node. Otherwise only the
                                                // category's own node, named "<key>@AT", is
                                                // refreshed. For example, old 4 and new 4 refreshes
                                                // "4@AT".
                                                if ( nNewCaseTypeCategory == 1 || nNewCaseTypeCategory != nOldCaseTypeCategory)
                                                {
                                                    // This assigns rather than adds, so the refresh
                                                    // result replaces the result gathered so far,
                                                    // including the commit.
                                                    result = this.PopulateCaseTypesChildNodes(m_APPLICATIONTYPES_ID);

                                                }
                                                else
                                                {
                                                    result += this.PopulateCaseTypesChildNodes(nNewCaseTypeCategory.ToString() + "@AT");
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // A failure in any access group step undoes the whole
                                            // clone transaction.
                                            result += caseExisting.RollBackTransaction(strTransactionName);
                                        }
                                    }
                                    else
                                    {
                                        result += caseExisting.RollBackTransaction(strTransactionName);
                                    }
                                }
                            }
                        }
                    }

                }
                else
                    result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in CloneCaseType()");
            }
            catch (System.Exception e)
            {
                // Exceptions are turned into a FAILEDCaseTypeCloning error result that carries the
                // exception, and that result is returned instead of being thrown.
                result += new Result(AppletResultCodes.FAILEDCaseTypeCloning, ResultSeverity.Error, "Failed to Clone Application Type in CloneCaseType()", e);
            }

            return result;
        }
        /// <summary>
        /// To Create Access Group based on the enable access group check box
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <returns></returns>
        private Result ManageCaseDetailTypeAccessGroup(ICaseType objCaseType)
        {
            // For each case detail type, this calls the case detail applet's
            // CreateCaseDetailTypeAccessGroup event and then saves the detail type with Update.
            // One context is built up front and reused for every item.
            Result result = Result.Success;
            ICaseDetailType caseDetailType = null;
            VisualContext caseDetailTypeContext = null;
            Hashtable cdparmTable = new Hashtable();
            if (caseDetailTypeContext == null)
                caseDetailTypeContext = new VisualContext(base.VContext.SourceID, base.VContext.Page, cdparmTable, null, CaseDetailAppletMoniker, base.VContext.Data, null);
            foreach (ICaseDetailType detailType in objCaseType.CaseDetailTypes)
            {
                // The check at the top of the loop stops the walk once any earlier call or update
                // has failed, so the items after it are left untouched.
                if (!result.IsSuccess)
                    break;
                caseDetailType = detailType;
                // The context is built from the current page, source and data, with the target
                // applet's moniker, so the event runs in that applet while sharing this page's
                // data.
                result += VisualApplet.CallEventProc(caseDetailTypeContext, "CreateCaseDetailTypeAccessGroup", null, new object[] { caseDetailType });
                if (result.IsSuccess)
                    result += caseDetailType.Update();
            }
            return result;
        }
        /// <summary>
        /// To Create Access Group based on the enable access group check box
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <returns></returns>
        private Result ManageReviewAccessGroup(ICaseType objCaseType)
        {
            // Creates access groups for each review type through CreateReviewTypeAccessGroup, then
            // for each of its review detail types through the review detail applet's event, and
            // updates each detail type.
            Result result = Result.Success;
            IReviewType reviewType = null;
            IReviewDetailType reviewDetailType = null;
            VisualContext reviewDetailTypeContext = null;
            Hashtable rdparmTable = new Hashtable();
            foreach (IReviewType reviewTypeTemp in objCaseType.ReviewTypes)
            {
                if (!result.IsSuccess)
                    break;
                reviewType = reviewTypeTemp;
                result += this.CreateReviewTypeAccessGroup(ref reviewType);
                if (result.IsSuccess && reviewType.ReviewDetailTypes.Count > 0)
                {
                    // The detail context is created lazily, only when some review type has detail
                    // types, and is then shared by all review types.
                    if (reviewDetailTypeContext == null)
                        reviewDetailTypeContext = new VisualContext(base.VContext.SourceID, base.VContext.Page, rdparmTable, null, ReviewDetailAppletMoniker, base.VContext.Data, null);
                    foreach (IReviewDetailType type in reviewType.ReviewDetailTypes)
                    {
                        // The inner break leaves only the detail loop. The check at the top of the
                        // outer loop then ends the review type walk as well.
                        if (!result.IsSuccess)
                            break;
                        reviewDetailType = type;
                        result += VisualApplet.CallEventProc(reviewDetailTypeContext, "CreateReviewDetailTypeAccessGroup", null, new object[] { reviewDetailType });
                        if (result.IsSuccess)
                            result += reviewDetailType.Update();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// To Create Access Group based on the enable access group check box
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <returns></returns>
        private Result ManageInspectionAccessGroup(ICaseType objCaseType)
        {
            // Works the same way as the review helper, for inspection types and their inspection
            // detail types, with the inspection detail applet context created on first need.
            Result result = Result.Success;
            IInspectionType inspType = null;
            IInspectionDetailType inspDetailType = null;
            VisualContext inspDetailTypeContext = null;
            Hashtable cdparmTable = new Hashtable();
            foreach (IInspectionType type in objCaseType.InspectionTypes)
            {
                if (!result.IsSuccess)
                    break;
                inspType = type;
                result += this.CreateInspectionTypeAccessGroup(ref inspType);
                if (result.IsSuccess && inspType.InspectionDetailTypes.Count > 0)
                {
                    if (inspDetailTypeContext == null)
                        inspDetailTypeContext = new VisualContext(base.VContext.SourceID, base.VContext.Page, cdparmTable, null, InspectionDetailAppletMoniker, base.VContext.Data, null);
                    foreach (IInspectionDetailType detailType in inspType.InspectionDetailTypes)
                    {
                        if (!result.IsSuccess)
                            break;
                        inspDetailType = detailType;
                        result += VisualApplet.CallEventProc(inspDetailTypeContext, "CreateInspectionDetailTypeAccessGroup", null, new object[] { inspDetailType });
                        if (result.IsSuccess)
                            result += inspDetailType.Update();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// To Create Access Group based on the enable access group check box
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <returns></returns>
        private Result ManageFeeTypeAccessGroup(ICaseType objCaseType)
        {
            // Fee types have no detail level. Each one goes only through CreateFeeTypeAccessGroup,
            // and no Update is called here.
            Result result = Result.Success;
            IFeeType feeType = null;
            foreach (IFeeType type in objCaseType.FeeTypes)
            {
                if (!result.IsSuccess)
                    break;
                feeType = type;
                result += this.CreateFeeTypeAccessGroup(ref feeType);
            }
            return result;
        }
        /// <summary>
        /// To Create Access Group based on the enable access group check box
        /// </summary>
        /// <param name="objCaseType"></param>
        /// <returns></returns>
        private Result ManageHearingAccessGroup(ICaseType objCaseType)
        {
            // Hearing types call an event on the hearing template applet, whose context is built
            // eagerly. Their detail types use a hearing detail applet context that is built only
            // when the first detail is reached.
            Result result = Result.Success;
            ICaseHearingType hearType = null;
            IHearingDetailType hearDetailType = null;
            Hashtable cdparmTable = new Hashtable();
            VisualContext cmdContext = new VisualContext(base.VContext.SourceID, base.VContext.Page, cdparmTable, null, "Welririx.CDR.CodeEnforcement.HearingTemplateApplet", base.VContext.Data, null);
            VisualContext cdContext = null;
            foreach (ICaseHearingType type in objCaseType.HearingTypes)
            {
                if (!result.IsSuccess)
                    break;
                hearType = type;
                // The hearing type itself is not updated after its access group event. Only its
                // detail types are saved, further down.
                result += VisualApplet.CallEventProc(cmdContext, "CreateHearingTypeAccessGroup", null, new object[] { hearType });

                if (result.IsSuccess && hearType.HearingDetailTypes.Count > 0)
                {
                    foreach (IHearingDetailType hearingDetailTemp in hearType.HearingDetailTypes)
                    {
                        if (!result.IsSuccess)
                            break;
                        if (cdContext == null)
                        {
                            Hashtable detailParmTable = new Hashtable();
                            cdContext = new VisualContext(base.VContext.SourceID, base.VContext.Page, detailParmTable, null, HearingDetailAppletMoniker, base.VContext.Data, null);
                        }

                        hearDetailType = hearingDetailTemp;

                        result += VisualApplet.CallEventProc(cdContext, "CreateHearingDetailTypeAccessGroup", null, new object[] { hearDetailType });
                        if (result.IsSuccess)
                            result += hearDetailType.Update();
                    }
                }
            }
            return result;
        }

		#endregion Event Handling Methods
	}
}
