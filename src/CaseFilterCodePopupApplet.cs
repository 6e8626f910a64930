/*
 * Lets a user search, pick, add, change and delete codes of one of four kinds (case groups,
 * hearing results, inspection results or review results) in a modal popup. InitView runs before
 * the popup exists: it stores the kind and the initial values in applet state, fills a shared
 * filter-group list with the groups linked to the initial type, and opens the page that PageUrl
 * picks for the kind. In the popup, InitialLoad and OnSearch call LoadFilterCode. It fills the
 * code collection through group links when the shared list has groups, and directly by code,
 * description and dates when it is empty. The grid handlers run a validator on the first added or
 * updated row, save through a business component and reload the grid, and OnSelect closes the
 * popup with the chosen key.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// This applet is for searching filter codes available for case/hearing/review/inspection.
	/// </summary>
	public class CaseFilterCodePopupApplet : ChildVisualApplet
	{
		/// <summary>
		/// ID under which InitView registers the collection type for the chosen kind;
		/// LoadFilterCode fills whatever collection sits under this ID and OnClear empties it.
		/// </summary>
		private const string m_FilterCodeCollection = "FilterCodeCollection";
		/// <summary>
		/// ID of the shared filter-group list: SetDefaultValues registers it, InitView fills it
		/// with the groups linked to the initial type, and LoadFilterCode reads its count to choose
		/// between the group-based and the unfiltered search.
		/// </summary>
		private const string m_FilterGroupCollection = "FilterGroupCollection";
		/// <summary>
		/// Control ID of the result grid; its GridState supplies the selected key and the added,
		/// updated and deleted rows used by the handlers below.
		/// </summary>
		private const string m_Grid = "gFilterCodePopup";
		/// <summary>
		/// Held only in this field, not in applet state, so it is set and used within the same
		/// InitView call; it stays "Filter Code" when the type matches none of the four kinds.
		/// </summary>
		private string popupTitle = "Filter Code";

		/// <summary>
		/// Appends a page name per kind to PagePath; a type matching none of the four kinds returns
		/// PagePath with nothing appended.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				string pageLink;
				pageLink = PagePath;
				if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
				{
					pageLink += "/CaseFilterCaseGroupPopup.aspx";
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
				{
					pageLink += "/CaseFilterHearingResultPopup.aspx";
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
				{
					pageLink += "/CaseFilterInspectionResultPopup.aspx";
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
				{
					pageLink += "/CaseFilterReviewResultPopup.aspx";
				}

				return pageLink;
			}
		}
		/// <summary>
		/// Stored in applet state so the kind chosen in InitView is still known on the popup's
		/// later requests; with nothing stored the getter returns 0 cast to the enum.
		/// </summary>
		protected CDRFilterCodeGroupType FilterCodeGroupType
		{
			get
			{
				if (GetStateValue("FilterCodeGroupType") == null)
				{
					return 0;
				}
				else
				{
					return (CDRFilterCodeGroupType)GetStateValue("FilterCodeGroupType");
				}
			}
			set
			{
				SaveStateValue("FilterCodeGroupType", value);
			}
		}
		/// <summary>
		/// Code text passed to InitView; InitialLoad copies it into the ebCode box and the first
		/// LoadFilterCode call searches with it; an empty string when nothing is stored.
		/// </summary>
		protected string InitialCode
		{
			get
			{
				if (GetStateValue("InitialCode") == null)
				{
					return "";
				}
				else
				{
					return (string)GetStateValue("InitialCode");
				}
			}
			set
			{
				SaveStateValue("InitialCode", value);
			}
		}
		/// <summary>
		/// Case type ID used only by the case-group kind; InitView stores it only when it receives
		/// a string, otherwise the getter gives the stored value or an empty string.
		/// </summary>
		protected string InitialType
		{
			get
			{
				if (GetStateValue("InitialType") == null)
				{
					return "";
				}
				else
				{
					return (string)GetStateValue("InitialType");
				}
			}
			set
			{
				SaveStateValue("InitialType", value);
			}
		}
		/// <summary>
		/// Type key for the hearing, inspection and review kinds, stored only when InitView
		/// receives an int; the default of 1 is below the "greater than 1" test in InitView, so an
		/// unset key means no type lookup.
		/// </summary>
		protected int InitialTypeKey
		{
			get
			{
				if (GetStateValue("InitialTypeKey") == null)
				{
					return 1;
				}
				else
				{
					return (int)GetStateValue("InitialTypeKey");
				}
			}
			set
			{
				SaveStateValue("InitialTypeKey", value);
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CaseFilterCodePopupApplet(): base()
		{
		}
		/// <summary>
		/// Registers the shared filter-group collection once; the null check keeps a repeated call
		/// from adding a second entry. InitView and LoadFilterCode both fetch it by
		/// m_FilterGroupCollection, so it has to be registered before they run.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			if (CompList.GetByID(m_FilterGroupCollection) == null)
			{
				CompList.Add("Welririx.CDR.CodeEnforcement.FilterGroupCollection", m_FilterGroupCollection);
			}

			return result;
		}

		/// <summary>
		/// Prepares state and opens the popup, in this order: store the kind, empty the shared
		/// groups, store the initial values, register the code collection for the kind, collect the
		/// groups linked to the initial type, then open the window. Returns the last load result or
		/// the window result; an exception is shown in an error box and the result as it stood is
		/// returned.
		/// </summary>
		public Result InitView(CDRFilterCodeGroupType type, object initialType, string initialCode)
		{
			Result result = Result.Success;
			// Conditions for the one group load done in whichever branch runs; it starts empty for
			// each call.
			DBOperativeCollection oAdditionalOperatives = new DBOperativeCollection();
			try
			{
				this.FilterCodeGroupType = type;
				// Emptied here so that a kind with no initial type, or one whose type fails to
				// load, leaves the list empty and LoadFilterCode then searches every code of that
				// kind.
				IFilterGroupCollection oSharedFilterGroups = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
				if (oSharedFilterGroups != null)
				{
					oSharedFilterGroups.Clear();
				}
				// A string goes to InitialType and an int to InitialTypeKey; any other object,
				// null included, stores neither, so the getters return what is already stored or
				// their defaults.
				if (initialType is string)
				{
					this.InitialType = Converter.CastToString(initialType);
				}
				else if (initialType is int)
				{
					this.InitialTypeKey = Converter.CastToInt(initialType);
				}
				this.InitialCode = initialCode;

				if (type == CDRFilterCodeGroupType.CaseGroup)
				{
					popupTitle = "Case Groups";
					// Puts the collection type matching this kind under the shared code-collection
					// ID; LoadFilterCode, OnClear and the grid handlers all work on it through
					// that ID.
					CompList.Add("Welririx.CDR.CodeEnforcement.CaseGroupCollection", m_FilterCodeCollection);
					// Case groups are filtered by the case type ID string, so a blank or
					// whitespace ID skips the lookup and leaves the group list empty.
					if (this.InitialType != null && this.InitialType.Trim() != "")
					{
						ICaseType oCaseType = (ICaseType)NewComponent("Welririx.CDR.CodeEnforcement.CaseType");
						oCaseType.CaseType = this.InitialType;
						// The case type is found by its ID; its CaseTypeKey, not the ID, is what
						// the group link condition below compares against.
						result = oCaseType.LoadByID();
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							// Fresh collection used only for the query; the groups it returns are
							// copied one by one into the shared list below.
							IFilterGroupCollection oFilterGroupColleciton = (IFilterGroupCollection)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oFilterGroupColleciton2 = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
							if(oFilterGroupColleciton2 != null && oFilterGroupColleciton != null)
							{
								oFilterGroupColleciton2.Clear();
								// Two conditions: the group's type is case group, and the group is
								// linked to this case type's key.
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.CaseGroup));
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.CaseTypeLinks.CaseType", ComparisonOperator.Eq, oCaseType.CaseTypeKey));

								result = oFilterGroupColleciton.Load(oAdditionalOperatives);
								bool bShowAllCode = false;
								// Copies groups into the shared list up to and including the first
								// one with ShowAllCode; with groups A (no), B (yes) and C, A and B
								// are added and C is never reached.
								foreach (IFilterGroup oFilterGroup in oFilterGroupColleciton)
								{
									result += oFilterGroupColleciton2.Add(oFilterGroup);
									// if one of the filter groups is set to Show All Codes, no need to retrieve the rest of the groups
									if (oFilterGroup.ShowAllCode)
									{
										bShowAllCode = true;
										break;
									}
								}
								// A ShowAllCode group empties the shared list again, so
								// LoadFilterCode sees zero groups and lists every code of the kind
								// without group filtering.
								if (bShowAllCode)
								{
									result += oFilterGroupColleciton2.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.HearingResult)
				{
					popupTitle = "Hearing Results";
					CompList.Add("Welririx.CDR.CodeEnforcement.CaseHearingResultCollection", m_FilterCodeCollection);
					// InitialTypeKey defaults to 1 when nothing is stored, and only keys above 1
					// are looked up. A key of 1 or lower leaves the filter-group collection empty
					// and opens the popup unfiltered by type.
					if (this.InitialTypeKey > 1)
					{
						// The hearing type is loaded by key to confirm that it exists; only when
						// found are groups selected through their HearingTypeLinks.
						ICaseHearingType oHearingType = (ICaseHearingType)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingType");
						oHearingType.HearingTypeKey = this.InitialTypeKey;
						result = oHearingType.LoadByKey();
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColleciton = (IFilterGroupCollection)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oFilterGroupColleciton2 = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
							if (oFilterGroupColleciton2 != null && oFilterGroupColleciton != null)
							{
								oFilterGroupColleciton2.Clear();
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.HearingResult));
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.HearingTypeLinks.HearingType", ComparisonOperator.Eq, oHearingType.HearingTypeKey));

								// Same copy-and-ShowAllCode rule as the case-group branch, applied
								// to the hearing-result groups linked to this hearing type.
								result = oFilterGroupColleciton.Load(oAdditionalOperatives);
								bool bShowAllCode = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColleciton)
								{
									result += oFilterGroupColleciton2.Add(oFilterGroup);
									// if one of the filter groups is set to Show All Codes, no need to retrieve the rest of the groups
									if (oFilterGroup.ShowAllCode)
									{
										bShowAllCode = true;
										break;
									}
								}
								if (bShowAllCode)
								{
									result += oFilterGroupColleciton2.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.InspectionResult)
				{
					popupTitle = "Inspection Results";
					CompList.Add("Welririx.CDR.CodeEnforcement.InspectionResultCollection", m_FilterCodeCollection);
					// Same key rule as for hearings: a key of 1 or lower, the default included,
					// skips the lookup and leaves the group list empty.
					if (this.InitialTypeKey > 1)
					{
						IInspectionType oInspType = (IInspectionType)NewComponent("Welririx.CDR.CodeEnforcement.InspectionType");
						oInspType.CaseInspTypeKey = this.InitialTypeKey;
						result = oInspType.LoadByKey();
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColleciton = (IFilterGroupCollection)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oFilterGroupColleciton2 = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
							if(oFilterGroupColleciton2 != null && oFilterGroupColleciton != null)
							{
								oFilterGroupColleciton2.Clear();
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.InspectionResult));
								// Matches inspection-result groups linked to this inspection
								// type's key.
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Eq, oInspType.CaseInspTypeKey));

								result = oFilterGroupColleciton.Load(oAdditionalOperatives);
								bool bShowAllCode = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColleciton)
								{
									result += oFilterGroupColleciton2.Add(oFilterGroup);
									// if one of the filter groups is set to Show All Codes, no need to retrieve the rest of the groups
									if (oFilterGroup.ShowAllCode)
									{
										bShowAllCode = true;
										break;
									}
								}
								if (bShowAllCode)
								{
									result += oFilterGroupColleciton2.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.ReviewResult)
				{
					popupTitle = "Review Results";
					CompList.Add("Welririx.CDR.CodeEnforcement.ReviewResultCollection", m_FilterCodeCollection);
					// Same key rule again for review types.
					if (this.InitialTypeKey > 1)
					{
						IReviewType oReviewType = (IReviewType)NewComponent("Welririx.CDR.CodeEnforcement.ReviewType");
						oReviewType.ReviewTypeKey = this.InitialTypeKey;
						result = oReviewType.LoadByKey();
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColleciton = (IFilterGroupCollection)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser.UserInfo);
							IFilterGroupCollection oFilterGroupColleciton2 = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
							if(oFilterGroupColleciton2 != null && oFilterGroupColleciton != null)
							{
								oFilterGroupColleciton2.Clear();
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.GroupType", ComparisonOperator.Eq, CDRFilterCodeGroupType.ReviewResult));
								oAdditionalOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Eq, oReviewType.ReviewTypeKey));

								// Groups loaded here follow the same ShowAllCode rule as the other
								// branches.
								result = oFilterGroupColleciton.Load(oAdditionalOperatives);
								bool bShowAllCode = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColleciton)
								{
									result += oFilterGroupColleciton2.Add(oFilterGroup);
									// if one of the filter groups is set to Show All Codes, no need to retrieve the rest of the groups
									if (oFilterGroup.ShowAllCode)
									{
										bShowAllCode = true;
										break;
									}
								}
								if (bShowAllCode)
								{
									result += oFilterGroupColleciton2.Clear();
								}
							}
						}
					}
				}

				// The window opens only when the last result is a success; a failed type or group
				// load keeps the popup closed and that result is returned to the caller.
				if (result.IsSuccess)
				{
					result = OpenModalWindow(this.PageUrl, 675, 586, popupTitle);
				}
			}
			catch (Exception ex)
			{
				// Shown to the user instead of thrown; the method still returns the result as it
				// stood before the exception.
				OpenErrorBox(ex);
			}

			return result;
		}

		/// <summary>
		/// Runs when the popup page first loads: it shows the initial code in ebCode, then searches
		/// with bIsInitialSearch true, so the search uses InitialCode directly with an empty
		/// description instead of reading the boxes.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();

			// A blank initial code leaves ebCode untouched.
			if (this.InitialCode != null && this.InitialCode.Trim() != "")
			{
				EditBox ebCode = (EditBox)FindControl("ebCode");
				if (ebCode != null)
				{
					ebCode.Text = this.InitialCode;
				}
			}

			result += LoadFilterCode(true);

			Page.ScriptMgr.Includes.Add("CALENDAR");

			return result;
		}
		/// <summary>
		/// Removes the four state values so the next InitView starts from the getters' defaults:
		/// type 0, empty code and type ID, key 1.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("InitialCode");
			this.ClearStateValue("InitialType");
			this.ClearStateValue("InitialTypeKey");
			this.ClearStateValue("FilterCodeGroupType");
		}

		/// <summary>
		/// Reloads the code collection from the search boxes and, only when that succeeds, redraws
		/// the grid through RefreshCodeGrid.
		/// </summary>
		public Result OnSearch()
		{
			Result result = Result.Success;
			result = LoadFilterCode(false);
			if (result.IsSuccess)
			{
				result = RefreshCodeGrid();
			}
			return result;
		}
		/// <summary>
		/// Returns the selected grid key as the first of three values; the other two keep "" and 1,
		/// the same defaults InitialType and InitialTypeKey fall back to.
		/// </summary>
		public Result OnSelect()
		{
			Result result = Result.Success;
			object[] returnValues = { "", "", 1 };
			GridState codeGrid = (GridState)GetControlValue(m_Grid);
			// With no grid or no selected row, nothing is closed and Success is returned, so the
			// popup stays open.
			if (codeGrid != null && codeGrid.SelectedKey != null)
			{
				returnValues[0] = codeGrid.SelectedKey;
				result = CloseModalView(returnValues);
			}
			return result;
		}
		/// <summary>
		/// Blanks the edit boxes, empties the code collection and redraws the grid, so the grid
		/// shows no rows until the next search. The cbEffectiveOnly value is read as a bool
		/// elsewhere, so it is not among the string values collected here.
		/// </summary>
		public Result OnClear()
		{
			Result result = Result.Success;
			IDictionaryEnumerator controlEnum = VContext.ControlValues.GetEnumerator();
			// Keys are gathered in a first pass and changed in a second, so no SetControlValue
			// call happens while the enumerator over ControlValues is still running.
			ArrayList values = new ArrayList();
			while (controlEnum.MoveNext())
			{
				if (controlEnum.Value.GetType() == typeof(string))
				{
					values.Add(controlEnum.Key.ToString());
				}
			}
			foreach (string key in values)
			{
				// Only string values whose key begins with "eb" are set to empty.
				if (key.StartsWith("eb"))
				{
					result = SetControlValue(key, "");
				}
			}

			// Emptying the collection rather than reloading it leaves the grid with no rows.
			IComponentCollection oFilterCodeCollection = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			if (oFilterCodeCollection != null)
			{
				oFilterCodeCollection.Clear();
			}
			GridState oGrid = (GridState)GetControlValue(m_Grid);
			if (oGrid != null)
			{
				result += oGrid.Refresh(true);
			}

			return result;
		}

		#region Data Loading
		/// <summary>
		/// Fills the code collection for the current kind. With groups in the shared list, it
		/// queries the link entity rows of those group names with the code, description and date
		/// conditions, then loads each linked code by its code and adds it if not yet present. With
		/// no groups, it loads the code collection directly with the same kind of conditions.
		/// bIsInitialSearch chooses InitialCode or the search boxes as input.
		/// </summary>
		private Result LoadFilterCode(bool bIsInitialSearch)
		{
			Result result = Result.Success;
			string filterGroupEntity = "";
			string filterCodeEntity = "";
			// The two names build condition property paths; with groups, the case-group kind gives
			// paths such as "CaseGroupGroupLink.CaseGroup.Code", without groups just
			// "CaseGroup.Code".
			if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
			{
				filterGroupEntity = "CaseGroupGroupLink";
				filterCodeEntity = "CaseGroup";
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
			{
				filterGroupEntity = "HearingResultGroupLink";
				filterCodeEntity = "CaseHearingResult";
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				filterGroupEntity = "InspectionResultGroupLink";
				filterCodeEntity = "InspectionResult";
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				filterGroupEntity = "ReviewResultGroupLink";
				filterCodeEntity = "ReviewResult";
			}

			IComponentCollection oFilterCodeCollection = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			IFilterGroupCollection oFilterGroupColleciton = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
			DBOperativeCollection dbOperatives = new DBOperativeCollection();
			// Emptied before either path, so each search replaces earlier results instead of
			// appending to them.
			result = oFilterCodeCollection.Clear();
			if (result.IsSuccess && oFilterCodeCollection != null && oFilterGroupColleciton != null)
			{
				string code;
				string description;
				// The initial search has no description, so only the code condition can apply.
				if (bIsInitialSearch)
				{
					code = this.InitialCode;
					description = "";
				}
				else
				{
					code = (string)GetControlValueContaining("ebCode");
					description = (string)GetControlValueContaining("ebDesc");
				}

				if (result.IsSuccess)
				{
					if (oFilterGroupColleciton.Count > 0)
					{
						// Through the link entity the hearing-result property is HearingResult
						// (the loop below reads HearingResult.Code), while the unfiltered path
						// keeps CaseHearingResult.
						if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
						{
							filterCodeEntity = "HearingResult";
						}
						DBOperativeCollection filterByGroupOperatives = new DBOperativeCollection();
						// All four link collections are created, but only the one matching the
						// kind is loaded below.
						ICaseGroupGroupLinkCollection oCaseGroupGroupLinkColleciton = (ICaseGroupGroupLinkCollection)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroupGroupLinkCollection", CurrentUser);
						IHearingResultGroupLinkCollection oHearingResultGroupLinkColleciton = (IHearingResultGroupLinkCollection)NewComponent("Welririx.CDR.CodeEnforcement.HearingResultGroupLinkCollection", CurrentUser);
						IInspectionResultGroupLinkCollection oInspResultGroupLinkColleciton = (IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResultGroupLinkCollection", CurrentUser);
						IReviewResultGroupLinkCollection oReviewResultGroupLinkColleciton = (IReviewResultGroupLinkCollection)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResultGroupLinkCollection", CurrentUser);

						filterByGroupOperatives = new DBOperativeCollection();
						// One Name condition per group, added together as one nested unit; groups
						// "A" and "B" give two Name conditions in the nest.
						foreach (IFilterGroup oFilterGroup in oFilterGroupColleciton)
						{
							filterByGroupOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + ".FilterGroup.Name", ComparisonOperator.Eq, oFilterGroup.Name));
						}
						dbOperatives.Add(new IDOpNestCollection(filterByGroupOperatives, Concatinator.And, Concatinator.None));
						// Code and description use a Like match, and a blank value adds no
						// condition for that field.
						if (code.Trim() != "")
						{
							dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".Code", ComparisonOperator.Like, code));
						}
						if (description.Trim() != "")
						{
							dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".Description", ComparisonOperator.Like, description));
						}

						// When the page has no cbEffectiveOnly control the decorated name is null
						// and the date conditions are applied; otherwise the box's checked state
						// decides.
						string name = GetDecoratedName("cbEffectiveOnly");
						if (name == null || (bool)GetControlValue(name))
						{
							// Each nest holds an IsNull test and a comparison on one field:
							// EffectiveDate on or before today, ExpireDate strictly after today. A
							// code whose ExpireDate is today does not pass the GreaterThan
							// comparison.
							DBOperativeCollection dateCondtion = new DBOperativeCollection();
							dateCondtion.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
							dateCondtion.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
							dbOperatives.Add(new IDOpNestCollection(dateCondtion, Concatinator.And, Concatinator.None));
							DBOperativeCollection dateCondtion2 = new DBOperativeCollection();
							dateCondtion2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".ExpireDate", ComparisonOperator.IsNull, "null"));
							dateCondtion2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterGroupEntity + "." + filterCodeEntity + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
							dbOperatives.Add(new IDOpNestCollection(dateCondtion2, Concatinator.And, Concatinator.None));
						}

						if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
						{
							// A link row gives only the code, so each case group is loaded by that
							// code before it is added; the FindByKey check keeps a code linked to
							// two of the groups from appearing twice.
							result = oCaseGroupGroupLinkColleciton.Load(dbOperatives);
							foreach (ICaseGroupGroupLink oCaseGroupGroupLink in oCaseGroupGroupLinkColleciton)
							{
								ICaseGroup oType = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser);
								oType.Code = oCaseGroupGroupLink.CaseGroup.Code;
								result += oType.LoadByKey();
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									IComponent aType = null;
									oFilterCodeCollection.FindByKey(oType.Code, ref aType);
									if(aType == null)
									{
										oFilterCodeCollection.Add(oType);
									}
								}
							}
						}
						else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
						{
							// Same load-by-code and duplicate check for hearing results reached
							// through the link rows.
							result = oHearingResultGroupLinkColleciton.Load(dbOperatives);
							foreach (IHearingResultGroupLink oHearingResultGroupLink in oHearingResultGroupLinkColleciton)
							{
								ICaseHearingResult oType = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser);
								oType.Code = oHearingResultGroupLink.HearingResult.Code;
								result += oType.LoadByKey();
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									IComponent aType = null;
									oFilterCodeCollection.FindByKey(oType.Code, ref aType);
									if(aType == null)
									{
										oFilterCodeCollection.Add(oType);
									}
								}
							}
						}
						else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
						{
							// Same load-by-code and duplicate check for inspection results.
							result = oInspResultGroupLinkColleciton.Load(dbOperatives);
							foreach (IInspectionResultGroupLink oInspResultGroupLink in oInspResultGroupLinkColleciton)
							{
								IInspectionResult oType = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser);
								oType.Code = oInspResultGroupLink.InspectionResult.Code;
								result += oType.LoadByKey();
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									IComponent aType = null;
									oFilterCodeCollection.FindByKey(oType.Code, ref aType);
									if(aType == null)
									{
										oFilterCodeCollection.Add(oType);
									}
								}
							}
						}
						else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
						{
							// Same load-by-code and duplicate check for review results.
							result = oReviewResultGroupLinkColleciton.Load(dbOperatives);
							foreach (IReviewResultGroupLink oReviewResultGroupLink in oReviewResultGroupLinkColleciton)
							{
								IReviewResult oType = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser);
								oType.Code = oReviewResultGroupLink.ReviewResult.Code;
								result += oType.LoadByKey();
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									IComponent aType = null;
									oFilterCodeCollection.FindByKey(oType.Code, ref aType);
									if(aType == null)
									{
										oFilterCodeCollection.Add(oType);
									}
								}
							}
						}
					}
					else
					{
						// don't have filter group
						// retrieve every code
						if (code.Trim() != "")
						{
							// Without groups the paths start at the code entity itself, such as
							// "CaseHearingResult.Code" for hearing results.
							dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".Code", ComparisonOperator.Like, code));
						}
						if (description.Trim() != "")
						{
							dbOperatives.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".Description", ComparisonOperator.Like, description));
						}
						// check if only codes effective today are wanted
						string name = GetDecoratedName("cbEffectiveOnly");
						if (name == null || (bool)GetControlValue(name))
						{
							DBOperativeCollection dateCondtion = new DBOperativeCollection();
							dateCondtion.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
							dateCondtion.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
							dbOperatives.Add(new IDOpNestCollection(dateCondtion, Concatinator.And, Concatinator.None));
							DBOperativeCollection dateCondtion2 = new DBOperativeCollection();
							dateCondtion2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".ExpireDate", ComparisonOperator.IsNull, "null"));
							dateCondtion2.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", filterCodeEntity + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
							dbOperatives.Add(new IDOpNestCollection(dateCondtion2, Concatinator.And, Concatinator.None));
						}
						// With no code, description or date conditions, this loads every code of
						// the kind.
						result = oFilterCodeCollection.Load(dbOperatives);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reloads from the search boxes, never from InitialCode, and then redraws the grid; the
		/// edit handlers call it so the grid shows the saved data.
		/// </summary>
		private Result RefreshCodeGrid()
		{
			Result result = Result.Success;

			result = LoadFilterCode(false);
			GridState oGrid = (GridState)GetControlValue(m_Grid);
			if (oGrid != null)
			{
				result += oGrid.Refresh(true);
			}

			return result;
		}
		#endregion // Data Loading

		#region Grid Update Buttons
		/// <summary>
		/// Builds a new component of the current kind, fills it from the first added grid row
		/// through the matching validator and saves it with Add; a failed validation skips the
		/// save.
		/// </summary>
		public Result OnRowAdd()
		{
			Result result = Result.Success;

			if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
			{
				ICaseGroup oCode = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser.UserInfo);
				if (ValidateCaseGroup(oCode))
				{
					result = oCode.Add();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
			{
				ICaseHearingResult oCode = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser.UserInfo);
				if (ValidateCaseHearingResult(oCode))
				{
					result = oCode.Add();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser.UserInfo);
				if (ValidateReviewResult(oCode))
				{
					result = oCode.Add();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser.UserInfo);
				if (ValidateInspectionResult(oCode))
				{
					result = oCode.Add();
				}
			}

			// The grid refresh after AcceptEdits is not added to the result, so only the Add and
			// AcceptEdits outcomes are returned.
			if (result.IsSuccess)
			{
				GridState grid = (GridState)GetControlValue(m_Grid);
				if (grid != null)
				{
					// AcceptEdits is called only after the save returned success.
					result = grid.AcceptEdits();
					if (result.IsSuccess)
					{
						grid.Refresh(true);
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Same flow as OnRowAdd, but the validator loads the existing record by the row's code,
		/// Update saves it, and the grid is reloaded through RefreshCodeGrid.
		/// </summary>
		public Result OnRowChange()
		{
			Result result = Result.Success;
			if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
			{
				ICaseGroup oCode = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser.UserInfo);
				if (ValidateCaseGroup(oCode))
				{
					result = oCode.Update();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
			{
				ICaseHearingResult oCode = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser.UserInfo);
				if (ValidateCaseHearingResult(oCode))
				{
					result = oCode.Update();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser.UserInfo);
				if (ValidateReviewResult(oCode))
				{
					result = oCode.Update();
				}
			}
			else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser.UserInfo);
				if (ValidateInspectionResult(oCode))
				{
					result = oCode.Update();
				}
			}
			// Pending grid edits are accepted only after a successful Update, then the collection
			// is reloaded from the search boxes.
			if (result.IsSuccess)
			{
				GridState grid = (GridState)GetControlValue(m_Grid);
				if (grid != null)
				{
					result = grid.AcceptEdits();
					if (result.IsSuccess)
					{
						result = RefreshCodeGrid();
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Deletes one record per call, the first key in DeletedKeys, looked up by code; a key that
		/// no longer loads is not deleted, and the grid is reloaded whenever the result is a
		/// success.
		/// </summary>
		public Result OnRowDelete()
		{
			Result result = Result.Success;
			GridState grid = (GridState)GetControlValue(m_Grid);
			if (grid != null && grid.DeletedKeys.Count > 0)
			{
				if (this.FilterCodeGroupType == CDRFilterCodeGroupType.CaseGroup)
				{
					ICaseGroup oCode = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser.UserInfo);
					// The deleted key is the code, the same value the grid's gcCode cell holds.
					oCode.Code = grid.DeletedKeys[0].ToString();
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						result = oCode.Delete();
					}
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.HearingResult)
				{
					ICaseHearingResult oCode = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser.UserInfo);
					oCode.Code = grid.DeletedKeys[0].ToString();
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						result = oCode.Delete();
					}
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
				{
					IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser.UserInfo);
					oCode.Code = grid.DeletedKeys[0].ToString();
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						result = oCode.Delete();
					}
				}
				else if (this.FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
				{
					IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser.UserInfo);
					oCode.Code = grid.DeletedKeys[0].ToString();
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						result = oCode.Delete();
					}
				}
			}
			// Runs also when nothing was marked deleted, so the grid is reloaded in that case too.
			if (result.IsSuccess)
			{
				result = RefreshCodeGrid();
			}
			return result;
		}
		#endregion // Grid Update Buttons

		#region Grid Edit and Validation
		/// <summary>
		/// Copies the first added row, or when there is none the first updated row, into oCode and
		/// returns whether it can be saved. An added row takes precedence, so a grid with one added
		/// and one updated row checks only the added one. A grid with neither returns true with
		/// oCode unchanged, and a missing grid returns false.
		/// </summary>
		private bool ValidateCaseGroup(ICaseGroup oCode)
		{
			Result result = Result.Success;
			bool bIsValid = true;
			GridState codeGrid = (GridState)GetControlValue(m_Grid);
			if (codeGrid != null)
			{
				if (oCode == null)
				{
					oCode = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser.UserInfo);
				}

				//See if there's any changes first
				if (codeGrid.AddedRows.Count > 0)
				{
					// Each cell is read as text through Value.ToString().
					string strCode = codeGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string description = codeGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string effectiveDate = codeGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string expireDate = codeGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					if (strCode.Trim() == "")
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = strCode;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						// An empty date cell becomes DateTime.MinValue on the record; text that is
						// not a date refuses the row.
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
				}
				else if (codeGrid.UpdatedRows.Count > 0)
				{
					// The code cell picks the record to change; loading it first means fields
					// other than description and dates keep their stored values.
					string pkey = codeGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = pkey;
					result = oCode.LoadByKey();
					// A code that no longer loads refuses the row with a message on the code cell.
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						string description = codeGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string effectiveDate = codeGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string expireDate = codeGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();
						oCode.Code = pkey;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
					else
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bIsValid = false;
			}

			return bIsValid;
		}

		/// <summary>
		/// Same rules as ValidateCaseGroup, applied to a hearing-result component.
		/// </summary>
		private bool ValidateCaseHearingResult(ICaseHearingResult oCode)
		{
			Result result = Result.Success;
			bool bIsValid = true;
			GridState codeGrid = (GridState)GetControlValue(m_Grid);
			if (codeGrid != null)
			{
				if (oCode == null)
				{
					oCode = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser.UserInfo);
				}

				//See if there's any changes first
				if (codeGrid.AddedRows.Count > 0)
				{
					string strCode = codeGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string description = codeGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string effectiveDate = codeGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string expireDate = codeGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					if (strCode.Trim() == "")
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = strCode;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
				}
				else if (codeGrid.UpdatedRows.Count > 0)
				{
					string pkey = codeGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = pkey;
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						string description = codeGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string effectiveDate = codeGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string expireDate = codeGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();
						oCode.Code = pkey;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
					else
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bIsValid = false;
			}

			return bIsValid;
		}

		/// <summary>
		/// Same rules as ValidateCaseGroup, applied to a review-result component.
		/// </summary>
		private bool ValidateReviewResult(IReviewResult oCode)
		{
			Result result = Result.Success;
			bool bIsValid = true;
			GridState codeGrid = (GridState)GetControlValue(m_Grid);
			if (codeGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser.UserInfo);
				}

				//See if there's any changes first
				if (codeGrid.AddedRows.Count > 0)
				{
					string strCode = codeGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string description = codeGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string effectiveDate = codeGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string expireDate = codeGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					if (strCode.Trim() == "")
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = strCode;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
				}
				else if (codeGrid.UpdatedRows.Count > 0)
				{
					string pkey = codeGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = pkey;
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						string description = codeGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string effectiveDate = codeGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string expireDate = codeGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();
						oCode.Code = pkey;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
					else
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bIsValid = false;
			}

			return bIsValid;
		}

		/// <summary>
		/// Same rules as ValidateCaseGroup, applied to an inspection-result component.
		/// </summary>
		private bool ValidateInspectionResult(IInspectionResult oCode)
		{
			Result result = Result.Success;
			bool bIsValid = true;
			GridState codeGrid = (GridState)GetControlValue(m_Grid);
			if (codeGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser.UserInfo);
				}

				//See if there's any changes first
				if (codeGrid.AddedRows.Count > 0)
				{
					string strCode = codeGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string description = codeGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string effectiveDate = codeGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string expireDate = codeGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();
					if (strCode.Trim() == "")
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Enter a code.");
					}
					else
					{
						oCode.Code = strCode;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
				}
				else if (codeGrid.UpdatedRows.Count > 0)
				{
					string pkey = codeGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = pkey;
					result = oCode.LoadByKey();
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						string description = codeGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string effectiveDate = codeGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string expireDate = codeGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();
						oCode.Code = pkey;
						oCode.Description = description;
						DateTime dtEffective, dtExpire;
						if (ParseGridDates(effectiveDate, expireDate, out dtEffective, out dtExpire))
						{
							oCode.EffectiveDate = dtEffective;
							oCode.ExpireDate = dtExpire;
						}
						else
						{
							bIsValid = false;
						}
					}
					else
					{
						bIsValid = false;
						SetValidationMessage("grid!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				bIsValid = false;
			}

			return bIsValid;
		}

		/// <summary>
		/// Reads the date cells of a code row. An empty cell is no date (DateTime.MinValue); other
		/// text that is not a date is refused with a message.
		/// </summary>
		private bool ParseGridDates(string effectiveDate, string expireDate, out DateTime dtEffective, out DateTime dtExpire)
		{
			// The non-short-circuit & makes both TryParse calls run, so both out parameters are
			// always assigned; with && a false left side would skip the second call. Effective ""
			// and expire "abc" give true & false, so false; a failed TryParse leaves MinValue.
			bool bIsValid = (DateTime.TryParse(effectiveDate, out dtEffective) || effectiveDate.Trim() == "")
				& (DateTime.TryParse(expireDate, out dtExpire) || expireDate.Trim() == "");
			if (!bIsValid)
			{
				// One message on the effective-date cell covers a bad value in either cell.
				SetValidationMessage("grid!gcEffectiveDate", "Enter valid effective and expire dates.");
			}
			return bIsValid;
		}
		#endregion // Grid Edit and Validation
	}
}
