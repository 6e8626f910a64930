/*
 * Deletes and saves the status-check rows of a case process state, split by kind. Deletion covers
 * condition, fee, inspection, review, open-case and hearing checks, and saving from grid edits
 * covers condition, fee and open-case checks. Every method starts from the parent status-check
 * component found in CompList under m_CaseProcessStateStatusCheck and branches on its IsLoaded
 * flag. When the parent is not loaded, only its in-memory child collections change; when it is
 * loaded, children are written to or removed from the database, mostly inside their own component
 * transaction, and the parent is then brought in line. The save methods read AddedRows or
 * UpdatedRows from a named GridState, copy each row's cells onto a component by bound property
 * name, validate, persist, accept the grid edits and refresh, turning any thrown exception into
 * one error result.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;


using Welririx.UI.Web.Controls;
using CDRCommonApplet;
using Welririx.CDR;

using Welririx.CDR.CodeEnforcement;

namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		//#region DeleteGridRow
		
        //#region Delete ConditionStatusCheck
		private Result DeleteConditionStatusCheck(int nDeletedKey)
		{
			// Deletes one condition status check by its key and returns the outcome. A missing
			// parent, or a component that NewComponent does not create, ends the method with
			// Success while nothing has been removed.
			Result res = Result.Success;

            // The same lookup by m_CaseProcessStateStatusCheck is used by every delete and save in
            // this class, so all of them act on the one parent component held in CompList.
            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }
            
            // When the parent is not loaded the database is not touched: the check is dropped from
            // the parent's in-memory collection only, and that removal's result is returned.
            if (!pss.IsLoaded)
            {
                res = pss.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);       
                return res;
            }

            // A fresh component is created and loaded by the deleted key, so Delete runs against
            // the stored record rather than against the copy held in the parent's collection.
            IProcessStateConditionStatusCheck psc = (IProcessStateConditionStatusCheck)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateConditionStatusCheck", null, CurrentUser);
            
            if (psc == null)
            {
                return res;
            }

            psc.ProcessStateConditionStatusCheckKey = nDeletedKey;

            // A failed load returns before any transaction is opened, so there is nothing to roll
            // back at this point.
            res = psc.LoadByKey();

            if (!res.IsSuccess)
            {
                return res;
            }

            // The collection removal sits inside the transaction and after Delete. If RemoveByKey
            // fails, res fails and the stored delete is rolled back below, which keeps the
            // database and the parent's collection in step.
            res = psc.BeginTransaction();//deleting the obj begins here
            
            if (res.IsSuccess)
            {
                res = psc.Delete(); // Deleted psc obj from the database.

                if (res.IsSuccess)
                {
                    res = pss.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey); // Removed the psconditionstatuscheck from the Main/Parent Collection obj
                }
            }

            // The commit's result replaces res, so a failed commit is what the caller receives;
            // the result of the grid refresh that follows is not checked.
            if (res.IsSuccess)
            {
                res = psc.CommitTransaction();
                OnCaseProcessStateRefreshGrid();
            }
            else
            {
                // On any failure the transaction is rolled back and the earlier failure is
                // returned to the caller.
                psc.RollBackTransaction();
            }
			
			return res;
		}
        //#endregion

		//#region Delete FeeStatusCheck
		private Result DeleteFeeStatusCheck(int nDeletedKey)
		{
			// Deletes one fee status check by key, following the same steps as the condition
			// delete but working on the parent's ProcessStateFeeStatusChecks collection.
			Result res = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }

            // With an unloaded parent and, for example, key 42, only
            // ProcessStateFeeStatusChecks.RemoveByKey(42) runs and its result is returned.
            if (!pss.IsLoaded)
            {
                res = pss.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                return res;
            }

            IProcessStateFeeStatusCheck psf = (IProcessStateFeeStatusCheck)(object)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateFeeStatusCheck", null, CurrentUser);
            if (psf == null)
            {
                return res;
            }

            psf.ProcessStateFeeStatusCheckKey = nDeletedKey;

            // A load failure returns here before a transaction exists.
            res = psf.LoadByKey();

            if (!res.IsSuccess)
            {
                return res;
            }

            // Delete and the collection removal both run inside this transaction, so a failure in
            // either one leads to the rollback below.
            res = psf.BeginTransaction();//deleting the obj starts here
            if (res.IsSuccess)
            {
                res = psf.Delete(); // Deleted psf obj from the database.

                if (res.IsSuccess)
                {
                    res = pss.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey); // Removes the feestatuscheck from the Main/Parent Collection obj
                }
            }

            // The grid is refreshed only after a successful commit; on any failure the earlier
            // error result is kept and returned after the rollback.
            if (res.IsSuccess)
            {
                res = psf.CommitTransaction();
                OnCaseProcessStateRefreshGrid();
            }
            else
            {
                psf.RollBackTransaction();
            }
			
			return res;
		}
        //#endregion

		//#region Delete InspectionStatusCheck
		private Result DeleteInspectionStatusCheck(int nDeletedKey)
		{
            // Deletes one inspection status check by key; the parent's collection for these is
            // ProcessStateInspStatusChecks.
            Result res = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }
            
            // An unloaded parent only loses the entry from its in-memory collection.
            if (!pss.IsLoaded)
            {
                res = pss.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);
                return res;
            }

            IProcessStateInspectionStatusCheck psi = (IProcessStateInspectionStatusCheck)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateInspectionStatusCheck", null, CurrentUser);
            
            if (psi == null)
            {
                return res;
            }

            psi.ProcessStateInspectionStatusCheckKey = nDeletedKey;

            // The stored record must load before anything is deleted; a failed load is returned
            // unchanged.
            res = psi.LoadByKey();

            if (!res.IsSuccess)
            {
                return res;
            }

            res = psi.BeginTransaction();//delete starts here

            if (res.IsSuccess)
            {
                res = psi.Delete(); // Deleted psi obj from the database.

                if (res.IsSuccess)
                {
                    // Removing from the parent happens before the commit, so a removal failure
                    // still rolls the delete back.
                    res = pss.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);// Removed the psi obj from the Main/Parent Collection obj.
                }
            }

            if (res.IsSuccess)
            {
                res = psi.CommitTransaction();
                OnCaseProcessStateRefreshGrid();
            }
            else
            {
                psi.RollBackTransaction();
            }
			
			return res;
		}
        //#endregion

		//#region Delete ReviewStatusCheck
		private Result DeleteReviewStatusCheck(int nDeletedKey)
		{
            // Deletes one review status check by key. It differs from the other deletes in that
            // the load result and the refresh result are combined into res with the Result type's
            // + operator rather than assigned.
            Result res = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }

            if (!pss.IsLoaded)
            {
                // Unloaded parent: only ProcessStateReviewStatusChecks loses the entry.
                res = pss.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                return res;
            }

            IProcessStateReviewStatusCheck psr = (IProcessStateReviewStatusCheck)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateReviewStatusCheck", null, CurrentUser);
            
            if (psr == null)
            {
                return res;
            }

            psr.ProcessStateReviewStatusCheckKey = nDeletedKey;

            // res is still Success here, so the combined value is checked the same way as a plain
            // load result before the transaction starts.
            res += psr.LoadByKey();

            if (!res.IsSuccess)
            {
                return res;
            }

            res = psr.BeginTransaction();
            
            if (res.IsSuccess)
            {
                res = psr.Delete(); // Deleted psr obj from the database.

                if (res.IsSuccess)
                {
                    // As in the other deletes, the in-memory removal is part of the transaction
                    // and a failure here leads to the rollback.
                    res = pss.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);// removes the psr obj from the Main/Parent Collection obj.
                }
            }

            if (res.IsSuccess)
            {
                res = psr.CommitTransaction();
                // The refresh result is folded into the value returned to the caller.
                res += OnCaseProcessStateRefreshGrid();
            }
            else
            {
                psr.RollBackTransaction();
            }
			
			return res;
		}
        //#endregion

		//#region Delete OpenCaseStatusCheck
		private Result DeleteOpenCaseStatusCheck(int nDeletedKey)
		{
            // Deletes one open-case status check by key; these live in the parent's
            // ProcessStateCaseStatusCheckStatus collection.
            Result res = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }

            // Without a loaded parent the entry is only removed from that collection.
            if (!pss.IsLoaded)
            {
                res = pss.ProcessStateCaseStatusCheckStatus.RemoveByKey(nDeletedKey);
                return res;
            }

            IProcessStateCaseStatusCheck psce = (IProcessStateCaseStatusCheck)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateCaseStatusCheck", null, CurrentUser);
            
            if (psce == null)
            {
                return res;
            }

            psce.ProcessStateCaseStatusCheckKey = nDeletedKey;

            res = psce.LoadByKey();

            if (!res.IsSuccess)
            {
                return res;
            }

            // The same begin, delete, remove, commit or roll back sequence as the other deletes.
            res = psce.BeginTransaction();
            
            if (res.IsSuccess)
            {
                res = psce.Delete(); // Deleted psce obj from the database.

                if (res.IsSuccess)
                {
                    res = pss.ProcessStateCaseStatusCheckStatus.RemoveByKey(nDeletedKey);
                }
            }

            if (res.IsSuccess)
            {
                res = psce.CommitTransaction();
                OnCaseProcessStateRefreshGrid();
            }
            else
            {
                psce.RollBackTransaction();
            }

			return res;
		}
        //#endregion

		//#region Delete HearingStatusCheck
		private Result DeleteHearingStatusCheck(int nDeletedKey)
		{
            // Deletes one hearing status check by key. Unlike the other deletes it creates the
            // component through this applet's NewComponent, uses the component's own
            // DeleteProcessStateStatusCheck instead of an explicit transaction here, and stops on
            // NoDataFound.
            Result res = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);// Fetched the ProcessStateStatusCheck Comp obj.

            if (pss == null)
            {
                return res;
            }

            if (!pss.IsLoaded)
            {                
                // Unloaded parent: only ProcessStateHearingStatusChecks loses the entry.
                res = pss.ProcessStateHearingStatusChecks.RemoveByKey(nDeletedKey);
                return res;
            }

            IProcessStateHearingStatusCheck psh = (IProcessStateHearingStatusCheck)NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateHearingStatusCheck", CurrentUser);
            
            if (psh == null)
            {
                return res;
            }

            psh.ProcessStateHearingStatusCheckKey = nDeletedKey;

            res = psh.LoadByKey();

            // A load that reports NoDataFound also returns here with that result, so a key without
            // a stored record deletes nothing.
            if (!res.IsSuccess || res.IsNoDataFound)
            {
                return res;
            }

            // The stored delete finishes before the collection is touched, so a failed removal
            // below is returned without the delete being undone.
            res = psh.DeleteProcessStateStatusCheck();

            if (!res.IsSuccess)
            {
                return res;
            }

            res = pss.ProcessStateHearingStatusChecks.RemoveByKey(nDeletedKey);

            if (!res.IsSuccess)
            {
                return res;
            }

            // The grid is refreshed only after both the stored delete and the collection removal
            // succeed.
            OnCaseProcessStateRefreshGrid();

			return res;
		}
        //#endregion
		
		//#endregion DeleteGridRow

        //#region AddCheckType - here we are saving the grid data


        private Result AddConditionCheckType(bool bAdd)
        {
            // Saves the condition grid's added rows when bAdd is true, or its updated rows when it
            // is false, and returns res. Rows are processed only while res stays successful.
            Result res = Result.Success;
            // valres keeps the validation outcome apart from res. A row that fails validation is
            // skipped without being saved, but the loop goes on and the returned result does not
            // carry that failure.
            Result valres = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);
            // A missing parent or a missing "gCheckTypeCond" grid skips everything and returns
            // Success.
            GridState gs_sp = FindGridState("gCheckTypeCond");

            if (pss != null && gs_sp != null && res.IsSuccess)
            {
                try
                {
                    IEnumerator e_Sp;

                    if (bAdd)//if true
                    {
                        e_Sp = gs_sp.AddedRows.GetEnumerator();
                    }
                    else
                    {
                        e_Sp = gs_sp.UpdatedRows.GetEnumerator();
                    }

                    // The first failing step stops the loop, and rows after it are left
                    // unprocessed.
                    while (res.IsSuccess && e_Sp.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)e_Sp.Current;

                        // A new component is created for each row. For an added row it stays blank
                        // and is filled from the cells; for an updated row it may be replaced by a
                        // loaded or found component below.
                        IProcessStateConditionStatusCheck psc = (IProcessStateConditionStatusCheck)(object)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateConditionStatusCheck", null, CurrentUser);

                        if (res.IsSuccess && psc != null)
                        {
                            if (!bAdd)//if false
                            {
                                int nKey = 0;

                                GridState.GridCell cell = row.Cells["gcKey"];
                                // A null cell value makes ToString throw, and non-numeric text
                                // makes Int32.Parse throw; either exception is turned into error
                                // 30138 by the catch below.
                                nKey = Int32.Parse(cell.Value.ToString());

                                // A key below 1, for example gcKey "0", skips both lookups, so the
                                // row's cells are applied to the blank component.
                                if (nKey >= 1)
                                {
                                    // With a loaded parent the record is reloaded from the
                                    // database by key. Otherwise it is looked up in the parent's
                                    // in-memory collection, and if nothing is found psc stays the
                                    // blank component.
                                    if (pss.IsLoaded)// if true
                                    {
                                        psc.ProcessStateConditionStatusCheckKey = nKey;
                                        res = psc.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent thisComponent = null;
                                        res = gs_sp.FindSelectedComponent(nKey, pss.ProcessStateConditionStatusChecks, out thisComponent);

                                        if (thisComponent != null)
                                        {
                                            psc = (IProcessStateConditionStatusCheck)thisComponent;
                                        }
                                    }
                                }
                            }

                            // Each cell is written to the property named by its column's Bind
                            // value, stopping at the first SetProperty that fails.
                            IEnumerator em = row.Cells.GetEnumerator();
                            while (res.IsSuccess && em.MoveNext())
                            {
                                res = psc.SetProperty(((GridState.GridCell)em.Current).Column.Bind, ((GridState.GridCell)em.Current).Value);
                            }

                            if (res.IsSuccess)// if true
                            {
                                // A condition code that is empty or a single space counts as no
                                // condition type: it is cleared and its key is set to 1. Any other
                                // code, for example "X", gets the case type of the parent's
                                // process state.
                                if (psc.ConditionType.Code.Length > 0 && psc.ConditionType.Code.CompareTo(" ") != 0)
                                {
                                    psc.ConditionType.CaseType = pss.ProcessState.CaseType;
                                }
                                else
                                {
                                    psc.ConditionType.Clear();
                                    psc.ConditionType.CaseConditionTypeKey = 1;
                                }

                                // ValidateConditions also receives bAdd. A NoDataFound result from
                                // it is treated like a failure, so the row is not saved.
                                valres = ValidateConditions(psc, pss, bAdd);
                                
                                if (res.IsSuccess && valres.IsSuccess && !valres.IsNoDataFound)// if true
                                {
                                    // Unloaded parent: an added row gets a key from
                                    // NextProcessStateStatusCheckKey and joins the parent's
                                    // collection. An updated row is not added again, because its
                                    // cells were already written onto the component found through
                                    // FindSelectedComponent.
                                    if (!pss.IsLoaded) //if false
                                    {
                                        if (bAdd)// if true 
                                        {
                                            psc.ProcessStateConditionStatusCheckKey = this.NextProcessStateStatusCheckKey;
                                            res = pss.ProcessStateConditionStatusChecks.Add((IComponent)psc);
                                        }
                                        // Grid edits are accepted and the grid redrawn after each
                                        // saved row, not once at the end.
                                        gs_sp.AcceptEdits();
                                        gs_sp.Refresh(true);
                                    }
                                    else
                                    {
                                        // Loaded parent: the child's link to the parent is set
                                        // from the parent's key before the insert or update.
                                        psc.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pss.ProcessStateStatusCheckKey;
                                        if (bAdd)// if true 
                                        {
                                            // The insert runs in its own transaction, and the
                                            // component joins the parent's collection only after
                                            // the commit succeeds, so the collection gains only
                                            // committed rows.
                                            res = psc.BeginTransaction();// starting the transaction at component obj level
                                            if (res.IsSuccess)// if true
                                            {
                                                res = psc.Add();
                                                
                                                if (res.IsSuccess)// if true
                                                {
                                                    res = psc.CommitTransaction();
                                                    
                                                    if (res.IsSuccess)// if true
                                                    {
                                                        res = pss.ProcessStateConditionStatusChecks.Add((IComponent)psc);
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    // A failed insert is rolled back, and the insert
                                                    // failure is returned.
                                                    psc.RollBackTransaction() ;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The update runs in its own transaction. After the
                                            // commit the parent is reloaded by key instead of
                                            // having its collection changed.
                                            res = psc.BeginTransaction();// starting the transaction at component obj level
                                          
                                            if (res.IsSuccess)// if true
                                            {
                                                res = psc.Update();// updating the comp obj
                                                
                                                if (res.IsSuccess)// if true
                                                {
                                                    res = psc.CommitTransaction();// committing the comp obj
                                                    if (res.IsSuccess)// if true
                                                    {
                                                        res = pss.LoadByKey();// reloading the Main/Parent comp obj
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    psc.RollBackTransaction();
                                                }
                                            }
                                        }      
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception replaces res with error 30138 carrying the exception. Rows
                    // committed earlier in the loop are not undone here.
                    res = new Result((long)30138, ResultSeverity.Error, "Exception adding grid data", e);
                }
            }

            return res;
        }
       
        private Result AddFeeCheckType(bool bAdd)
        {
            // Saves the fee grid's added rows (bAdd true) or updated rows (bAdd false) in the same
            // way as AddConditionCheckType, with its own handling of the fee type.
            Result res = Result.Success;
            Result valres = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);
            // The fee rows come from the "gCheckTypeFee" grid. If it or the parent is missing, the
            // method returns Success without saving anything.
            GridState gs_sp = FindGridState("gCheckTypeFee");

            if (pss != null && gs_sp != null && res.IsSuccess)
            {
                try
                {
                    IEnumerator e_Sp;

                    if (bAdd)
                    {
                        e_Sp = gs_sp.AddedRows.GetEnumerator();
                    }
                    else
                    {
                        e_Sp = gs_sp.UpdatedRows.GetEnumerator();
                    }

                    while (res.IsSuccess && e_Sp.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)e_Sp.Current;

                        IProcessStateFeeStatusCheck psf = (IProcessStateFeeStatusCheck)(object)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateFeeStatusCheck", null, CurrentUser);

                        if (res.IsSuccess && psf != null)
                        {
                            if (!bAdd)//if false
                            {
                                int nKey = 0;

                                GridState.GridCell cell = row.Cells["gcKey"];
                                // Non-numeric or null key text throws here and ends up as error
                                // 30138 from the catch below.
                                nKey = Int32.Parse(cell.Value.ToString());

                                // Keys below 1 leave the blank component in place for the cells to
                                // fill.
                                if (nKey >= 1)
                                {
                                    // The component is loaded from the database for a loaded
                                    // parent; otherwise it is found in
                                    // ProcessStateFeeStatusChecks.
                                    if (pss.IsLoaded)//if true
                                    {
                                        psf.ProcessStateFeeStatusCheckKey = nKey;
                                        res = psf.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent thisComponent = null;
                                        res = gs_sp.FindSelectedComponent(nKey, pss.ProcessStateFeeStatusChecks, out thisComponent);

                                        if (thisComponent != null)
                                        {
                                            psf = (IProcessStateFeeStatusCheck)thisComponent;
                                        }
                                    }
                                }
                            }


                            IEnumerator em = row.Cells.GetEnumerator();

                            // Cells are copied by their column Bind name until one SetProperty
                            // fails.
                            while (res.IsSuccess && em.MoveNext())
                            {
                                GridState.GridCell gCell = ((GridState.GridCell)em.Current);

                                res = psf.SetProperty(gCell.Column.Bind, gCell.Value);

                            }

                            // The fee type is rebuilt from the gcFeeCode and gcFeeType cells
                            // whatever the cell copy produced. This runs before res is checked,
                            // and a null cell value there throws into the catch.
                            psf.FeeType.FeeLibraryType.Clear();
                            psf.FeeType.Clear();

                            // The library fee type is tied to the CodeEnforcement product family,
                            // and the fee type to the case type of the parent's process state.
                            psf.FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
                            psf.FeeType.FeeLibraryType.FeeCode = row.Cells["gcFeeCode"].Value.ToString();
                            psf.FeeType.FeeLibraryType.FeeDescription = row.Cells["gcFeeType"].Value.ToString();
                            psf.FeeType.CaseType = pss.ProcessState.CaseType;

                            if (res.IsSuccess)// if true
                            {


                                // Validation runs on the rebuilt fee type. Afterwards any
                                // FeeTypeKey of 1 or less is cleared and reset to 1, so 0 becomes
                                // 1.
                                valres = ValidateFeeType(psf);

                                if (psf.FeeType.FeeTypeKey <= 1)
                                {
                                    psf.FeeType.Clear();
                                    psf.FeeType.FeeTypeKey = 1;
                                }

                                // The row is saved only when the cell copy succeeded and
                                // validation returned success without NoDataFound.
                                if (res.IsSuccess && valres.IsSuccess && !valres.IsNoDataFound) //if true
                                {
                                    // This branch is taken when the parent is not loaded: an added
                                    // row takes a key from NextProcessStateStatusCheckKey and
                                    // joins ProcessStateFeeStatusChecks, and an updated row needs
                                    // no collection change.
                                    if (!pss.IsLoaded)//if true
                                    {

                                        if (bAdd)//if true
                                        {
                                            psf.ProcessStateFeeStatusCheckKey = this.NextProcessStateStatusCheckKey;
                                            res = pss.ProcessStateFeeStatusChecks.Add((IComponent)psf);

                                        }
                                        gs_sp.AcceptEdits();
                                        gs_sp.Refresh(true);
                                    }
                                    else
                                    {
                                        // Loaded parent: the child's link to the parent is set
                                        // from the parent's key first.
                                        psf.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pss.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            // The insert is committed before the fee check joins
                                            // the parent's collection, and a failed insert is
                                            // rolled back.
                                            res = psf.BeginTransaction();// starting the transaction at component obj level
                                            if (res.IsSuccess)//if true
                                            {
                                                res = psf.Add();
                                                if (res.IsSuccess)//if true
                                                {
                                                    res = psf.CommitTransaction();
                                                    if (res.IsSuccess)//if true
                                                    {
                                                        res = pss.ProcessStateFeeStatusChecks.Add((IComponent)psf);
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    psf.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An update is committed and the parent is then
                                            // reloaded by key; a failed Update is rolled back.
                                            res = psf.BeginTransaction();// starting the transaction at component obj level
                                            if (res.IsSuccess)//if true
                                            {
                                                res = psf.Update();
                                                if (res.IsSuccess)//if true
                                                {
                                                    res = psf.CommitTransaction();
                                                    if (res.IsSuccess)//if true
                                                    {
                                                        res = pss.LoadByKey();
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    psf.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including a failed parse or a null cell value, becomes error
                    // 30138 carrying the exception.
                    res = new Result((long)30138, ResultSeverity.Error, "Exception adding grid data", e);
                }
            }

            return res;
        }

        //Add For Open Case
        private Result AddOpenCaseCheckType(bool bAdd)
        {
            // Saves the open-case grid's added rows (bAdd true) or updated rows (bAdd false),
            // following the same path as the condition and fee saves.
            Result res = Result.Success;
            Result valres = Result.Success;

            IProcessStateStatusCheck pss = (IProcessStateStatusCheck)(object)CompList.GetByID(m_CaseProcessStateStatusCheck);
            // The rows come from the "gOpenCheckTypeStatus" grid; a missing grid or parent returns
            // Success with nothing saved.
            GridState gs_sp = FindGridState("gOpenCheckTypeStatus");

            if (pss != null && gs_sp != null && res.IsSuccess)
            {
                try
                {
                    IEnumerator e_Sp;
                    if (bAdd)
                    {
                        e_Sp = gs_sp.AddedRows.GetEnumerator();
                    }
                    else
                    {
                        e_Sp = gs_sp.UpdatedRows.GetEnumerator();
                    }

                    while (res.IsSuccess && e_Sp.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)e_Sp.Current;
                        IProcessStateCaseStatusCheck psce = (IProcessStateCaseStatusCheck)(object)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ProcessStateCaseStatusCheck", null, CurrentUser);

                        if (res.IsSuccess && psce != null)
                        {
                            if (!bAdd)//if false
                            {
                                int nKey = 0;

                                GridState.GridCell cell = row.Cells["gcKey"];
                                // Key text that cannot be parsed throws, and the catch below turns
                                // it into error 30138.
                                nKey = Int32.Parse(cell.Value.ToString());

                                if (nKey >= 1)
                                {
                                    // A loaded parent reloads the record by key; otherwise it is
                                    // found in ProcessStateCaseStatusCheckStatus, and a miss
                                    // leaves the blank component.
                                    if (pss.IsLoaded)//if true
                                    {
                                        psce.ProcessStateCaseStatusCheckKey = nKey;
                                        res = psce.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent thisComponent = null;
                                        res = gs_sp.FindSelectedComponent(nKey, pss.ProcessStateCaseStatusCheckStatus, out thisComponent);

                                        if (thisComponent != null)
                                        {
                                            psce = (IProcessStateCaseStatusCheck)thisComponent;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // On add, the status code is preset from the gcStatus cell of
                                // AddedRows[0], the first added row, for whichever row is being
                                // processed, before the cell copy below runs. A value that is not
                                // a string makes the cast throw into the catch.
                                psce.CaseInfoStatus.Code = (string)gs_sp.AddedRows[0].Cells[("gcStatus")].Value;
                            }

                            IEnumerator em = row.Cells.GetEnumerator();

                            // Cells are copied by their column Bind name until one SetProperty
                            // fails.
                            while (res.IsSuccess && em.MoveNext())
                            {
                                GridState.GridCell gCell = ((GridState.GridCell)em.Current);

                                res = psce.SetProperty(gCell.Column.Bind, gCell.Value);

                            }

                            if (res.IsSuccess)// if true
                            {
                                // An empty status code after the copy clears the whole case
                                // status. A null code would throw on Length and be caught below.
                                if (psce.CaseInfoStatus.Code.Length == 0)
                                {
                                    psce.CaseInfoStatus.Clear();
                                }


                                // ValidateOpenCases also receives bAdd; a NoDataFound result means
                                // the row is not saved.
                                valres = ValidateOpenCases(psce, pss, bAdd);

                                if (res.IsSuccess && valres.IsSuccess && !valres.IsNoDataFound) //if true
                                {
                                    // Unloaded parent: an added row takes a key from
                                    // NextProcessStateStatusCheckKey and joins
                                    // ProcessStateCaseStatusCheckStatus before the grid edits are
                                    // accepted.
                                    if (!pss.IsLoaded)//if true
                                    {
                                        if (bAdd)
                                        {
                                            psce.ProcessStateCaseStatusCheckKey = this.NextProcessStateStatusCheckKey;
                                            res = pss.ProcessStateCaseStatusCheckStatus.Add((IComponent)psce);

                                        }
                                        gs_sp.AcceptEdits();
                                        gs_sp.Refresh(true);
                                    }
                                    else
                                    {
                                        // Loaded parent: here the parent link is set through the
                                        // component's ProcessStateStatusCheckKey object rather
                                        // than through a ProcessStateStatusCheck property.
                                        psce.ProcessStateStatusCheckKey.ProcessStateStatusCheckKey = pss.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            
                                            // The open-case check joins the parent's collection
                                            // only after its insert has been committed; a failed
                                            // insert is rolled back.
                                            res = psce.BeginTransaction();
                                            if (res.IsSuccess)
                                            {
                                                res = psce.Add();
                                                if (res.IsSuccess)//if true
                                                {
                                                    res = psce.CommitTransaction();
                                                    if (res.IsSuccess)//if true
                                                    {
                                                        res = pss.ProcessStateCaseStatusCheckStatus.Add((IComponent)psce);
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    psce.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            
                                            // After a committed update the parent is reloaded by
                                            // key and the grid edits are accepted.
                                            res = psce.BeginTransaction();
                                            if (res.IsSuccess)
                                            {
                                                res = psce.Update();
                                                if (res.IsSuccess)//if true
                                                {
                                                    res = psce.CommitTransaction();
                                                    if (res.IsSuccess)//if true
                                                    {
                                                        res = pss.LoadByKey();
                                                        gs_sp.AcceptEdits();
                                                        gs_sp.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    psce.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // Any exception replaces res with error 30138 carrying the exception, and
                    // earlier commits stay as they are.
                    res = new Result((long)30138, ResultSeverity.Error, "Exception adding grid data", e);
                }
            }
            return res;
        }
        //#endregion AddCheckType - here we save the grid data
    }
}
