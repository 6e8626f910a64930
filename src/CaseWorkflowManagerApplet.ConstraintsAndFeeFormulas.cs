/*
 * Drives the configuration screens of a case workflow manager applet. A node chosen in the
 * process-manager tree is read by its prefix, and numeric case type, milestone or process-state
 * keys are parsed from fixed positions in the node id. The matching business collection is then
 * fetched from the component list or created and added to it, loaded, and shown by swapping a user
 * control into "uccTypes". Constraint settings make a round trip: LoadConstraintsGrid fills a grid
 * whose setting drop-downs come from SetEditOptions, and OnUpdateConstraint writes edited rows
 * back inside transactions, cascades them through setCascadingMilestone and reloads the grid. Fee
 * formula popups store the id of the source control in session, and their close callbacks read and
 * remove it to decide which formula handler key and which text box receive the chosen row.
 */
using Welririx.Core;
using Welririx.Core.Business;


using Welririx.Core.Data;


using Welririx.UI.Web.Events;

using Welririx.UI.Web.Controls;




using System;

using System.Collections;

using System.Collections.Specialized;



using Welririx.CDR;

using Welririx.CDR.CodeEnforcement;




using CDRCommonApplet;



namespace Welririx.CDR.CodeEnforcement

{

	public partial class CaseWorkflowManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase

	{



        /// <summary>
        /// Adds one grid row per constraint and does nothing if either argument is null. The hidden
        /// key columns (constraint key, case type key, milestone process-state key) let
        /// OnUpdateConstraint reload each edited constraint by key. The setting cell becomes a
        /// drop-down whose selected value is the enum name of the current Setting.
        /// </summary>
        private void LoadConstraintsGridData(GridState gsConstraints, IConstraintCollection constraintsToLoad)

        {

            // Loads a GridState grid with data from an existing ConstraintCollection component.

            if (constraintsToLoad != null && gsConstraints != null)

            {

                ListDictionary listDictEditOptions;

                string sGridRowNum;



                foreach (IConstraint oConstraint in constraintsToLoad)

                {

                    // Each row gets a new option list because SetEditOptions picks options from
                    // that constraint's control type and from its case type's account
                    // configuration, so two rows can offer different choices.
                    listDictEditOptions = new ListDictionary();



                    sGridRowNum = gsConstraints.AddRow();

                    gsConstraints.SetCellData(sGridRowNum, "gcConstraint", oConstraint.ConstraintName);

                    gsConstraints.SetCellData(sGridRowNum, "gcConstraintKey", oConstraint.ConstraintKey);

                    gsConstraints.SetCellData(sGridRowNum, "gcApplTypeKey", oConstraint.CaseTypeKey.CaseTypeKey);

                    gsConstraints.SetCellData(sGridRowNum, "gcMilestoneKey", oConstraint.Milestone.ProcessStateKey );

                    // Passing false for bInStart keeps the DisplayOnly and NotPresent options that
                    // are withheld at start, except for billing-account rows under a Licensing
                    // configuration.
                    SetEditOptions(ref listDictEditOptions, oConstraint, false);



                    // The selected value is Setting.ToString(). It matches an option only when the
                    // enum name equals one of the option values added by SetEditOptions, such as
                    // "Required" or "DisplayOnly".
                    gsConstraints.SetCellValueList(sGridRowNum, "gcSetting", listDictEditOptions, oConstraint.Setting.ToString());

                }

            }

        }



        /// <summary>
        /// Loads the constraint collection for a tree node and shows it in the constraints grid.
        /// bHandled is set to true before any work, so callers treat the node as handled even when
        /// a message box or error box follows. With swapView the grid control is swapped in and
        /// filled fresh. Without it the posted grid state is cleared and refilled in place, which
        /// is how OnUpdateConstraint refreshes the grid after saving.
        /// </summary>
        public void LoadConstraintsGrid(string nodeID, bool swapView, out bool bHandled)

        {

            Result oResult = Result.Success;

            bHandled = true;



            try

            {

                // The collection is kept in the component list under m_ConstriantsCollCompId so
                // that OnUpdateConstraint works on the same instance. An existing instance is
                // cleared rather than replaced.
                IConstraintCollection oConstraints = (IConstraintCollection) this.CompList .GetByID (m_ConstriantsCollCompId );

                if (oConstraints != null)

                {

                    oConstraints.Clear();

                }

                else

                {

                    oConstraints = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConstraintCollection", null, this.CurrentUser); 

                    this.CompList.Add(oConstraints, m_ConstriantsCollCompId);

                }



                string strType;



                // For milestone nodes the case type key is fixed at 1 and the milestone key is
                // whatever follows the last '@'. For "PSCS_XXXX@7", LastIndexOf("@") is 9, so "7"
                // is parsed and milestone 7 is loaded. A non-numeric tail makes Int32.Parse throw,
                // which ends in the error box.
                if (nodeID.StartsWith("PSCS_"))

                {

                    if (oConstraints != null)

                    {

                        oConstraints.CaseTypeKey = 1;



                        strType = nodeID.Substring(nodeID.LastIndexOf("@") + 1);

                        oConstraints.Milestone = Int32.Parse(strType);



                        oConstraints.Load();



                        if (swapView)

                        {

                            //Show specific grid page to allow modifications.

                            CmdSwapView cswp;

                            // The grid control exists only after the swap, so FindControl has to
                            // come after SwapView.
                            this.SwapView("uccTypes", this.PagePath + "/CaseConstraintsGrid.ascx", out cswp);

                            Grid gdConstraints = (Grid)this.FindControl("gConstraintsGrid");

                            if (gdConstraints != null)

                            {

                                LoadConstraintsGridData(gdConstraints, oConstraints);

                                // Sorting by constraint name in ascending order gives the same row
                                // order each time the view is swapped in.
                                gdConstraints.SortColumn = "gcConstraint";

                                gdConstraints.SortAscending = true;

                            }

                            else

                            {

                                //Failed to find grid.

                                this.OpenMessageBox("Failed to find Constraints grid.");

                            }

                        }

                        else

                        {

                            // When there is no swap, the grid is already on the page. Its posted
                            // state is cleared first so the new rows do not pile onto the previous
                            // load.
                            GridState gsConstraints = (GridState)this.GetControlValueContaining("gConstraintsGrid");

                            if (gsConstraints != null)

                            {

                                gsConstraints.ClearData();

                                LoadConstraintsGridData(gsConstraints, oConstraints);//PSCS

                            }

                            else

                            {

                                //Failed to find grid.

                                this.OpenMessageBox("Failed to find Constraints grid.");

                            }

                        }  


                    }

                    else

                    {

                        this.OpenMessageBox("Failed to create ConstraintsCollection component.");

                    }



                    

                }

                else if (oConstraints != null)//CSCAT_

                {

                    // Any node id without the PSCS_ prefix is read as "CSCAT_<caseType>@...", with
                    // the key between the six-character prefix and the last '@'. For
                    // "CSCAT_12@AT", LastIndexOf("@") is 8, so Substring(6, 2) gives "12". The
                    // milestone is fixed at 1 for this view.
                    strType = nodeID.Substring(6, nodeID.LastIndexOf("@") - 6);

                    oConstraints.CaseTypeKey = Int32.Parse(strType);

                    oConstraints.Milestone = 1;

                    oConstraints.Load();    //Needed to Load Milestone Process State



                    if (swapView)

                    {

                        //Show specific grid page to allow modifications.

                        CmdSwapView cswp;

                        this.SwapView("uccTypes", this.PagePath + "/CaseConstraintsGrid.ascx", out cswp);

                        Grid gdConstraints = (Grid)this.FindControl("gConstraintsGrid");

                        if (gdConstraints != null)

                        {

                            LoadConstraintsGridData(gdConstraints, oConstraints);

                            gdConstraints.SortColumn = "gcConstraint";

                            gdConstraints.SortAscending = true;

                        }

                        else

                        {

                            //Failed to find grid.

                            this.OpenMessageBox("Failed to find Constraints grid.");

                        }

                    }

                    else

                    {

                        // This is the same in-place refill as the milestone branch, except that a
                        // missing grid state here shows no message.
                        GridState gsConstraints = (GridState)this.GetControlValueContaining("gConstraintsGrid");

                        if (gsConstraints != null)

                        {

                            gsConstraints.ClearData();

                            LoadConstraintsGridData(gsConstraints, oConstraints);//CSCAT

                        }

                    }

                }

                else

                {

                    this.OpenMessageBox("Failed to create ConstraintsCollection component.");

                }
                


            }

            catch (Exception ex)

            {

                // Parse failures, casts and load errors from either branch all end here. The error
                // box is the only report, and bHandled stays true.
                this.OpenErrorBox(ex);

            }

        }



        /// <summary>
        /// Builds the choices for one constraint's setting drop-down. Each key is the text shown to
        /// the user, and each value is the string stored in the cell and later matched by the
        /// switch in OnUpdateConstraint. ListDictionary enumerates in insertion order, so the order
        /// of the Add calls is the order offered. bInStart withholds DisplayOnly for billing
        /// accounts and NotPresent for the two description control types. The list passed in must
        /// not already hold these keys, because ListDictionary.Add throws on a duplicate key.
        /// </summary>
        private void SetEditOptions(ref ListDictionary _EditOptions, IConstraint oCon, bool bInStart)

        {

            CDRConstraintControlEnum listcontrolType;

            listcontrolType = oCon.ConstraintControlType;



            //If the Account Type Config = Licensing, the only radio button option 

            //liceensing can see is 'required' for Billing Accounts (#1) .

            if (listcontrolType == CDRConstraintControlEnum.BillingAccounts)

            {

                // For a case type configured for Licensing none of the first three options are
                // added, so its billing-account row offers only Required.
                if (oCon.CaseTypeKey.AccountTypeConfiguration !=CDRAccountTypeConfiguration.Licensing)

                {

                    _EditOptions.Add("Default Available", "Default");                   



                    if (!bInStart)

                    {

                        _EditOptions.Add("Display Only", "DisplayOnly");

                    }            

                    

                    _EditOptions.Add("Not Present", "NotPresent");    

                }

                // Required is added for every billing-account constraint whatever its
                // configuration, so this list is never left empty.
                _EditOptions.Add("Required", "Required");
            }

            else if (listcontrolType == CDRConstraintControlEnum.CaseDescription)

            {

                _EditOptions.Add("Default Available", "Default");

                _EditOptions.Add("Required", "Required");

                _EditOptions.Add("Display Only", "DisplayOnly");



                if (!bInStart)

                {

                    _EditOptions.Add("Not Present", "NotPresent");

                }

            }

            else if (listcontrolType == CDRConstraintControlEnum.DescriptionOrDefaultText)

            {

                _EditOptions.Add("Default Available", "Default");

                _EditOptions.Add("Required", "Required");

                _EditOptions.Add("Display Only", "DisplayOnly");

                if (!bInStart)

                {

                    _EditOptions.Add("Not Present", "NotPresent");

                }

            }

            else

            {

                // Any other control type gets all four options whatever the value of bInStart.
                _EditOptions.Add("Default Available", "Default");

                _EditOptions.Add("Required", "Required");

                _EditOptions.Add("Display Only", "DisplayOnly");

                _EditOptions.Add("Not Present", "NotPresent");

            }

        }



		/// <summary>
		/// Saves each edited row of the constraints grid. A single Constraint component is reused
		/// for every row: its keys come from the hidden cells, it is loaded by key, its Setting is
		/// replaced from the drop-down value, and it is updated inside its own named transaction.
		/// Once a row leaves result as a failure, the remaining rows are skipped. Afterwards the
		/// stored collection is reloaded and the grid is refilled in place.
		/// </summary>
		public Result OnUpdateConstraint()

		{

			Result result = Result.Success;



			try

			{

				IConstraintCollection oConstraints = 

					(IConstraintCollection) this.CompList.GetByID(m_ConstriantsCollCompId);

                // The collection exists only after LoadConstraintsGrid has run. Without it an
                // error result is returned before anything is written.
                if (oConstraints == null)

				{

                    return new Result(100L, ResultSeverity.Error, "Could not load Constraint Collection from component list.");

				}



                int nCaseTypeIn = oConstraints.CaseTypeKey;



                IConstraint oConstraintIn = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.Constraint", null, this.CurrentUser);

                if (oConstraintIn != null)

                {

                    GridState gsConstraints = (GridState)this.GetControlValueContaining("gConstraintsGrid");

                    // If the grid is missing or has no changed rows, an error result is returned
                    // rather than Success.
                    if (gsConstraints == null || gsConstraints.UpdatedRows.Count == 0)

                    {

                        return new Result(100L, ResultSeverity.Error, "Could not find grid or updated rows in control list");

                    }



                    try

                    {

                        foreach (GridState.GridRow row in gsConstraints.UpdatedRows)

                        {

                            //******* SET THE CONSTRAINT BY KEY (IF EDITABLE -- INPUT VALUE MUST BE SAME AS CURRENT)

                            if (result.IsSuccess)

                            {

                                // The case type and milestone are each loaded by key before the
                                // constraint itself. This fills in the milestone's DisplayOrder
                                // and case type, which the cascade check and setCascadingMilestone
                                // read.
                                oConstraintIn.ConstraintName = row.Cells["gcConstraint"].Value.ToString();

                                oConstraintIn.ConstraintKey = Int32.Parse(row.Cells["gcConstraintKey"].Value.ToString());

                                oConstraintIn.CaseTypeKey.CaseTypeKey  =Int32.Parse(row.Cells["gcApplTypeKey"].Value.ToString());

                                oConstraintIn.CaseTypeKey.LoadByKey();

                                oConstraintIn.Milestone.ProcessStateKey = Int32.Parse(row.Cells["gcMilestoneKey"].Value.ToString());

                                oConstraintIn.Milestone.LoadByKey();



                                // result is reassigned here, so a failed load stops all later rows
                                // through the IsSuccess check above.
                                result = oConstraintIn.LoadByKey();

                                // If no data is found for the key, the row is passed over without
                                // an update. result still counts as success, so later rows are
                                // still processed.
                                if (result.IsSuccess && !result.IsNoDataFound)

                                {                                

                                    // The values come from SetEditOptions, and "Available" is also
                                    // accepted. An unknown value leaves the Setting as loaded from
                                    // the database, and the row is still updated.
                                    switch (row.Cells["gcSetting"].Value.ToString())

                                    {

                                        case "Default":

                                             oConstraintIn.Setting = CDRConstraintsEnum.Default;

                                            break;

                                        case "Available":

                                            oConstraintIn.Setting = CDRConstraintsEnum.Available;

                                            break;

                                        case "Required":

                                            oConstraintIn.Setting = CDRConstraintsEnum.Required;

                                            break;

                                        case "DisplayOnly":

                                            oConstraintIn.Setting = CDRConstraintsEnum.DisplayOnly;

                                            break;

                                        case "NotPresent":

                                            oConstraintIn.Setting = CDRConstraintsEnum.NotPresent;

                                            break;

                                        default:

                                            break;

                                    }



                                    // The same transaction name is used for BeginTransaction,
                                    // CommitTransaction and RollBackTransaction.
                                    result = oConstraintIn.BeginTransaction("OnEditConstraint");

                                    if (result.IsSuccess)

                                    {

                                        result = oConstraintIn.Update();

                                        if (result.IsSuccess)

                                        {


                                            // Carry the setting over to the same constraint on later milestones.

                                            if (oConstraintIn.Milestone.ProcessStateKey > 1 && oConstraintIn.Milestone.DisplayOrder > 0)

                                            {

                                                // Runs only for milestones with a key above 1 and a
                                                // positive display order. For example, a change on a
                                                // milestone with DisplayOrder 2 is copied to the
                                                // same control type on that case type's milestones
                                                // with DisplayOrder 3 and higher. If the cascade
                                                // fails, RollBackTransaction is called instead of
                                                // the commit.
                                                result = setCascadingMilestone(oConstraintIn);

                                                

                                            }



                                            if (result.IsSuccess)

                                            {

                                                result = oConstraintIn.CommitTransaction("OnEditConstraint");

                                            }

                                            else

                                            {

                                                oConstraintIn.RollBackTransaction("OnEditConstraint");

                                                this.OpenMessageBox("Update failed on cascading milestones. Constraint cannot be updated.");

                                            }



                                        }

                                        else//Update Failed

                                        {

                                            oConstraintIn.RollBackTransaction("OnEditConstraint");

                                            this.OpenMessageBox("Update failed. Constraint cannot be updated.");

                                        }

                                    }

                                }





                            }


                        }


                        // Reloads the stored collection after all rows. result now holds the
                        // outcome of this load, and that is what the method returns when no
                        // exception occurs.
                        result = oConstraints.Load();



                        bool bHandled;

                        // The grid is refreshed by building a node id that LoadConstraintsGrid
                        // parses back. Case type 5 gives "CSCAT_5@AT", from which Substring(6, 1)
                        // yields 5. Otherwise milestone 7 gives "PSCS_XXXX@7". The last processed
                        // row decides which form is used, and swapView is false so the grid is
                        // refilled in place.
                        if (oConstraintIn.CaseTypeKey.CaseTypeKey > 1)

                        {

                            LoadConstraintsGrid("CSCAT_" + oConstraintIn.CaseTypeKey.CaseTypeKey + "@AT", false, out bHandled);

                        }

                        else //Load PSCS

                        {

                            LoadConstraintsGrid("PSCS_XXXX@" + oConstraintIn.Milestone.ProcessStateKey , false, out bHandled);

                        }

                    }

                    catch (Exception ee)

                    {

                        this.OpenErrorBox(ee);

                    }

                }

            }

            catch (Exception ex)

            {

                this.OpenErrorBox(ex);

            }



			return result;

		}



        /// <summary>
        /// Copies a constraint's Setting to the matching constraints on later milestones: those
        /// whose milestone has the same case type and a greater DisplayOrder, and whose control
        /// type is the same. Each match is updated and the update results are combined into oResult
        /// with +=, so the caller sees their combined outcome. When nothing matches, the load
        /// result is returned and nothing is written. When the collection component is not created,
        /// Success is returned.
        /// </summary>
        public Result setCascadingMilestone(IConstraint oConstraintComp)

        {

            Result oResult = Result.Success;



            IConstraintCollection oConstraintCollComp;

            oConstraintCollComp = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConstraintCollection", this.CurrentUser);



            if (oConstraintCollComp != null)

            {

                // All three conditions go into a single Load call on the new collection.
                DBOperativeCollection oDBOpCl = new DBOperativeCollection();

                oDBOpCl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.CaseType.CaseTypeKey", ComparisonOperator.Eq, oConstraintComp.Milestone.CaseType.CaseTypeKey));

                oDBOpCl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.Milestone.DisplayOrder", ComparisonOperator.GreaterThan, oConstraintComp.Milestone.DisplayOrder));

                oDBOpCl.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Constraint.ConstraintControlType", ComparisonOperator.Eq, oConstraintComp.ConstraintControlType));



                oResult = oConstraintCollComp.Load(oDBOpCl);



                if (oResult.IsSuccess && !oResult.IsNoDataFound)

                {

                    // Every loaded constraint is given the source Setting and updated, including
                    // any that already hold that value.
                    foreach (IConstraint oConstraint in oConstraintCollComp)

                    {

                        oConstraint.Setting = oConstraintComp.Setting;

                        oResult += oConstraint.Update();

                    }

                }

            }



            return oResult;



        }



		/// <summary>
		/// Handles a selection in the process-manager tree. The prefix of the tree's ActionNodeId
		/// picks the branch. Most branches parse a numeric key from fixed positions, load the
		/// related components and swap a grid control into "uccTypes". The method returns true when
		/// a known prefix was handled; the CSCAT_ branch takes its value from LoadConstraintsGrid.
		/// It returns false for an unknown prefix, a missing tree state, or an exception raised
		/// before bHandled is set.
		/// </summary>
		public bool LoadCaseTypes(string nodeID)

		{

			bool bHandled = false;



			try

			{

				TreeSelectionState oTreeState = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

				if (oTreeState == null)

					return bHandled;			



				string nodeId = oTreeState.ActionNodeId;



				if (nodeId != null)

				{

					// The shared case type component is written by the ICAT_, RCAT_, CCAT_, PF_,
					// AF_, SCAT_ and HCAT_ branches, so it ends up holding the most recently
					// selected case type.
					ICaseType applType  = 

						(ICaseType) this.CompList.GetByID(m_AppTypeCompId);





                    if (nodeId.StartsWith("ICAT_"))

					{

						// Case Inspection Types

						IInspectionTypeCollection oInspectionsColl = 

							(IInspectionTypeCollection) this.CompList.GetByID(m_InspTypeCollCompId);



						// Every collection branch follows the same reuse-or-create pattern. An
						// instance already in the component list is cleared; otherwise a new one
						// is created and registered under its id, so later requests find the same
						// instance there.
						if (oInspectionsColl != null)

						{

							oInspectionsColl.Clear();

						}

                        else

                        {

                            oInspectionsColl = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeCollection", null, this.CurrentUser);

                            this.CompList.Add(oInspectionsColl, m_InspTypeCollCompId);

                        }

						

						if (oInspectionsColl != null)

						{

                            // PROCESSSTATE records which kind of type list is showing. The RCAT_,
                            // CCAT_ and VCAT_ branches store their own names under the same key.
                            this.SaveStateValue("PROCESSSTATE", "Inspections");

							// The key lies between the five-character prefix and the last "@AT".
							// For "ICAT_42@AT", LastIndexOf("@AT") is 7, so Substring(5, 2) gives
							// 42. The RCAT_, CCAT_, VCAT_, HCAT_ and SCAT_ branches use the same
							// parse.
							int inInspMngrKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));



							oInspectionsColl.CaseType = inInspMngrKey;

							applType.CaseTypeKey = inInspMngrKey;

							oInspectionsColl.Load();



							CmdSwapView cswp;

							this.SwapView("uccTypes",this.PagePath + "/CaseWorkflowInspectionTypesGridAddOn.ascx",out cswp);

						}

						else

						{

							this.OpenMessageBox("Failed to create InspectionTypeCollection component.");

						}



						bHandled = true;

					}

					else if (nodeId.StartsWith("RCAT_"))

					{

						// Case Review Types

						IReviewTypeCollection oReviewColl = 

							(IReviewTypeCollection) this.CompList.GetByID(m_ReviewTypeCollCompId);



						if (oReviewColl != null)

						{

							oReviewColl.Clear();

						}

                        else

                        {

                            oReviewColl = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeCollection", null, this.CurrentUser);

                            this.CompList.Add(oReviewColl, m_ReviewTypeCollCompId);

                        }

						

						if (oReviewColl != null)

						{

                            this.SaveStateValue("PROCESSSTATE", "Reviews");

							int inReviewMngrKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));



							oReviewColl.CaseType = inReviewMngrKey;

							applType.CaseTypeKey = inReviewMngrKey;

							oReviewColl.Load();



							CmdSwapView cswp;

							this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowReviewTypesGridAddOn.ascx",out cswp);

						}

						else

						{

							this.OpenMessageBox("Failed to create ReviewTypeCollection component.");

						}



						bHandled = true;

					}

					else if (nodeId.StartsWith("CCAT_"))

					{

						// Case Condition Types

						IConditionTypeCollection oConditionColl = 

							(IConditionTypeCollection) this.CompList.GetByID(m_ConditionTypeCollCompId);



						if (oConditionColl != null)

						{

							oConditionColl.Clear();

						}

                        else

                        {

                            oConditionColl = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", null, this.CurrentUser);

                            this.CompList.Add(oConditionColl, m_ConditionTypeCollCompId);

                        }



						if (oConditionColl != null)

						{

                            this.SaveStateValue("PROCESSSTATE", "Conditions");

							int inConditionMngrKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));



							oConditionColl.CaseType  = inConditionMngrKey;

							applType.CaseTypeKey = inConditionMngrKey;

							oConditionColl.Load();



							this.CompList.Add(oConditionColl, m_ConditionTypeCollCompId);



							CmdSwapView cswp;

							this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowConditionTypesGridAddOn.ascx",out cswp);

						}

						else

						{

							this.OpenMessageBox("Failed to create ConditionTypeCollection component.");

						}



						bHandled = true;

					}




					else if (nodeId.StartsWith("PF_"))

					{

						// Case Fee Types



						int i32procstateKey = Int32.Parse(nodeId.Substring(3, nodeId.IndexOf("*") - 3));

						// Fee node ids carry two keys in the form
						// "PF_<processState>*<caseType>@...". For "PF_3*42@X" the process state is
						// Substring(3, 1), which is 3. The case type starts after '*' at index 5
						// and runs to the first '@' at index 7, which gives 42. These use the
						// first '*' and '@', not the last.
						int i32procstateStart = nodeId.IndexOf("*") + 1;

						int i32apptypeKey   = Int32.Parse(nodeId.Substring(i32procstateStart, nodeId.IndexOf("@") - i32procstateStart));

                      

						// The case type is loaded before its fee types so that FeeTypes belongs to
						// the selected case type. The fee types are then loaded with
						// AddOnProcessState set to the parsed process-state key.
						applType.CaseTypeKey = i32apptypeKey;

						applType.Load();



						applType.FeeTypes.AddOnProcessState = i32procstateKey;

						applType.FeeTypes.Load();



						CmdSwapView cswp;

						this.SwapView("uccTypes", this.PagePath + "/CaseFeeTypesGrid.ascx",out cswp);



						bHandled = true;

					}

					else if (nodeId.StartsWith("AF_"))

					{

						// Clearing first drops whatever an earlier node left in the shared case
						// type. The id is read as "AF_<caseType>@...": for "AF_42@X" the first '@'
						// is at index 5, so Substring(3, 2) gives 42.
						applType.Clear();

						applType.CaseTypeKey = Int32.Parse(oTreeState.ActionNodeId.Substring(3, oTreeState.ActionNodeId.IndexOf("@") - 3));



						applType.Load();



						CmdSwapView cswp;

						this.SwapView("uccTypes", this.PagePath + "/CaseFeeTypesGridAddOn.ascx",out cswp);



						bHandled = true;

					}

					else if (nodeId.StartsWith("SCAT_"))

					{

						applType.Clear();

						applType.CaseTypeKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));



						applType.Load();

						// Besides its shared slot, the loaded case type is also registered under
						// m_CaseTypeCompId.
						this.CompList.Add(applType, m_CaseTypeCompId);

						CmdSwapView cswp;

						this.SwapView("uccTypes", this.PagePath + "/CaseStatusCodesGrid.ascx",out cswp);



						bHandled = true;

					}

					else if (nodeId.StartsWith("VCAT_"))

					{

						// Case Code Violation Group Types

						ICaseTypeCodeViolationGroupCollection oVioColl = 

							(ICaseTypeCodeViolationGroupCollection) this.CompList.GetByID(m_CaseTypeCodeViolationGroupCollId);



						if (oVioColl != null)

						{

							oVioColl.Clear();

						}

                        else

                        {

                            oVioColl = (ICaseTypeCodeViolationGroupCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCodeViolationGroupCollection", null, this.CurrentUser);

                            // Only a collection that was actually created is registered, and the
                            // check below reports the failure if creation returned null.
                            if (oVioColl != null) 

                                this.CompList.Add(oVioColl, m_CaseTypeCodeViolationGroupCollId);

                        }



						if (oVioColl != null)

						{

                            this.SaveStateValue("PROCESSSTATE", "CodeViolationGroups");

							int inApptypeKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));



							// Unlike the other collection branches, this one does not set the
							// shared case type key.
							oVioColl.CaseType = inApptypeKey;

							oVioColl.Load();



							this.CompList.Add(oVioColl, m_CaseTypeCodeViolationGroupCollId);



							CmdSwapView cswp;

							this.SwapView("uccTypes", this.PagePath + "/CaseTypeCodeViolationGrid.ascx",out cswp);

						}

						else

						{

							this.OpenMessageBox("Failed to create CodeViolationGroupCollection component.");

						}



						bHandled = true;

					}

                    else if (nodeId.StartsWith("HCAT_"))      // Hearing Types

                    {

                        ICaseHearingTypeCollection oColl = (ICaseHearingTypeCollection)this.CompList.GetByID(m_HEARINGTYPECOL);



                        if (oColl != null)

                        {

                            oColl.Clear();

                        }

                        else

                        {

                            oColl = (ICaseHearingTypeCollection)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection", null, this.CurrentUser);

                            if (oColl != null)

                                this.CompList.Add(oColl, m_HEARINGTYPECOL);

                        }



                        if (oColl != null)

                        {

                            // The parsed key is also saved in state as "HearingCaseTypeKey" for
                            // use on later requests.
                            int nCaseTypeKey = Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));

                            this.SaveStateValue("HearingCaseTypeKey", nCaseTypeKey);



                            oColl.CaseType = nCaseTypeKey;

                            applType.CaseTypeKey = nCaseTypeKey;

                            Result result = oColl.Load();



                            // The hearing view is swapped in only when the load succeeded. On
                            // failure no view or message is shown, and bHandled is still set.
                            if (result.IsSuccess)

                            {

                                // Set grid state appropriately

                                this.SaveStateValue("CurrentGrid", m_HEARINGTYPE_ADDON_GRID_ID);



                                CmdSwapView cswp;

                                this.SwapView("uccTypes", this.PagePath + "/HearingTemplateListAddOn.ascx", out cswp);

                            }

                        }

                        else

                        {

                            this.OpenMessageBox("Failed to load CaseHearingTypeCollection component.");

                        }



                        bHandled = true;

                    }

                    else if (nodeId.StartsWith("CSCAT_"))

                    {



                        // Constraint nodes are handed to LoadConstraintsGrid with swapView true,
                        // and its bHandled becomes this method's return value. No branch here
                        // matches node ids that start with PSCS_.
                        LoadConstraintsGrid(nodeID, true, out bHandled);



                        

                    }

				}

				else

				{

					//Select all, list all AppTypes for loaded CaseType

					CmdSwapView cswp;

					// A null action node id means no single node is selected, so the grid of all
					// types is shown and bHandled stays false.
					this.SwapView("uccTypes", this.PagePath + "/CaseWorkflowTypesGrid.ascx",out cswp);

				}

			}

			catch(Exception e)

			{

				this.OpenErrorBox(e);

			}



			return bHandled;

		}



		/// <summary>
		/// Opens the penalty-code picker, passing the current text of the code control, and
		/// registers OnPenaltyCodePopupClose as the callback. The result of the call is added to
		/// Success.
		/// </summary>
		public Result OnPenaltyCodePopupOpen()

		{

			Result result = Result.Success;



			result += this.CallChildApplet(m_PenaltyAssessmentCode_POPUPApplet,new EventDelegate(OnPenaltyCodePopupClose),Converter.CastToString(this.GetControlValueContaining(m_CODEControl)));



			return result;

		}



		/// <summary>
		/// Callback from the penalty-code picker, whose first argument is taken to be its grid
		/// state. With no arguments nothing changes. Only the first selected row is used, and its
		/// "PenaltyCode.Code" cell is copied into the code control. Returns Success every time.
		/// </summary>
		public Result OnPenaltyCodePopupClose(params object[] p_objGridState)

		{

			Result result = Result.Success;



			if (p_objGridState != null && p_objGridState.Length > 0)

			{				

				GridState gsPenaltyCodesPopup = (GridState) p_objGridState[0];



				if (gsPenaltyCodesPopup.SelectedRows.Count > 0)

				{

					this.SetControlValueContaining(m_CODEControl,Converter.CastToString(gsPenaltyCodesPopup.SelectedRows[0].Cells["PenaltyCode.Code"].Value));

				}

			}



			return result;

		}





        /// <summary>
        /// Callback for the add-on condition formula picker. The id of the control that opened the
        /// popup is read from session and removed, so a later popup cannot pick up an old id. A
        /// selected key above 1 becomes the fee type's AddOnConditionFormula handler key. A key of
        /// 1 or less still updates the displayed text but leaves the formula as it was. The first
        /// selected row's "dispName" is written to the source control, and that call's result is
        /// returned.
        /// </summary>
        public Result FeeConditionFormulaPopupClosed(params object[] val)

        {

            string sControlId = "";



            IFeeType applFee = (IFeeType)this.CompList.GetByID(m_FeeType);



            if (this.VContext.Session[SessionPopupSource] != null)

            {

                sControlId = (string) this.VContext.Session[SessionPopupSource];

                this.VContext.Session.Remove(SessionPopupSource);

            }



            if (val != null && val.Length > 0 && val[0] is GridState)

            {

                GridState gsFeeSetupCalcRG = val[0] as GridState;

                if (gsFeeSetupCalcRG != null && gsFeeSetupCalcRG.SelectedKey != null)

                {

                    int selected = int.Parse(gsFeeSetupCalcRG.SelectedKey.ToString());

                    if (selected > 1)

                    {

                        if (applFee != null)

                        {

                            applFee.AddOnConditionFormula.HandlerKey = selected;

                        }

                    }



                    if (sControlId != null)

                    {

                        return this.SetControlValue(sControlId, gsFeeSetupCalcRG.SelectedRows[0].Cells["dispName"].Value.ToString()); 
                    }

                }

            }



            return Result.Success;        

        }





        /// <summary>
        /// Opens the shared calculation-ID picker for the add-on condition formula. The source
        /// control id is saved in session first so that FeeConditionFormulaPopupClosed knows which
        /// control to fill. The remaining arguments are passed through to the child applet as they
        /// stand.
        /// </summary>
        public Result OnFeeConditionFormulaPopup()

        {

            Result result = Result.Success;

            


            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;





            result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet",

                                                new EventDelegate(FeeConditionFormulaPopupClosed),

                                                true, "Welririx.CDR.CodeEnforcement.Case", "AddOnCondition", -1, "Formula Popup",1882,1883,1884);







            return result;

        }



        /// <summary>
        /// Opens the same picker for the quantity formula. Its close callback,
        /// FeeSetupCalcIDPopupClosed, is shared with OnFeeValueCalcIDPopup, which is why the source
        /// control id saved here is needed to tell the two apart.
        /// </summary>
        public Result OnFeeQtyCalcIDPopup()

        {

            Result result = Result.Success;

            


            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;





            result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet",

                                                new EventDelegate(FeeSetupCalcIDPopupClosed),

                                                "Welririx.CDR.CodeEnforcement.Case", "CalcQuantity", "Formula Popup", 2101, 2102, 2103);







            return result;

        }





        /// <summary>
        /// Shared callback for the quantity and value formula pickers. The saved source control id
        /// decides which formula receives the selected handler key: an id ending in "QtyCalcID"
        /// sets QuantityFormula, one ending in "BalanceCalcID" sets MinimumBalanceFormula, and any
        /// other sets ValueFormula. As in the condition callback, keys of 1 or less change only the
        /// displayed text. The session entry is removed whenever one is present.
        /// </summary>
        public Result FeeSetupCalcIDPopupClosed(params object[] val)

        {

            string sControlId = "";



            IFeeType applFee = (IFeeType)this.CompList.GetByID(m_FeeType);





            if (this.VContext.Session[SessionPopupSource] != null)

            {



                sControlId = (string)this.VContext.Session[SessionPopupSource];

                this.VContext.Session.Remove(SessionPopupSource);

            }





            if (val != null && val.Length > 0 && val[0] is GridState)

            {

                GridState gsFeeSetupCalcRG = val[0] as GridState;

                if (gsFeeSetupCalcRG != null && gsFeeSetupCalcRG.SelectedKey != null)

                {

                    int selected = int.Parse(gsFeeSetupCalcRG.SelectedKey.ToString());

                    if (selected > 1)

                    {

                        if (applFee != null)

                        {

                            // If no id was in session, sControlId stays empty and matches neither
                            // suffix, so ValueFormula is the one set.
                            if (sControlId.EndsWith("QtyCalcID"))

                            {

                                applFee.QuantityFormula.HandlerKey = selected;

                            }

                            else if (sControlId.EndsWith("BalanceCalcID"))

                            {

                                applFee.MinimumBalanceFormula.HandlerKey = selected;

                            }

                            else

                            {

                                applFee.ValueFormula.HandlerKey = selected;

                            }

                        }

                    }



                    if (sControlId != null)

                    {

                        return this.SetControlValue(sControlId, gsFeeSetupCalcRG.SelectedRows[0].Cells["dispName"].Value.ToString());

                    }

                }

            }



            return Result.Success;

        }

       



        /// <summary>
        /// Opens the picker for the value formula. Because it shares FeeSetupCalcIDPopupClosed with
        /// the quantity popup, the source control id has to be saved before the call.
        /// </summary>
        public Result OnFeeValueCalcIDPopup()

        {

            Result result = Result.Success;

            




            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;





            result = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet",

                                                new EventDelegate(FeeSetupCalcIDPopupClosed),

                                                "Welririx.CDR.CodeEnforcement.Case", "CalcValue", "Formula Popup", 2105, 2106, 2107);



            





            return result;

        }



        /// <summary>
        /// Swaps the quantity editor to match the fee quantity drop-down. The posted control values
        /// are scanned for the first key ending in "ddbFeeQty". A value of "QtyDecimalValue" shows
        /// the decimal entry control and "QtyCalculationID" shows the calculation-ID control. Any
        /// other value, or no matching key, leaves the view unchanged.
        /// </summary>
        public void OnFeeQtySelect()

        {

            string text = null, val = null;



            IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();



            if (ide != null)

            {

                while (ide.MoveNext())

                {

                    text = ide.Key.ToString();

                    if (text.EndsWith("ddbFeeQty") == true)

                    {

                        val = ide.Value.ToString();

                        if (val.CompareTo("QtyDecimalValue") == 0)

                        {

                            this.SwapView("uccQtySwap", this.PagePath + "/CaseFeeSetupQty.ascx");

                        }

                        else if (val.CompareTo("QtyCalculationID") == 0)

                        {

                            this.SwapView("uccQtySwap", this.PagePath + "/CaseFeeSetupQtyCalcID.ascx");

                        }

                        else

                        {

                            // break leaves the loop, and the method then ends without a swap.
                            // Later keys with the same suffix are never checked.
                            break;

                        }



                        // Returning after the first match means only one drop-down is considered,
                        // even if several posted keys end with the suffix.
                        return;

                    }

                }

            }

        }



        /// <summary>
        /// Performs the same scan as OnFeeQtySelect for the fee value drop-down. The first key
        /// ending in "ddbFeeValue" decides, and "ValDecimalValue" and "ValCalculationID" select the
        /// two editors shown in "uccValueSwap".
        /// </summary>
        public void OnFeeValueSelect()

        {

            string text = null, val = null;



            IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();



            if (ide != null)

            {

                while (ide.MoveNext())

                {

                    text = ide.Key.ToString();

                    if (text.EndsWith("ddbFeeValue") == true)

                    {

                        val = ide.Value.ToString();

                        if (val.CompareTo("ValDecimalValue") == 0)

                        {

                            this.SwapView("uccValueSwap", this.PagePath + "/CaseFeeSetupValue.ascx");

                        }

                        else if (val.CompareTo("ValCalculationID") == 0)

                        {

                            this.SwapView("uccValueSwap", this.PagePath + "/CaseFeeSetupValueCalcID.ascx");

                        }

                        else

                        {

                            break;

                        }



                        return;

                    }

                }

            }

        }



	}

}
