/*
 * Handles fee type setup for the case workflow manager applet. It swaps user controls on the fee
 * pages according to what a fee is used for and where its value and quantity come from. It opens
 * child popup applets and takes back what they return. It also starts adding at cost, regular and
 * additional deposit fee types from the process manager tree. Before opening a popup, each opener
 * stores the calling control's source ID in session under SessionPopupSource, and the close
 * callbacks read that entry to decide which grid or control receives the result. The fee type
 * being edited is kept in CompList under m_FeeType, and the case type is kept under
 * m_AppTypeCompId.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using CDRCommonApplet;


namespace Welririx.CDR.CodeEnforcement
{
	public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Reads the fee type kept under m_FeeType in CompList. If there is none, it returns
		/// Success and changes nothing. Otherwise it writes the UsedFor value into ebUsedFor and
		/// adds that call's result into the returned result.
		/// </summary>
		public Result SwapAtCostSetup()
		{
			Result result = Result.Success;

			IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
			if (objFeeType != null)
			{
				result += SetControlValue("ebUsedFor", objFeeType.UsedFor);

				// Only Inspection and Review pick a grid control; any other UsedFor value leaves
				// uccSwapInspectionReview as it was.
				if (objFeeType.UsedFor == FeeTypeUsedFor.Inspection)
					SwapView("uccSwapInspectionReview", PagePath + "/CaseFeeAtCostInspectionGrid.ascx");
				else if (objFeeType.UsedFor == FeeTypeUsedFor.Review)
					SwapView("uccSwapInspectionReview", PagePath + "/CaseFeeAtCostReviewGrid.ascx");
			}

			return result;
		}

		/// <summary>
		/// Opens the inspection type picker as a child applet with the parameters [true, case type
		/// key]. OnFeeInspectionReviewPopupClose receives the selection when the picker closes.
		/// </summary>
		public Result OnFeeInspectionTypePopup()
		{
			Result result = Result.Success;
			object[] parameters = new object[2];
			parameters[0] = true;
            ICaseType objApplType = null;

            objApplType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
            objApplType.Load();
			// The second parameter is the key of the case type just loaded from CompList under
			// m_AppTypeCompId.
			parameters[1] = objApplType.CaseTypeKey;

			if (objApplType != null)
			{
				// The close callback reads this session entry and uses its suffix to choose
				// between the inspection and review collections, so it must be set before the
				// child applet is called.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionTypePopupApplet", OnFeeInspectionReviewPopupClose, parameters);
			}

			return result;
		}

        /// <summary>
        /// Same as the inspection popup, but it uses ReviewTypePopupAppletMoniker and shares the
        /// same close callback. The Load result is added to result, but result is replaced by
        /// CallChildApplet's result whenever the case type is present.
        /// </summary>
        public Result OnFeeReviewTypePopup()
        {
            Result result = Result.Success;
            object[] parameters = new object[2];
            parameters[0] = true;
            ICaseType objApplType = null;

            objApplType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
            result += objApplType.Load();
            parameters[1] = objApplType.CaseTypeKey;

            if (objApplType != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ReviewTypePopupAppletMoniker, OnFeeInspectionReviewPopupClose, parameters);
            }

            return result;
        }

		/// <summary>
		/// Close callback for both type pickers. It needs a GridState with at least one selected
		/// row in val[0]; otherwise it does nothing. The session source suffix picks the target
		/// collection. This method always returns Success, and a duplicate is reported only through
		/// a message box.
		/// </summary>
		public Result OnFeeInspectionReviewPopupClose(params object[] val)
		{
			Result result = Result.Success;
			bool isKeyDuplicate = false;

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState grid = val[0] as GridState;
				if (grid != null && grid.SelectedRows.Count > 0)
				{
					string sessionValue = (string)VContext.Session[SessionPopupSource];
					// Only selected keys above 1 are handled. For example, key 5 goes on, while
					// key 1 or 0 ends the callback with nothing added. Int32.Parse throws if the
					// key's text is not an integer.
					if (Int32.Parse(grid.SelectedKey.ToString()) > 1)
					{
						if (sessionValue.EndsWith("gridFeeTypeInspection"))
						{
							IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
							if (objFeeType != null)
							{
								// This direct cast needs SelectedKey to hold a boxed int, not just
								// text that parses as one.
								int iKey = (int)grid.SelectedKey;
								// Linear scan of the existing links. The first link with the same
								// inspection type key marks the selection as a duplicate and stops
								// the scan.
								foreach (IFeeInspectionTypeLink link in objFeeType.InspectionTypes)
								{
									if (link.InspectionType.CaseInspTypeKey == iKey)
									{
										isKeyDuplicate = true;
										break;
									}
								}

								if (!isKeyDuplicate)
								{
									IFeeInspectionTypeLink objFeeInspectionTypeLink = (IFeeInspectionTypeLink)NewComponent("Welririx.CDR.CodeEnforcement.FeeInspectionTypeLink");
									if (objFeeInspectionTypeLink != null)
									{
										// The new link is added to the collection first and then
										// given its key. The grid whose ID contains
										// gridFeeTypeInspection is refreshed so that the new row
										// appears.
										objFeeType.InspectionTypes.Add(objFeeInspectionTypeLink);
										objFeeInspectionTypeLink.InspectionType.CaseInspTypeKey = (int)grid.SelectedKey;
										GridState gs = (GridState)GetControlValueContaining("gridFeeTypeInspection");
										if (gs != null)
										{
											gs.Refresh(true);
										}
									}
								}
								else
								{
									OpenMessageBox("Inspection Type already exists within this Fee Type.");
								}
							}
						}
						else if (sessionValue.EndsWith("gridFeeTypeReview"))
						{
							// Mirrors the inspection branch against ReviewTypes, comparing
							// ReviewTypeKey instead of CaseInspTypeKey.
							IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
							if (objFeeType != null)
							{
								int iKey = (int)grid.SelectedKey;
								foreach (IFeeReviewTypeLink link in objFeeType.ReviewTypes)
								{
									if (link.ReviewType.ReviewTypeKey == iKey)
									{
										isKeyDuplicate = true;
										break;
									}
								}

								if (!isKeyDuplicate)
								{
									IFeeReviewTypeLink objFeeReviewTypeLink = (IFeeReviewTypeLink)NewComponent("Welririx.CDR.CodeEnforcement.FeeReviewTypeLink");
									if (objFeeReviewTypeLink != null)
									{
										// The link is added and then keyed, and the review grid is
										// refreshed to show it.
										objFeeType.ReviewTypes.Add(objFeeReviewTypeLink);
										objFeeReviewTypeLink.ReviewType.ReviewTypeKey = (int)grid.SelectedKey;
										GridState gs = (GridState)GetControlValueContaining("gridFeeTypeReview");
										if (gs != null)
										{
											gs.Refresh(true);
										}
									}
								}
								else
								{
									OpenMessageBox("Review Type already exists within this Fee Type.");
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Swaps the value and quantity controls for an additional deposit fee from the ddbFeeValue
		/// and ddbFeeQty selections. Both selections must be non-null or nothing is swapped. The
		/// value and quantity choices are handled independently, and an unrecognised selection
		/// leaves that control as it was.
		/// </summary>
		public Result OnAdditionalDepositQtyValueSwap()
		{
			Result result = Result.Success;

			string strSelectedValueSource = (string)GetControlValueContaining("ddbFeeValue");
			string strSelectedQtySource = (string)GetControlValueContaining("ddbFeeQty");

			if (strSelectedValueSource != null && strSelectedQtySource != null)
			{
				if (strSelectedValueSource == "ValCalculationID")
				{
					SwapView("uccValueSwap", PagePath + "/CaseFeeSetupValueCalcID.ascx");
				}
				if (strSelectedValueSource == "ValDecimalValue")
				{
					SwapView("uccValueSwap", PagePath + "/CaseFeeSetupValue.ascx");
				}

				if (strSelectedQtySource == "QtyCalculationID")
				{
					SwapView("uccQtySwap", PagePath + "/CaseFeeSetupQtyCalcID.ascx");
				}
				if (strSelectedQtySource == "QtyDecimalValue")
				{
					SwapView("uccQtySwap", PagePath + "/CaseFeeSetupQty.ascx");
				}
			}

			return result;
		}

		/// <summary>
		/// Like the additional deposit swap, but a calculation-ID choice loads an inspection or
		/// review formula control depending on the text of ddbTestUsedFor. If that text matches
		/// neither m_InspectionDetailsNodeDisplayText nor m_ReviewDetailsNodeDisplayText, a
		/// calculation-ID choice swaps nothing.
		/// </summary>
		public Result OnAtCostFeeQtyValueSwap()
		{
			Result result = Result.Success;
			string strUsedForSource = (string)GetControlValueContaining("ddbTestUsedFor");
			string strSelectedValueSource = (string)GetControlValueContaining("ddbFeeValue");
			string strSelectedQtySource = (string)GetControlValueContaining("ddbFeeQty");

			if (strSelectedValueSource != null && strSelectedQtySource != null)
			{
				if (strUsedForSource == m_InspectionDetailsNodeDisplayText)
				{
					if (strSelectedValueSource == "ValCalculationID")
					{
						SwapView("uccValueSwap", PagePath + "/CaseFeeAtCostInspectionValueFormula.ascx");
					}
					if (strSelectedQtySource == "QtyCalculationID")
					{
						SwapView("uccQtySwap", PagePath + "/CaseFeeAtCostInspectionQtyFormula.ascx");
					}
				}
				else if (strUsedForSource == m_ReviewDetailsNodeDisplayText)
				{
					if (strSelectedValueSource == "ValCalculationID")
					{
						SwapView("uccValueSwap", PagePath + "/CaseFeeAtCostReviewValueFormula.ascx");
					}
					if (strSelectedQtySource == "QtyCalculationID")
					{
						SwapView("uccQtySwap", PagePath + "/CaseFeeAtCostReviewQtyFormula.ascx");
					}
				}

				// The decimal choices are checked after the used-for branch and do not depend on
				// it, so they load the same controls for inspection and review fees.
				if (strSelectedQtySource == "QtyDecimalValue")
				{
					SwapView("uccQtySwap", PagePath + "/CaseFeeAtCostQtyDecimal.ascx");
				}
				if (strSelectedValueSource == "ValDecimalValue")
				{
					SwapView("uccValueSwap", PagePath + "/CaseFeeAtCostValueDecimal.ascx");
				}
			}

			return result;
		}

		/// <summary>
		/// Each formula popup opener calls the same CaseFeeSetupCalcIDPopupApplet with the
		/// FeeSetupCalcIDPopupClosed callback. The openers differ only in the name string and the
		/// three member values passed, here the minimum balance set. Storing the source ID first
		/// tells the callback which control asked.
		/// </summary>
		public Result OnFeeMinBalanceValueCalcIDPopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", FeeSetupCalcIDPopupClosed, "Welririx.CDR.CodeEnforcement.Case", "MinimumBalance", "Formula Popup",
				FeeSetupMinimumBalanceFormula,
				FeeSetupMinimumBalanceFormula_Decimal,
				FeeSetupMinimumBalanceFormula_Calc);

			return result;
		}

		/// <summary>
		/// Inspection value formula, using the FeeSetupInspFormula values.
		/// </summary>
		public Result OnFeeInspectionValueCalcIDPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", FeeSetupCalcIDPopupClosed, "Welririx.CDR.CodeEnforcement.Case", "InspectionAtCostFeeValue", "Formula Popup",
				FeeSetupInspFormula,
				FeeSetupInspFormula_Decimal,
				FeeSetupInspFormula_Calc);

			return result;
		}

		/// <summary>
		/// Inspection quantity formula, using the FeeSetupInspQtyFormula values.
		/// </summary>
		public Result OnFeeInspectionQtyCalcIDPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", FeeSetupCalcIDPopupClosed, "Welririx.CDR.CodeEnforcement.Case", "InspectionAtCostFeeQty", "Formula Popup",
				FeeSetupInspQtyFormula,
				FeeSetupInspQtyFormula_Decimal,
				FeeSetupInspQtyFormula_Calc);

			return result;
		}

		/// <summary>
		/// Review value formula, using the FeeSetupReviewFormula values.
		/// </summary>
		public Result OnFeeReviewValueCalcIDPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", FeeSetupCalcIDPopupClosed, "Welririx.CDR.CodeEnforcement.Case", "ReviewAtCostFeeValue", "Formula Popup",
				FeeSetupReviewFormula,
				FeeSetupReviewFormula_Decimal,
				FeeSetupReviewFormula_Calc);

			return result;
		}

		/// <summary>
		/// Review quantity formula, using the FeeSetupReviewQtyFormula values.
		/// </summary>
		public Result OnFeeReviewQtyCalcIDPopup()
		{
			Result result = Result.Success;

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopupApplet", FeeSetupCalcIDPopupClosed, "Welririx.CDR.CodeEnforcement.Case", "ReviewAtCostFeeQty", "Formula Popup",
				FeeSetupReviewQtyFormula,
				FeeSetupReviewQtyFormula_Decimal,
				FeeSetupReviewQtyFormula_Calc);

			return result;
		}

		/// <summary>
		/// Builds a new fee type that is not added to CompList and passes it to the fee description
		/// popup. The new fee type carries the current case type key and the description of the
		/// current fee type's initial deposit library type. If the new component, the case type or
		/// the current fee type is missing, no popup opens and Success is returned.
		/// </summary>
		public Result OnInitialDepositFeeTypePopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
			ICaseType objApplType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
			IFeeType objInitialFeeType = (IFeeType)CompList.GetByID(m_FeeType);

			if(objFeeType!= null && objApplType != null && objInitialFeeType != null)
			{
				objFeeType.CaseType.CaseTypeKey = objApplType.CaseTypeKey;
				objFeeType.FeeDescription = objInitialFeeType.InitialDepositFeeLibraryType.FeeDescription;

				// The case type key is set on the line above, so LoadByKey fills in the rest of
				// that case type.
				objFeeType.CaseType.LoadByKey();

				result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeDescPopupApplet", ReturnInitialDepsoit, objFeeType);
			}

			return result;
		}

		/// <summary>
		/// Passes the fee type already kept under m_FeeType, after loading it, to the same
		/// description popup. The popup returns through the same ReturnInitialDepsoit callback.
		/// </summary>
		public Result OnAtCostFeeTypePopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			IFeeType objFeeType = (IFeeType)CompList.GetByID(m_FeeType);
			objFeeType.Load();

			if (objFeeType != null)
			{
				result = CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFeeDescPopupApplet", ReturnInitialDepsoit, objFeeType);
			}

			return result;
		}

		/// <summary>
		/// Writes the third cell (index 2) of the first selected row into the control whose ID the
		/// opener stored in session. If there is no GridState, no stored source or no selected key,
		/// it returns Success and writes nothing. It indexes SelectedRows[0], so a non-null
		/// SelectedKey is taken to mean that at least one row is selected.
		/// </summary>
		public Result ReturnInitialDepsoit(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				GridState grid = info[0] as GridState;
				string sessionValue = (string)VContext.Session[SessionPopupSource];

				if (grid.SelectedKey != null)
				{
					return SetControlValue(sessionValue, grid.SelectedRows[0].Cells[2].Value.ToString());
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Starts adding an at cost fee type from the process manager tree. NodeTypeMatch, using
		/// m_ATCOSTPREFIX, decides whether the tree's action node is used or whether the node ID
		/// comes from the FeeTypeNode state value. The node ID's suffix then picks between a case
		/// type add and a milestone add. Any exception, including a failed int.Parse, is shown with
		/// OpenErrorBox, and the result is returned as it stood.
		/// </summary>
		public Result OnAddAtCostFeeType()
		{
			Result result = Result.Success;
			try
			{
				TreeSelectionState ts = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (ts != null)
				{
					string nodeId = "";
					bool isCaseTypeAdd = false;
					result = NodeTypeMatch(ts, "gridFeeTypes", "gcProcess1", m_ATCOSTPREFIX, out isCaseTypeAdd);

					if (result.IsSuccess)
					{
						if (isCaseTypeAdd)
							nodeId = ts.ActionNodeId;
						else if (GetStateValue("FeeTypeNode") != null)
							nodeId = GetStateValue("FeeTypeNode").ToString();
						// A node ID that is still empty, with no action node and no FeeTypeNode
						// state, adds a Fatal NotSelectedType result and opens nothing.
						if (nodeId.Length == 0)
						{
							result += new Result((long)CDRErrorCode.NotSelectedType, ResultSeverity.Fatal, "Invalid Node Selection");
						}
						else
						{
							// Makes sure a case type component exists under m_AppTypeCompId,
							// creating it from CaseTypeMoniker when it is missing, because the
							// milestone branch loads fee types into it.
							ICaseType applType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
							if (applType == null)
							{
								applType = (ICaseType)NewComponent(CaseTypeMoniker);
								CompList.Add(applType, m_AppTypeCompId);
							}
							// Records which kind of fee is being added under the state key
							// m_FeeType.
							SaveStateValue(m_FeeType, "AtCost");
							if (nodeId.EndsWith(m_CaseTypeNodeSuffix))
							{
								// Adding an at cost fee for Case Type
								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								// Removing before adding replaces any fee type left under
								// m_FeeType by an earlier edit.
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								// Skips the first 7 characters and parses up to the first '@' as
								// the case type key. For example, if the text from index 7 reads
								// "42@...", the key is 42.
								objFeeType.CaseType.CaseTypeKey = int.Parse(nodeId.Substring(7, nodeId.IndexOf("@") - 7));

								SaveStateValue("PROCESSSTATE", "Fees");
								// Marks the add as not a milestone fee.
								IsMileStone = false;
								SaveStateValue("CurrentPage", "CaseFeeAtCost.aspx");
								SaveStateValue("CurrentMode", "Add");

								// Opens the at cost page as a 570 by 496 modal window after the
								// process state, page and Add mode are saved.
								result = OpenModalWindow(PagePath + "/CaseFeeAtCost.aspx", 570, 496, "At Cost Fee Type");
							}
							else if (nodeId.EndsWith(m_ProcessStateNodeSuffix))
							{
								//For adding Fees in Milestones, we need to load all the Fees in this Process state and assign it to the Application Type.  
								//This is because Add-On Process State Save was causing Sequence No to reset to zero, resulting in the saving of a duplicate record
								//Separator (*) added by packaging utility which has no impact on previously packaged addons
								int addOnPS = int.Parse(nodeId.Substring(7, nodeId.IndexOf("*") - 7));
								// The add-on process state key runs from index 7 to '*', and the
								// case type key runs from after '*' to '@'. For example, if the
								// text from index 7 reads "12*34@...", then addOnPS is 12 and
								// appTypeKey is 34.
								int start = nodeId.IndexOf("*") + 1;
								int appTypeKey = int.Parse(nodeId.Substring(start, nodeId.IndexOf("@") - start));

								applType.CaseTypeKey = appTypeKey;
								applType.FeeTypes.CaseType = appTypeKey;
								applType.FeeTypes.AddOnProcessState = addOnPS;
								// This Load result is replaced by the LoadByKey result below, so
								// only the second call decides whether the window opens.
								result = applType.FeeTypes.Load();

								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								// The fresh fee type is cleared and then given the add-on process
								// state key, the case type key and FeeTypeKey 1.
								objFeeType.Clear();
								objFeeType.AddOnProcessState.ProcessStateKey = addOnPS;
								objFeeType.CaseType.CaseTypeKey = appTypeKey;
								objFeeType.FeeTypeKey = 1;

								//You must set the CDR product Family or else Save will try to create a new series for the Add-On Process State key
								objFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Admin;
								result = objFeeType.AddOnProcessState.LoadByKey();

								// The window opens only if the add-on process state loads by its
								// key; on failure that result is returned and no window opens.
								if (result.IsSuccess)
								{
									//It is a milestone fee type
									IsMileStone = true;
									SaveStateValue("PROCESSSTATE", "Fees");
									SaveStateValue("CurrentPage", "CaseFeeAtCost.aspx");
									SaveStateValue("CurrentMode", "Add");
									result = OpenModalWindow(PagePath + "/CaseFeeAtCost.aspx", 570, 496, "At Cost Fee Type");
								}
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return result;
		}

		/// <summary>
		/// Same flow as the at cost add, but it uses m_REGULARPREFIX, an 8-character offset in the
		/// node ID, and the CaseFeeStandard page at 590 by 386. The case type branch also creates a
		/// fresh library fee type.
		/// </summary>
		public Result OnAddRegularFeeType()
		{
			Result result = Result.Success;
			try
			{
				TreeSelectionState ts = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (ts != null)
				{
					string nodeId = "";
					bool isCaseTypeAdd = false;
					result = NodeTypeMatch(ts, "gridFeeTypes", "gcProcess1", m_REGULARPREFIX, out isCaseTypeAdd);

					if (result.IsSuccess)
					{
						if (isCaseTypeAdd)
							nodeId = ts.ActionNodeId;
						else if (GetStateValue("FeeTypeNode") != null)
							nodeId = GetStateValue("FeeTypeNode").ToString();
						if (nodeId.Length == 0)
						{
							result += new Result((long)CDRErrorCode.NotSelectedType, ResultSeverity.Fatal, "Invalid Node Selection");
						}
						else
						{
							ICaseType applType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
							if (applType == null)
							{
								applType = (ICaseType)NewComponent(CaseTypeMoniker);
								CompList.Add(applType, m_AppTypeCompId);
							}
							SaveStateValue(m_FeeType, "Regular");
							if (nodeId.EndsWith(m_CaseTypeNodeSuffix))
							{
								// Adding a regular fee for Case Type
								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								// A new library fee type from the Welririx.CDR namespace replaces
								// any earlier one under m_FeeTypeLib and becomes the new fee
								// type's FeeLibraryType.
								Welririx.CDR.IFeeType objFeeTypeLib = (Welririx.CDR.IFeeType)NewComponent("Welririx.CDR.FeeType");
								CompList.RemoveByID(m_FeeTypeLib);
								CompList.Add(objFeeTypeLib, m_FeeTypeLib);

								objFeeType.FeeLibraryType = objFeeTypeLib;
								// With an 8-character offset, text that reads "42@..." from index
								// 8 gives case type key 42.
								objFeeType.CaseType.CaseTypeKey = int.Parse(nodeId.Substring(8, nodeId.IndexOf("@") - 8));

								SaveStateValue("PROCESSSTATE", "Fees");
								IsMileStone = false;
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");

								result = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Standard Fee Type");
							}
							else if (nodeId.EndsWith(m_ProcessStateNodeSuffix))
							{
								//For adding Fees in Milestones, we need to load all the Fees in this Process state and assign it to the Application Type.   
								//This is because Add-On Process State Save was causing Sequence No to reset to zero, resulting in the saving of a duplicate record
								//Separator (*) added by packaging utility which has no impact on previously packaged addons
								int addOnPS = int.Parse(nodeId.Substring(8, nodeId.IndexOf("*") - 8));
								// With an 8-character offset, text that reads "12*34@..." from
								// index 8 gives add-on state 12 and case type 34.
								int start = nodeId.IndexOf("*") + 1;
								int appTypeKey = int.Parse(nodeId.Substring(start, nodeId.IndexOf("@") - start));

								applType.CaseTypeKey = appTypeKey;
								applType.FeeTypes.CaseType = appTypeKey;
								applType.FeeTypes.AddOnProcessState = addOnPS;
								result = applType.FeeTypes.Load();

								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								objFeeType.Clear();
								objFeeType.AddOnProcessState.ProcessStateKey = addOnPS;
								objFeeType.CaseType.CaseTypeKey = appTypeKey;
								objFeeType.FeeTypeKey = 1;

								//You must set the CDR product Family or else Save will try to create a new series for the Add-On Process State key
								objFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Admin;
								// As in the at cost add, only this LoadByKey result decides
								// whether the standard fee window opens.
								result = objFeeType.AddOnProcessState.LoadByKey();
								if (result.IsSuccess)
								{
									//It is a milestone fee type
									IsMileStone = true;
									SaveStateValue("PROCESSSTATE", "Fees");
									SaveStateValue("CurrentMode", "Add");
									SaveStateValue("CurrentPage", "CaseFeeStandard.aspx");
									result = OpenModalWindow(PagePath + "/CaseFeeStandard.aspx", 590, 386, "Standard Fee Type");
								}
							}

						}
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return result;
		}

		/// <summary>
		/// Same flow again, but it uses m_ADDITIONALDEPOSITPREFIX, an 18-character offset in the
		/// node ID, and the CaseFeeAdditionalDeposit page at 590 by 406.
		/// </summary>
		public Result OnAddAdditionalFeeType()
		{
			Result result = Result.Success;
			try
			{
				TreeSelectionState ts = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (ts != null)
				{
					string nodeId = "";
					bool isCaseTypeAdd = false;
					result = NodeTypeMatch(ts, "gridFeeTypes", "gcProcess1", m_ADDITIONALDEPOSITPREFIX, out isCaseTypeAdd);

					if (result.IsSuccess)
					{
						if (isCaseTypeAdd)
							nodeId = ts.ActionNodeId;
						else if (GetStateValue("FeeTypeNode") != null)
							nodeId = GetStateValue("FeeTypeNode").ToString();
						if (nodeId.Length == 0)
						{
							result += new Result((long)CDRErrorCode.NotSelectedType, ResultSeverity.Fatal, "Invalid Node Selection");
						}
						else
						{
							ICaseType applType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
							if (applType == null)
							{
								applType = (ICaseType)NewComponent(CaseTypeMoniker);
								CompList.Add(applType, m_AppTypeCompId);
							}
							SaveStateValue(m_FeeType, "Additional");
							if (nodeId.EndsWith(m_CaseTypeNodeSuffix))
							{
								// Adding an additional deposit fee for Case Type
								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								// Text that reads "42@..." from index 18 gives case type key 42.
								objFeeType.CaseType.CaseTypeKey = int.Parse(nodeId.Substring(18, nodeId.IndexOf("@") - 18));

								SaveStateValue("PROCESSSTATE", "Fees");
								IsMileStone = false;
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "CaseFeeAdditionalDeposit.aspx");

								result = OpenModalWindow(PagePath + "/CaseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
							}
							else if (nodeId.EndsWith(m_ProcessStateNodeSuffix))
							{
								//For adding Fees in Milestones, we need to load all the Fees in this Process state and assign it to the Application Type.  
								//This is because Add-On Process State Save was causing Sequence No to reset to zero, resulting in the saving of a duplicate record
								//Separator (*) added by packaging utility which has no impact on previously packaged addons
								int addOnPS = int.Parse(nodeId.Substring(18, nodeId.IndexOf("*") - 18));
								// Text that reads "12*34@..." from index 18 gives add-on state 12
								// and case type 34.
								int start = nodeId.IndexOf("*") + 1;
								int appTypeKey = int.Parse(nodeId.Substring(start, nodeId.IndexOf("@") - start));

								applType.CaseTypeKey = appTypeKey;
								applType.FeeTypes.CaseType = appTypeKey;
								applType.FeeTypes.AddOnProcessState = addOnPS;
								result = applType.FeeTypes.Load();

								IFeeType objFeeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(objFeeType, m_FeeType);

								objFeeType.Clear();
								objFeeType.AddOnProcessState.ProcessStateKey = addOnPS;
								objFeeType.CaseType.CaseTypeKey = appTypeKey;
								objFeeType.FeeTypeKey = 1;

								//You must set the CDR product Family or else Save will try to create a new series for the Add-On Process State key
								objFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Admin;
								// The additional deposit window opens only when the add-on process
								// state loads by its key.
								result = objFeeType.AddOnProcessState.LoadByKey();
								if (result.IsSuccess)
								{
									//It is a milestone fee type
									IsMileStone = true;
									SaveStateValue("PROCESSSTATE", "Fees");
									SaveStateValue("CurrentMode", "Add");
									SaveStateValue("CurrentPage", "CaseFeeAdditionalDeposit.aspx");
									result = OpenModalWindow(PagePath + "/CaseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
								}
							}

						}
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return result;
		}
	}
}
