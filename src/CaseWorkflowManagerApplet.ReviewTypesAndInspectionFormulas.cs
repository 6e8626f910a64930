/*
 * Creates and edits review types from the review grid, keeps their access groups in step with
 * their codes, and feeds formula and fee picks from popups back into the inspection and review
 * grids. Create and edit read the grid's added or updated rows, build a new review type component
 * per row, copy cell values onto it by column bind path, check for a clash on code and case type,
 * and then save it in a transaction together with its access group. Each popup opener stores the
 * raising control's id in session under SessionPopupSource and opens a child applet. The matching
 * closed handler reads and removes that id, then writes the picked formula or fee into that
 * control and into a hidden key column of the grid's editor record. The review handlers need the
 * review type collection to be in the component list under m_ReviewTypeCollCompId.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.UI.Web;
using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		#region Review Type Section
        /// <summary>
        /// Adds one review type for each added row of the review grid. A row is skipped with a
        /// message when a stored review type already has its code and case type. Otherwise the add
        /// and the access group creation share one transaction, and the type joins the collection
        /// only after the commit succeeds. Returns an error result when the collection or the added
        /// rows are missing; otherwise it returns the result of the last row processed.
        /// </summary>
        public Result OnCreateReviewType()
        {
            // res is both the returned result and the loop's stop signal: a non-success left by
            // one row ends the loop before the next row.
            Result res = Result.Success;
            try
            {
                // The collection supplies the case type and the optional milestone process state
                // applied to every new row, and it receives each review type once it is committed.
                IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)this.CompList.GetByID(m_ReviewTypeCollCompId);
                if (reviewTypeColl == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list.");

                // Read once before the loop, so every row gets the same case type key.
                int caseType = reviewTypeColl.CaseType;
                // If no component can be created here, the method returns success without reading
                // the grid.
                IReviewType reviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);

                if (reviewType != null)
                {
                    // Looks the grid state up by a control id containing this text; with no added
                    // rows there is nothing to create, so an error result is returned.
                    GridState grid = (GridState)GetControlValueContaining("gridReviewTypes");
                    if (grid == null || grid.AddedRows.Count == 0)
                        return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

                    try
                    {
                        foreach (GridState.GridRow row in grid.AddedRows)
                        {
                            //is the component still good?
                            if (!res.IsSuccess)
                                break;

                            // A new component for each row keeps values from one row from carrying
                            // into the next.
                            reviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);
                            if (!res.IsSuccess)
                                break;

                            // Holds the formula display name cell; a blank value after the cell
                            // loop clears the formula below.
                            string formDispName = NullDefault.StringDefault;
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                // Cells are routed by bind path. The display name only feeds the
                                // blank check, a non-empty formula key is parsed to an int, the
                                // process state code is set directly, and any other bind goes
                                // through SetProperty. An empty key cell leaves the key as it is;
                                // a non-numeric one throws, and the outer catch then skips all
                                // remaining rows and the refresh.
                                string bind = cell.Column.Bind;
                                if (bind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                    formDispName = (string)cell.Value;
                                else if (bind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                {
                                    if (cell.Value.ToString().Length > 0)
                                        reviewType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                }
                                else if (bind == "AddOnProcessState.Code")
                                    reviewType.AddOnProcessState.Code = (string)cell.Value;
                                else
                                    res = reviewType.SetProperty(bind, cell.Value);

                            }
                            // Clearing here drops a formula key that came from a key cell when no
                            // display name was given, so a row with no visible formula is saved
                            // without one.
                            if (formDispName.Trim() == "" || formDispName.Length == 0)
                                reviewType.AddOnConditionFormula.Clear();

                            // A collection milestone above 1 overrides the row's process state
                            // key. Values of 1 or less act as no milestone, and the code-based
                            // load or clear below then decides the state.
                            if (reviewTypeColl.AddOnProcessState > 1)
                                reviewType.AddOnProcessState.ProcessStateKey = reviewTypeColl.AddOnProcessState;

                            // Case type is set and loaded before LoadByID because the clash check
                            // covers both code and case type, and the message below names both.
                            reviewType.CaseType.CaseTypeKey = caseType;
                            reviewType.CaseType.LoadByKey();

                            // Any result other than no data found takes the exists branch, and
                            // nothing is added for that row.
                            res = reviewType.LoadByID();
                            if (!res.IsNoDataFound)
                            {
                                OpenMessageBox("Review type " + reviewType.Code + " with Case type " + reviewType.CaseType.CaseType + " already exists.");
                            }
                            else
                            {
                                // Load up AddOnProcessState if supplied, otherwise clear it
                                // (unless the collection's milestone was set above)
                                if (reviewType.AddOnProcessState.Code.Length > 0)
                                {
                                    // The process state is looked up by its code within the review
                                    // type's own case type, so that case type key is set and
                                    // loaded before Load.
                                    reviewType.AddOnProcessState.CaseType.CaseTypeKey = caseType;
                                    reviewType.AddOnProcessState.CaseType.LoadByKey();
                                    reviewType.AddOnProcessState.Load();
                                }
                                else if (reviewTypeColl.AddOnProcessState <= 1)
                                {
                                    // With no code and no collection milestone, the review type is
                                    // saved with no add-on process state.
                                    reviewType.AddOnProcessState.Clear();
                                }
                                // The add runs only while res, still holding the LoadByID result
                                // here, reports success.
                                if (res.IsSuccess)
                                {
                                    // The add and the access group creation share one transaction
                                    // named for this handler; a failure in either rolls it back,
                                    // so a new review type is not left without its access group.
                                    res = reviewType.BeginTransaction("OnCreateReviewType");
                                    res = reviewType.Add();
                                    if (res.IsSuccess)
                                    {
                                        // The access group result is folded into the add result
                                        // with +=, and the combined result decides between commit
                                        // and rollback.
                                        res += CreateReviewTypeAccessGroup(ref reviewType);
                                        if (res.IsSuccess)
                                        {
                                            res = reviewType.CommitTransaction("OnCreateReviewType");
                                            if (res.IsSuccess)
                                            {
                                                // IsClean is set only after a successful commit, and
                                                // the type is appended to the collection without
                                                // reloading it.
                                                IsClean = true;
                                                reviewTypeColl.Add(reviewType);
                                            }
                                        }
                                        else
                                            reviewType.RollBackTransaction("OnCreateReviewType");
                                    }
                                    else
                                        reviewType.RollBackTransaction("OnCreateReviewType");
                                }
                            }
                        }

                        // Refresh runs once after all rows, including when the loop stopped early
                        // on a failed row.
                        grid.Refresh(true);
                    }
                    catch (Exception e)
                    {
                        // Exceptions from any row, such as a failed int.Parse, are shown to the
                        // user and skip the refresh; res keeps the value set before the throw.
                        OpenErrorBox(e);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }


        /// <summary>
        /// Creates the access group for a new review type when none exists yet. It looks up the
        /// access id for a path built from the case type name and the code twice. For case type
        /// Housing and code RV, the path is CDR/Code Enforcement/Case Types/Housing/Review/RV/RV.
        /// Only when that id is 0 does it load the access item of the case type's Review/Review
        /// path and its group, and then pass that group key, m_ReviewTypeSourceAccessGroupKey and
        /// the code to AddTypeAccessGroup. An existing id, a failed or zero parent lookup, or a
        /// null ReviewType leaves result at Result.Success.
        /// </summary>
        private Result CreateReviewTypeAccessGroup(ref IReviewType ReviewType)
        {
            Result result = Result.Success;
            try
            {
                if (ReviewType != null)
                {
                    Result res = Result.Success;
                    int nReviewAccessId = 0;

                    // Reloads the case type so that its name is filled in for the access paths.
                    ReviewType.CaseType.LoadByKey();
                    //Check if the Review/Group already exists.
                    nReviewAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + ReviewType.CaseType.CaseType + "/Review/" + ReviewType.Code + "/" + ReviewType.Code, ref res);
                    if (nReviewAccessId == 0)
                    {
                        int nTypeAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + ReviewType.CaseType.CaseType + "/Review/Review", ref res);
                        // A group is added only when the parent lookup succeeds and returns a
                        // positive id.
                        if (res.IsSuccess && nTypeAccessId > 0)
                        {
                            IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (item != null)
                            {
                                item.AccessId = nTypeAccessId;
                                item.LoadByKey();
                                item.AccessGroup.LoadByKey();
                                result += AddTypeAccessGroup(item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                            }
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
        /// <summary>
        /// Applies each updated row of the review grid to its stored review type. The row's code
        /// and case type are first checked against stored records, and the row is skipped with a
        /// message if they belong to a different key. Otherwise the record is reloaded by the row's
        /// key and the cell values are applied over it. The access group is then adjusted and the
        /// record updated in one transaction. After all rows, the collection is reloaded from
        /// storage and the grid is refreshed.
        /// </summary>
        public Result OnEditReviewType()
        {
            Result res = Result.Success;
            try
            {
                IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)this.CompList.GetByID(m_ReviewTypeCollCompId);
                if (reviewTypeColl == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list.");

                int caseType = reviewTypeColl.CaseType;
                IReviewType reviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);

                if (reviewType != null)
                {
                    GridState grid = (GridState)GetControlValueContaining("gridReviewTypes");
                    if (grid == null || grid.UpdatedRows.Count == 0)
                        return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");

                    try
                    {
                        foreach (GridState.GridRow row in grid.UpdatedRows)
                        {
                            // The two clear flags postpone clearing a formula until every cell has
                            // been read. noPKeyChange turns false once another record already owns
                            // this code and case type.
                            bool doFormulaClear = false, doAssignmentGroupClear = false, noPKeyChange = true;
                            //is the component still good?
                            if (!res.IsSuccess)
                                break;

                            reviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", null, CurrentUser);
                            if (!res.IsSuccess)
                                break;

                            // The gcKey cell holds the row's stored key; a blank or non-numeric
                            // value throws, and the catch ends processing of the remaining rows.
                            int newPKey = int.Parse(row.Cells["gcKey"].Value.ToString());
                            // These fixed cells fill the component only for the clash lookup. The
                            // record is reloaded by key below, and the bound cells then reapply
                            // the values.
                            reviewType.Code = row.Cells["gcType"].Value.ToString();
                            reviewType.Description = row.Cells["gcDescription"].Value.ToString();
                            reviewType.AddOnProcessState.ProcessStateKey = int.Parse(row.Cells["gcProcessStateKey"].Value.ToString());

                            reviewType.CaseType.CaseTypeKey = caseType;
                            reviewType.CaseType.LoadByKey();

                            res = reviewType.LoadByID();
                            // A match with a different key means the edited code clashes with
                            // another review type. A match on the same key is the row itself, so
                            // saving unchanged values still updates. For example, renaming the row
                            // with key 12 to a code held by key 15 shows the message and skips the
                            // row.
                            if (!res.IsNoDataFound && newPKey != reviewType.ReviewTypeKey)
                            {
                                OpenMessageBox("Review Type already exists");
                                noPKeyChange = false;
                            }
                            if (noPKeyChange)
                            {
                                reviewType.ReviewTypeKey = newPKey;
                                // Loading by the row's key brings back the stored record, so
                                // properties not bound to a grid column keep their stored values.
                                res = reviewType.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    foreach (GridState.GridCell cell in row.Cells)
                                    {
                                        string bind = cell.Column.Bind;
                                        // A blank display name only marks the formula for
                                        // clearing, so a key cell read later in the row cannot
                                        // bring the formula back.
                                        if (bind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                        {
                                            if (cell.Value.ToString().Trim() != "")
                                                reviewType.AddOnConditionFormula.HandlerDisplayName = (string)cell.Value;
                                            else
                                                doFormulaClear = true;
                                        }
                                        else if (bind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                        {
                                            if (cell.Value.ToString().Length > 0)
                                                reviewType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                        }
                                        else if (bind == "AddOnProcessState.Code")
                                        {
                                            // An empty code sets the key to 1. If the
                                            // ProcessStateKey cell comes later in the row, its
                                            // branch below then leaves the key alone.
                                            if (((string)cell.Value) == "")
                                                reviewType.AddOnProcessState.ProcessStateKey = 1;
                                            else
                                                reviewType.AddOnProcessState.Code = (string)cell.Value;
                                        }
                                        else if (bind.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                        {
                                            if (cell.Value.ToString().Trim() != "")
                                                reviewType.AssignmentGroupFormula.HandlerDisplayName = (string)cell.Value;
                                            else
                                                doAssignmentGroupClear = true;
                                        }
                                        else if (bind.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                        {
                                            if (cell.Value.ToString().Length > 0)
                                                reviewType.AssignmentGroupFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                        }
                                        else if (bind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                        {
                                            // The cell value is applied only when the code branch
                                            // has not set the key to 1, and only if the cell is
                                            // non-empty.
                                            if (reviewType.AddOnProcessState.ProcessStateKey != 1)
                                            {
                                                if(cell.Value.ToString().Length > 0)
                                                    reviewType.AddOnProcessState.ProcessStateKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else
                                            reviewType.SetProperty(bind, cell.Value);

                                    }
                                    if (doFormulaClear)
                                        reviewType.AddOnConditionFormula.Clear();
                                    if (doAssignmentGroupClear)
                                        reviewType.AssignmentGroupFormula.Clear();

                                    // Load up AddOnProcessState if supplied, otherwise clear it
                                    if (reviewType.AddOnProcessState.Code.Length > 0)
                                    {
                                        // Same code lookup as in create. Unlike create, an empty
                                        // code here clears the state, with no collection milestone
                                        // to fall back on.
                                        reviewType.AddOnProcessState.CaseType.CaseTypeKey = caseType;
                                        reviewType.AddOnProcessState.CaseType.LoadByKey();
                                        res = reviewType.AddOnProcessState.Load();
                                    }
                                    else
                                    {
                                        reviewType.AddOnProcessState.Clear();
                                    }
                                    // The access group step runs before Update because it reloads
                                    // the stored record by key to learn the old code; a failure in
                                    // either step rolls the transaction back.
                                    res = reviewType.BeginTransaction("OnEditReviewType");
                                    if (res.IsSuccess)
                                    {
                                        res = UpdateReviewTypeAccessGroup(ref reviewType);
                                        if (res.IsSuccess)
                                        {
                                            res = reviewType.Update();
                                            if (res.IsSuccess)
                                            {
                                                IsClean = true;
                                                res = reviewType.CommitTransaction("OnEditReviewType");
                                            }
                                            else
                                                reviewType.RollBackTransaction("OnEditReviewType");
                                        }
                                        else
                                            reviewType.RollBackTransaction("OnEditReviewType");
                                    }
                                }
                            }
                        }

                        // Reloading from storage after all rows makes the collection hold what was
                        // saved rather than the edited grid values; its result replaces res.
                        res = reviewTypeColl.Load();
                        grid.Refresh(true);
                    }
                    catch (Exception e)
                    {
                        OpenErrorBox(e);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }
        /// <summary>
        /// Keeps the access group in step with a review type whose code may have been edited. It
        /// reads the old code from the stored record, looks up the old and new access paths, and
        /// counts the stored case type's review types that use the old code. If the code changed,
        /// the old group is deleted when the new path exists, or renamed when only the old one
        /// exists; both happen only if the count is 1. When neither path exists, a group is added
        /// under Review/Review. When the code is unchanged, a group is added only if the old id is
        /// 0 and res carries code 2934002.
        /// </summary>
        private Result UpdateReviewTypeAccessGroup(ref IReviewType ReviewType)
        {
            Result result = Result.Success;
            Result res = Result.Success;
            try
            {
                if (ReviewType != null)
                {
                    int nReviewOldAccessId = 0;
                    int nReviewNewAccessId = 0;
                    int nReviewNameCount = 0;

                    // A second component is needed because ReviewType already holds the edited
                    // values, while the old code must come from the stored record.
                    IReviewType nReviewType = (IReviewType)NewComponent("Welririx.CDR.CodeEnforcement.ReviewType");
                    if (nReviewType != null)
                    {
                        nReviewType.ReviewTypeKey = ReviewType.ReviewTypeKey;
                        nReviewType.LoadByKey();

                        nReviewOldAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + nReviewType.CaseType.CaseType + "/Review/" + nReviewType.Code + "/" + nReviewType.Code, ref res);
                        nReviewNewAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + ReviewType.CaseType.CaseType + "/Review/" + ReviewType.Code + "/" + ReviewType.Code, ref res);

                        // Counts review types in the stored case type that share the old code. If
                        // the case type holds types A, X and X, the count for X is 2, so the old
                        // group is neither deleted nor renamed.
                        for (int i = 0; i < nReviewType.CaseType.ReviewTypes.Count; i++)
                        {
                            if (nReviewType.CaseType.ReviewTypes[i].Code.CompareTo(nReviewType.Code) == 0)
                                nReviewNameCount++;
                        }
                        // A nonzero CompareTo means the code was edited in the grid.
                        if (nReviewType.Code.CompareTo(ReviewType.Code) != 0)
                        {
                        
                            if (nReviewNewAccessId > 0)
                            {
                                if (nReviewNameCount == 1)
                                    result += DeleteTypeAccessGroup(nReviewOldAccessId);
                            }
                            else if (nReviewOldAccessId > 0)
                            {
                                if (nReviewNameCount == 1)
                                    result += UpdateTypeAccessGroup(nReviewOldAccessId, ReviewType.Code);
                            }
                            else
                            {
                                // Neither path has a group yet, so one is created under the case
                                // type's Review/Review access item, the same way as for a new
                                // review type.
                                int nReviewAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + ReviewType.CaseType.CaseType + "/Review/Review", ref res);
                                IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                if (item != null)
                                {
                                    item.AccessId = nReviewAccessId;
                                    item.LoadByKey();
                                    item.AccessGroup.LoadByKey();
                                    result += AddTypeAccessGroup(item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                                }

                            }
                        }
                        else if (res.Code == 2934002 && nReviewOldAccessId == 0)
                        {
                            // Reached when the code is unchanged, the old path has no id, and res,
                            // as left by the two lookups, has code 2934002; a group is then added
                            // under Review/Review.
                            int nReviewAccessId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + ReviewType.CaseType.CaseType + "/Review/Review", ref res);
                            IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (item != null)
                            {
                                item.AccessId = nReviewAccessId;
                                item.LoadByKey();
                                item.AccessGroup.LoadByKey();
                                result += AddTypeAccessGroup(item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                            }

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

		#endregion

		#region Inspection Section

		/// <summary>
		/// Runs when the max inspection condition formula popup closes. It takes the source control
		/// id out of session. When the popup returns a grid whose selected key is above 1, it
		/// writes the formula name into that control and the key into gcMaxInspFormulaKey of the
		/// inspection grid's editor record. No selection, a key of 1 or less, or a first argument
		/// that is not a grid changes nothing. Every normal return is success.
		/// </summary>
		public Result MaxInspectionConditionFormulaPopupClosed(params object[] val)
		{
			string srcColumn = "";

			IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)this.CompList.GetByID(m_InspTypeCollCompId);
			Result res = Result.Success;
			if (VContext.Session[SessionPopupSource] != null)
			{
				srcColumn = (string)VContext.Session[SessionPopupSource];
				// Removing the entry at once keeps a later popup from picking up this source id.
				VContext.Session.Remove(SessionPopupSource);
			}
			// The popup returns its grid state as the first argument; any other argument is
			// ignored.
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gState = val[0] as GridState;
				if (gState != null && gState.SelectedKey != null)
				{
					// SelectedKey must parse as an int; this handler has no catch, so a
					// non-numeric key throws to its caller.
					int formulaId = int.Parse(gState.SelectedKey.ToString());
					if (srcColumn != null && formulaId > 1)
					{
						SetControlValue(srcColumn, gState.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);

						GridState grid = FindGridState("gridInspectionTypes");
						if (grid != null)
						{
							// _EDITOR_RECORD_ names the grid's edit row, and the hidden key column
							// receives the chosen formula key next to the name shown in the source
							// control.
							grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcMaxInspFormulaKey"], formulaId);

						}

					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Stores the id of the control that raised the event in session, then opens the formula
		/// selection applet for the MaxInspectionCondition field of the Case component, with
		/// MaxInspectionConditionFormulaPopupClosed as the callback. The stored id tells the
		/// callback which control to fill.
		/// </summary>
		public Result OnMaxInspConditionPopup()
		{
			Result res = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet(
				"Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet"
				, new EventDelegate(MaxInspectionConditionFormulaPopupClosed)
				, true
				, "Welririx.CDR.CodeEnforcement.Case"
				, "MaxInspectionCondition"
				, -1
				, "Formula Popup"
				, 0
				, 0
				, 0
			);

			return res;
		}
		/// <summary>
		/// Same flow as the max inspection condition popup, here for the
		/// FollowUpInspectionFeeCondition field, with OnFollowUpInspectionFeeFormulaPopupClosed as
		/// the callback.
		/// </summary>
		public Result OnFollowUpFeeFormulaPopup()
		{
			Result res = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet(
				"Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet"
				, new EventDelegate(OnFollowUpInspectionFeeFormulaPopupClosed)
				, true
				, "Welririx.CDR.CodeEnforcement.Case"
				, "FollowUpInspectionFeeCondition"
				, -1
				, "Formula Popup"
				, 0
				, 0
				, 0
			);

			return res;
		}
        /// <summary>
        /// Callback for the follow-up inspection fee formula popup. Unlike the max inspection
        /// handler, it also requires a non-empty source id, so nothing is written when no source
        /// was stored. A chosen key above 1 goes into gcFollowUpInspectionFeeFormulaKey of the
        /// inspection grid's editor record.
        /// </summary>
        public Result OnFollowUpInspectionFeeFormulaPopupClosed(params object[] val)
        {
            Result res = Result.Success;
            string srcColumn = "";
            if (VContext.Session[SessionPopupSource] != null)
            {
                srcColumn = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
            if (val != null && val.Length > 0 && val[0] is GridState && srcColumn != null && srcColumn != "")
            {
                GridState gState = val[0] as GridState;
                if (gState != null && gState.SelectedKey != null)
                {
                    // A non-numeric key throws to the caller, since there is no catch here.
                    int formulaId = int.Parse(gState.SelectedKey.ToString());
                    if (formulaId > 1)
                    {
                        SetControlValue(srcColumn, gState.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);
                        GridState grid = FindGridState("gridInspectionTypes");
                        if (grid != null)
                        {
                            grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcFollowUpInspectionFeeFormulaKey"], formulaId);
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Opens the fee description popup and passes it a new fee type component whose case type
        /// key comes from the inspection type collection. If the collection is missing, the case
        /// type key is left unset. If no fee type can be created, no popup opens and success is
        /// returned.
        /// </summary>
        public Result OnMaxInspFeePopup()
		{
			Result res = Result.Success;

			IFeeType feeType = (IFeeType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.FeeType", null, CurrentUser);
			if (feeType != null)
			{
				IInspectionTypeCollection inspTypeColl = 
													(IInspectionTypeCollection) CompList.GetByID(m_InspTypeCollCompId);
				if (inspTypeColl != null)
				{
					feeType.CaseType.CaseTypeKey =  inspTypeColl.CaseType;
				}
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				res = CallChildApplet(
					"Welririx.CDR.CodeEnforcement.CaseFeeDescPopupApplet",
					new EventDelegate(MaxInspFeePopupClosed), feeType);

			}
			return res;
		}

		/// <summary>
		/// Copies the picked fee into the inspection grid's editor record by matching each cell's
		/// bind path. The fee type key goes into gcFeeTypeKey, the description into gcMaxInspFee
		/// and the fee code into gcFeeCode. Because every selected row is walked, the last selected
		/// row's values are the ones left. Every normal return is success.
		/// </summary>
		public Result MaxInspFeePopupClosed(params object[] val)
		{
			Result res = Result.Success;
			GridState grid = FindGridState("gridInspectionTypes");

			IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)this.CompList.GetByID(m_InspTypeCollCompId);
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gState = val[0] as GridState;
				if (gState != null)
				{
					if (gState.SelectedRows.Count > 0)
					{
						foreach (GridState.GridRow gRow in gState.SelectedRows)
						{
							foreach(GridState.GridCell gCell in gRow.Cells)
							{
                                // Cells whose column has no ID are skipped before their bind is
                                // compared.
                                if (gCell.Column.ID != null)
                                {
                                    if (gCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                    {
                                        // A fee type key of 1 or less is ignored, as formula keys
                                        // are in the other handlers; a non-numeric value throws to
                                        // the caller.
                                        int feeTypeKey = int.Parse(gCell.Value.ToString());
                                        if (feeTypeKey > 1)
                                        {
                                            if (grid != null)
                                            {
                                                grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcFeeTypeKey"], feeTypeKey);
                                            }
                                        }
                                    }
                                    else if (gCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                    {
                                        string feeDesc = gCell.Value.ToString();
                                        if (feeDesc != null)
                                        {
                                            if (grid != null)
                                            {
                                                grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcMaxInspFee"], feeDesc);
                                            }
                                        }
                                    }
                                    else if (gCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                    {
                                        string feeCode = gCell.Value.ToString();
                                        if (feeCode != null)
                                        {
                                            if (grid != null)
                                            {
                                                grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcFeeCode"], feeCode);
                                            }
                                        }
                                    }
                                }
							}
						}
                    }
                }
            }
			return Result.Success;
		}

        /// <summary>
        /// Callback shared by the inspection and review grids. The grid to update is chosen from
        /// the stored source id. A chosen key above 1 is written into gcAssignGroupFormulaKey of
        /// that grid's editor record, and the formula name into the source control.
        /// </summary>
        public Result AssignmentGroupFormulaPopupClosed(params object[] val)
        {
            Result res = Result.Success;
            string srcColumn = "";
            if (VContext.Session[SessionPopupSource] != null)
            {
                srcColumn = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
            if (val != null && val.Length > 0 && val[0] is GridState && srcColumn != null && srcColumn != "")
            {
                GridState gState = val[0] as GridState;
                if (gState != null && gState.SelectedKey != null)
                {
                    int formulaId = int.Parse(gState.SelectedKey.ToString());
                    if (formulaId > 1)
                    {
                        SetControlValue(srcColumn, gState.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);

                        string gridName = "";
                        // The inspection grid is checked first, so an id containing both names
                        // goes to it. If neither name appears, FindGridState is called with an
                        // empty name, and the key is written only if a grid state comes back.
                        if (srcColumn.IndexOf("gridInspectionTypes") > -1)
                            gridName = "gridInspectionTypes";
                        else if (srcColumn.IndexOf("gridReviewTypes") > -1)
                            gridName = "gridReviewTypes";
                        GridState grid = FindGridState(gridName);
                        if (grid != null)
                        {
                            grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcAssignGroupFormulaKey"], formulaId);
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Opens the formula popup for the assignment group field. The field name and three label
        /// ids depend on which grid raised the event: AssignmentGroup for the inspection grid,
        /// ReviewAssignmentGroup for the review grid. From any other source the field name is empty
        /// and all three label ids are 0.
        /// </summary>
        public Result OnAssignmentGroupFormulaPopup()
        {
            Result res = Result.Success;

            // Stored before the branch so that AssignmentGroupFormulaPopupClosed can pick the same
            // grid from the same id.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            string fieldName = "";
            int htmlLabelId = 0;
            int htmlLabelIdStatic = 0;
            int htmlLabelIdFormula = 0;

            if (VContext.SourceID.IndexOf("gridInspectionTypes") > -1)
            {
                fieldName = "AssignmentGroup";
                // These values are passed to the popup unchanged and differ only by source grid.
                htmlLabelId = 3066;
                htmlLabelIdStatic = 3068;
                htmlLabelIdFormula = 3067;
            }
            else if (VContext.SourceID.IndexOf("gridReviewTypes") > -1)
            {
                fieldName = "ReviewAssignmentGroup";
                htmlLabelId = 29388;
                htmlLabelIdStatic = 29389;
                htmlLabelIdFormula = 29390;
            }

            // Unlike the other formula popups, this call passes the three label ids in a shorter
            // argument list.
            res = CallChildApplet(
                    "Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet"
                    , new EventDelegate(AssignmentGroupFormulaPopupClosed)
                    , "Welririx.CDR.CodeEnforcement.Case"
                    , fieldName
                    , "Formula Popup"
                    , htmlLabelId
                    , htmlLabelIdStatic
                    , htmlLabelIdFormula
                );
            return res;
        }


		#endregion
	}
}
