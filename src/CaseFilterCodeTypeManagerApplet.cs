/*
 * Serves a web page for managing code enforcement filter groups: a tree with four category roots,
 * one node per stored FilterGroup of that category, and two leaves per group that swap in a grid
 * of linked codes. Node ids carry the navigation state as text ("CAT_<xx>Root",
 * "GROUP_<name>¯<xx>", "CODE_<name>¯<leaf>"), and the handlers parse the group name back out of
 * them. SetDefaultValues must run before the handlers, because they fetch its FilterGroup and link
 * collection components from CompList by id. LoadGrid saves the selected group's key in state, and
 * the grid add and delete handlers read it from there.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Several public handlers are reached through names or delegates handed to framework commands
	/// rather than direct calls. Root nodes name "OnCreateGroup" in their context menu, group nodes
	/// name "OnDeleteGroup" and "OnModifyGroup", and popups and message boxes call back through
	/// EventDelegate instances. Their parameters and return values therefore follow the framework's
	/// callback shape (params object[] in, Result out).
	/// </summary>
	public class CaseFilterCodeTypeManagerApplet : VisualApplet
	{
		//component's names
		private const string m_GroupId			= "FilterGroup";
        /// <summary>
        /// SetDefaultValues stores a separate FilterGroup instance in CompList under each of these
        /// ids, next to the plain FilterGroup id above. The group create, modify, save and delete
        /// handlers fetch the plain one.
        /// </summary>
        private const string m_CCGroupId        = "CCFilterGroup";
        private const string m_HRGroupId        = "HRFilterGroup";
        private const string m_RRGroupId        = "RRFilterGroup";
        private const string m_IRGroupId        = "IRFilterGroup";

		/// <summary>
		/// CompList ids of the case type and case group link collections. AddGridRows also searches
		/// for these same names inside a grid's Bind to pick the add handler, so renaming one
		/// changes both lookups.
		/// </summary>
		private const string m_CaseTypeGroupLinkColl = "CaseTypeGroupLinkCollection";
		private const string m_CaseGroupGroupLinkColl = "CaseGroupGroupLinkCollection";
		
		/// <summary>
		/// Review link collection ids. LoadGrid, the review add and delete handlers and AddGridRows
		/// all look them up by these strings.
		/// </summary>
		private const string m_ReviewTypeGroupLinkColl = "ReviewTypeGroupLinkCollection";
		private const string m_ReviewResultGroupLinkColl = "ReviewResultGroupLinkCollection";
		
		/// <summary>
		/// Inspection link collection ids. They are used the same way as the review pair: as
		/// CompList keys and as substrings matched in a grid's Bind.
		/// </summary>
		private const string m_InspectionTypeGroupLinkColl = "InspectionTypeGroupLinkCollection";
		private const string m_InspectionResultGroupLinkColl = "InspectionResultGroupLinkCollection";

        /// <summary>
        /// Hearing link collection ids. The type collection is filled by the hearing type popup
        /// flow rather than through AddGridRows, and the result collection is filled through
        /// AddGridRows.
        /// </summary>
        private const string m_HearingTypeGroupLinkColl = "CaseHearingTypeGroupLinkCollection";
        private const string m_HearingResultGroupLinkColl = "CaseHearingResultGroupLinkCollection";

        /// <summary>
        /// State key holding the FilterGroupKey of the group whose grid is shown. LoadGrid writes
        /// it, every grid add and delete handler reads it as an int, and CloseGrid and
        /// CleanUpStateSettings clear it.
        /// </summary>
        private const string m_CurrentGroupKey   = "CurrentGroupKey";

		//public control names
		private const string m_treeId					= "trFilterGroupTree";
		private const string m_cvGroupId                = "CaseType";
		private const string m_cvTypeCollId 			= "CodeViolationTypeCollection";
		private const string m_inspCVGroupId            = "InspectionTypeCodeViolationGroup";
		private const string m_revCVGroupId             = "ReviewTypeCodeViolationGroup";

		private const string m_root_id = "";

		public CaseFilterCodeTypeManagerApplet() : base()
		{
		}

		/// <summary>
		/// Tree page that InitView displays. The grid controls and the modal filter group page used
		/// elsewhere are built from the same PagePath.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return this.PagePath+"/CaseFilterCodeTypeManagerTree.aspx";
			}
		}

        /// <summary>
        /// Key under which the id of the control that opened a popup is kept. Prefixing the applet
        /// instance id keeps two instances in one session from reading each other's source control.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId.ToString() + "_SOURCE";
            }
        }

		/// <summary>
		/// The base cleanup runs first, then every state key this applet writes is cleared,
		/// including the popup source key and the selected group key, so a fresh start finds no
		/// stale mode, node or group.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue("CurrentMode");
			this.ClearStateValue("ActionNodeId");
            this.ClearStateValue(SessionPopupSource);
			this.ClearStateValue(m_CurrentGroupKey);
			this.ClearStateValue("TypeKey");
			this.ClearStateValue("AddOrUpdate");
		}

		/// <summary>
		/// Registers the shared components in CompList, each only when its id is still missing, so
		/// a repeated call keeps the existing instances and whatever they have loaded. TypeKey is
		/// cleared before the base call. If the base fails, nothing is created and the base's
		/// result is returned. An exception is shown in an error box, and the result returned stays
		/// the base's.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result rslt = Result.Success;
			ClearStateValue("TypeKey");

			try
			{
				rslt = base.SetDefaultValues();
				if(rslt.IsSuccess)
				{
					//reset the group
					if(CompList.GetByID(m_GroupId) == null)
					{
						// NewComponent can yield null. A null component is simply not registered,
						// which is why every handler that fetches these ids checks for null before
						// use.
						IFilterGroup cvt = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent(
																					"Welririx.CDR.CodeEnforcement.FilterGroup", 
																					null,
																					CurrentUser);
						if(cvt != null)
							CompList.Add(cvt, m_GroupId);
					}

                    //case group filter group
                    if (CompList.GetByID(m_CCGroupId) == null)
                    {
                        IFilterGroup cvt = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent(
                                                                                    "Welririx.CDR.CodeEnforcement.FilterGroup",
                                                                                    null,
                                                                                    CurrentUser);
                        if (cvt != null)
                            CompList.Add(cvt, m_CCGroupId);
                    }

                    //hearing result filter group
                    if (CompList.GetByID(m_HRGroupId) == null)
                    {
                        IFilterGroup cvt = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent(
                                                                                     "Welririx.CDR.CodeEnforcement.FilterGroup",
                                                                                     null,
                                                                                     CurrentUser);
                        if (cvt != null)
                            CompList.Add(cvt, m_HRGroupId);
                    }
                    
                    //review result filter group
                    if (CompList.GetByID(m_RRGroupId) == null)
                    {
                        IFilterGroup cvt = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent(
                                                                                     "Welririx.CDR.CodeEnforcement.FilterGroup",
                                                                                     null,
                                                                                     CurrentUser);
                        if (cvt != null)
                            CompList.Add(cvt, m_RRGroupId);
                    }
                    
                    //inspection result filter group
                    if (CompList.GetByID(m_IRGroupId) == null)
                    {
                        IFilterGroup cvt = (IFilterGroup)Welririx.Core.ServerApplication.NewComponent(
                                                                                     "Welririx.CDR.CodeEnforcement.FilterGroup",
                                                                                     null,
                                                                                     CurrentUser);
                        if (cvt != null)
                            CompList.Add(cvt, m_IRGroupId);
                    }
                    
                    // One link collection per grid follows. LoadGrid, the add handlers and the
                    // delete handlers all fetch these same instances by id, so the data a grid
                    // shows and the data the handlers reload are one object.
                    if (CompList.GetByID(m_CaseTypeGroupLinkColl) == null)
					{
						ICaseTypeGroupLinkCollection link = (ICaseTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.CaseTypeGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_CaseTypeGroupLinkColl);
					}

					if (CompList.GetByID(m_CaseGroupGroupLinkColl) == null)
					{
						ICaseGroupGroupLinkCollection link = (ICaseGroupGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.CaseGroupGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_CaseGroupGroupLinkColl);
					}

					if (CompList.GetByID(m_ReviewTypeGroupLinkColl) == null)
					{
						IReviewTypeGroupLinkCollection link = (IReviewTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.ReviewTypeGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_ReviewTypeGroupLinkColl);
					}

					if (CompList.GetByID(m_ReviewResultGroupLinkColl) == null)
					{
						IReviewResultGroupLinkCollection link = (IReviewResultGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.ReviewResultGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_ReviewResultGroupLinkColl);
					}

					if (CompList.GetByID(m_InspectionTypeGroupLinkColl) == null)
					{
						IInspectionTypeGroupLinkCollection link = (IInspectionTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.InspectionTypeGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_InspectionTypeGroupLinkColl);
					}

					if (CompList.GetByID(m_InspectionResultGroupLinkColl) == null)
					{
						IInspectionResultGroupLinkCollection link = (IInspectionResultGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
							"Welririx.CDR.CodeEnforcement.InspectionResultGroupLinkCollection",
							null,
							CurrentUser);

						if (link != null)
							CompList.Add(link, m_InspectionResultGroupLinkColl);
					}

                    if (CompList.GetByID(m_HearingTypeGroupLinkColl) == null)
                    {
                        IHearingTypeGroupLinkCollection link = (IHearingTypeGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
                            "Welririx.CDR.CodeEnforcement.HearingTypeGroupLinkCollection",
                            null,
                            CurrentUser);

                        if (link != null)
                            CompList.Add(link, m_HearingTypeGroupLinkColl);
                    }

                    if (CompList.GetByID(m_HearingResultGroupLinkColl) == null)
                    {
                        IHearingResultGroupLinkCollection link = (IHearingResultGroupLinkCollection)Welririx.Core.ServerApplication.NewComponent(
                            "Welririx.CDR.CodeEnforcement.HearingResultGroupLinkCollection",
                            null,
                            CurrentUser);

                        if (link != null)
                            CompList.Add(link, m_HearingResultGroupLinkColl);
                    }
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Shows the tree page. The tree content itself is built by InitialLoad and by later
		/// LoadChildren calls.
		/// </summary>
		public override Result InitView()
		{
			return SetViewPage(this.PageUrl);
		}

		/// <summary>
		/// The base load runs first so the tree exists before roots are added. The four roots are
		/// then added in a fixed order, and each result is folded into rslt with the + operator, so
		/// a failure in one root does not stop the others.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result rslt = Result.Success;
			try
			{
				// Any result from this base call is combined with, not replaced by, the four root
				// results that follow.
				rslt = base.InitialLoad();//get the tree setup correctly first

                //case group filter group
                rslt = rslt + this.InitialFilterGroup("CC", "Case Type - Case Group", "none");

                //hearing result filter group
                rslt = rslt + this.InitialFilterGroup("HR", "Hearing - Result", "none");

                //review result filter group
                rslt = rslt + this.InitialFilterGroup("RR", "Review - Result", "none");
                
                //inspection result filter group
                rslt = rslt + this.InitialFilterGroup("IR", "Inspection - Result", "none");

			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Adds one category root with id "CAT_" + index + "Root", so "HR" gives "CAT_HRRoot", plus
		/// a context menu entry that runs OnCreateGroup on it. It then loads the FilterGroups whose
		/// GroupType matches the index, only to learn whether any exist. The returned result is the
		/// load's result, not the result of adding the node. An index other than CC, HR, IR or RR
		/// loads with an empty where clause.
		/// </summary>
		protected Result InitialFilterGroup(string RootNodeTextIndex, string DisplayText, string imageFile)
		{
			Result rslt = Result.Success;

			// The root id is what OnCreateGroupSave later tests with StartsWith to choose the new
			// group's type, and what LoadCategoryNode strips "CAT_" from. The "CAT_" prefix and
			// the two-letter code must therefore stay in this form.
			TreeNodeWeb tnw = new TreeNodeWeb("CAT_" + RootNodeTextIndex + "Root", DisplayText);
			tnw.IconUrl = "none";
			tnw.IsInitiallyExpanded = false;

			MenuCommand mcmd = new MenuCommand("Create a group", "OnCreateGroup");
			tnw.ContextMenu.Add(mcmd);
			
			// The root starts collapsed. Its children are filled on demand by LoadChildren, which
			// LoadCategoryNode answers.
			rslt = rslt + Page.AddCommand(new CmdAddRootTreeNode(m_treeId, tnw));

			
			// This collection is local and never registered in CompList; it serves only the
			// existence check below.
			IFilterGroupCollection rtType = (IFilterGroupCollection) NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser);
			if(rtType != null)
			{
				DBOperativeCollection whereClause = new DBOperativeCollection();

                // The index picks the GroupType filter. The same code-to-type pairs appear in
                // LoadCategoryNode, OnCreateGroupSave, OnConfirmDeleteGroup and OnModifyGroup, and
                // all of them must agree.
                if (RootNodeTextIndex == "CC")
                {
                    whereClause.Add(new IDOperativeByCommonID(
                        "CDR.CodeEnforcement",
                        "FilterGroup.GroupType",
                        ComparisonOperator.Eq,
                        CDRFilterCodeGroupType.CaseGroup));
                }
                else if (RootNodeTextIndex == "HR")
                {
                    whereClause.Add(new IDOperativeByCommonID(
                        "CDR.CodeEnforcement",
                        "FilterGroup.GroupType",
                        ComparisonOperator.Eq,
                        CDRFilterCodeGroupType.HearingResult));
                }
                else if (RootNodeTextIndex == "IR")
                {
                    whereClause.Add(new IDOperativeByCommonID(
                        "CDR.CodeEnforcement",
                        "FilterGroup.GroupType",
                        ComparisonOperator.Eq,
                        CDRFilterCodeGroupType.InspectionResult));
                }
                else if (RootNodeTextIndex == "RR")
                {
                    whereClause.Add(new IDOperativeByCommonID(
                        "CDR.CodeEnforcement",
                        "FilterGroup.GroupType",
                        ComparisonOperator.Eq,
                        CDRFilterCodeGroupType.ReviewResult));
                }

				rslt = rtType.Load(whereClause);
				// Only a successful load with no rows marks the root as having no more nodes. A
				// failed load leaves the root untouched and the failure is returned.
				if (rslt.IsSuccess && rslt.IsNoDataFound)
				{
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw.NodeId));
				}
			}
			return rslt;
		}

        /// <summary>
        /// Opens the review result code popup for the control that raised the event. The control's
        /// id is saved in session, and its current text seeds the popup's ReviewResult component as
        /// Code. OnResultPopupClosed later writes the chosen key back into that same control.
        /// </summary>
        public Result OnReviewResPopup()
        {
            Result rslt = Result.Success;

            // Saved before the popup opens because the close callback receives only the popup's
            // reply, not the id of the control that started it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // An empty control yields an empty Code on the filter component. The popup applet
            // decides what that means.
            String sCode = Converter.CastToString(GetControlValue(VContext.SourceID));

            // Create result code filter
            IReviewResult code = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult");
            code.Code = sCode;

            // The ReviewResult component is handed to the child applet as its argument.
            // OnResultPopupClosed is the callback shared with the inspection result popup.
            rslt = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseReviewResultCodePopupApplet", new EventDelegate(this.OnResultPopupClosed), code);

            return rslt;
        }

        /// <summary>
        /// Same flow as OnReviewResPopup, but for inspection result codes: it seeds an
        /// InspectionResult component and opens the inspection result popup applet with the shared
        /// close callback.
        /// </summary>
        public Result OnInspectionResPopup()
        {
            Result rslt = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            String sCode = Converter.CastToString(GetControlValue(VContext.SourceID));
            
            // Create result code filter
            IInspectionResult code = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult");
            code.Code = sCode;

            rslt = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionResultCodePopupApplet", new EventDelegate(this.OnResultPopupClosed), code);
            
            return rslt;
        }

        /// <summary>
        /// Shared close callback of both result-code popups. It acts only when the first argument
        /// is a GridState and a source control id is still in session. The id is removed before the
        /// write, so a second callback for the same popup finds nothing and returns Success. A null
        /// SelectedKey leaves the control unchanged; otherwise the key's string form is written and
        /// SetControlValue's result is returned.
        /// </summary>
        public Result OnResultPopupClosed(params object[] info)
        {
            Result rslt = Result.Success;

            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                String src = (String)VContext.Session[SessionPopupSource];
                // Removing the entry here also keeps a later popup from writing into this control
                // unless it stores its own source first.
                VContext.Session.Remove(SessionPopupSource);

                GridState state = info[0] as GridState;
                if (state.SelectedKey != null)
                {
                    rslt = this.SetControlValue(src, Converter.CastToString(state.SelectedKey));
                }
            }

            return rslt;
        }

        #region ---------------------------Grid Stuff---------------------------

		/// <summary>
		/// Framework hook for rows added in a grid. Each test looks for a collection name inside
		/// the grid's Bind string and runs that grid's add handler. The tests are separate ifs, not
		/// else-ifs, so if a Bind contained several names every matching handler would run and only
		/// the last result would be returned. Hearing type links are not listed here; they come
		/// through OnHearingTypePopupClosed.
		/// </summary>
		protected override Result AddGridRows(GridState grid)
		{
			Result rslt = Result.Success;

			// IndexOf is a plain substring test, so the Bind only has to contain the collection
			// name somewhere, for example after a prefix.
			if (grid.Bind.IndexOf(m_CaseTypeGroupLinkColl) > -1)
			{
				rslt = this.AddCaseTypeGroupLinkGridRow(grid);
			}
			if (grid.Bind.IndexOf(m_CaseGroupGroupLinkColl) > -1)
			{
				rslt = this.AddCaseGroupGroupLinkGridRow(grid);
            }
            if (grid.Bind.IndexOf(m_HearingResultGroupLinkColl) > -1)
            {
                rslt = this.AddCaseHearingResultGroupLinkGridRow(grid);
            }
            // The inspection type and review type handlers read the SelectedRows of the grid state
            // they receive, not its AddedRows. When reached from here, they add whatever rows this
            // grid state reports as selected.
            if (grid.Bind.IndexOf(m_InspectionTypeGroupLinkColl) > -1)
            {
                rslt = this.AddInspectionTypeGroupLinkGridRow(grid);
            }
            if (grid.Bind.IndexOf(m_InspectionResultGroupLinkColl) > -1)
            {
                rslt = this.AddInspectionResultGroupLinkGridRow(grid);
            }
            if (grid.Bind.IndexOf(m_ReviewTypeGroupLinkColl) > -1)
            {
                rslt = this.AddReviewTypeGroupLinkGridRow(grid);
            }
            if (grid.Bind.IndexOf(m_ReviewResultGroupLinkColl) > -1)
            {
                rslt = this.AddReviewResultGroupLinkGridRow(grid);
            }

            return rslt;
		}

		/// <summary>
		/// Reacts to the tree's acted-on node. For a "CODE_" leaf, it loads the FilterGroup named
		/// in the id, saves its key as the current group, loads that group's links into the
		/// matching shared collection, and swaps the matching grid control into
		/// "uccFilterCodeType". Any other node closes the grid. Problems are reported in message or
		/// error boxes, and nothing is returned to the caller.
		/// </summary>
		public void LoadGrid()
		{
			try 
			{
				Result rslt = Result.Success;
				
				// A missing or differently typed tree value makes this null, and the method then
				// does nothing at all.
				TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
				if(tree!=null)
				{
					//get the expression
					string nodeId = tree.ActionNodeId;
					// Root and group nodes have no grid. Only the leaf ids built by LoadGroupNode
					// go on to load links.
					if (nodeId.StartsWith("CODE_")) //load the Case/Inspection Type/Results grids
					{
						//get the name of the filter group
						string sGroupName = nodeId.Substring("CODE_".Length, nodeId.IndexOf("¯") - "CODE_".Length);
						
						//get the filter groups
						IFilterGroup fg = (IFilterGroup)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroup", CurrentUser);
						if (fg != null)
						{
							// The name is cut from between "CODE_" and the first ¯. For example,
							// "CODE_North¯ResultHR" gives Substring(5, 10 − 5) = "North". LoadByID
							// looks the group up by that name, so the scheme relies on group names
							// not containing ¯.
							fg.Name = sGroupName;

							// A lookup that succeeds with no rows means no group of that name
							// exists. It falls through to the "Invalid Group Name" message.
							rslt = fg.LoadByID();
							
							// On that message branch, the previously saved group key and the grid
							// currently shown are left as they were.
							if (rslt.IsSuccess && !rslt.IsNoDataFound)
							{
								// Saved for the add and delete handlers, which unbox it as an int
								// to stamp new links and to reload the collection by key.
								SaveStateValue(m_CurrentGroupKey, fg.FilterGroupKey);

								//set up where clause
								DBOperativeCollection whereClause = new DBOperativeCollection();

								//check to see if this belongs to Case Types\Case Groups variation
								if (nodeId.EndsWith("¯CaseTypeCC"))
								{
									//get the collection
									ICaseTypeGroupLinkCollection link = (ICaseTypeGroupLinkCollection)CompList.GetByID(m_CaseTypeGroupLinkColl);
									// The suffix tests in this chain must match the leaf ids that
									// LoadGroupNode builds. A leaf with any other suffix loads
									// nothing, yet still leaves the new group key saved.
									if (link != null)
									{
										// Cleared first because one collection instance is reused
										// for every group shown in this grid.
										link.Clear();
			
										// Links are selected by the group's name through the
										// FilterGroup path. The add and delete handlers reload by
										// group key instead.
										whereClause.Add(new IDOperativeByCommonID(
											"CDR.CodeEnforcement", 
											"CaseTypeGroupLink.FilterGroup.Name", 
											ComparisonOperator.Eq,
											sGroupName));
										
										//load it
										link.Load(whereClause);
										
										//load the appropriate ucc for "Case Type"
										SwapView("uccFilterCodeType", this.PagePath + "/CaseCaseTypeGroupGrid.ascx");
									}
									else
										OpenMessageBox("Unable to load CaseTypeGroupLinkCollection into the grid.");
								}
								else if (nodeId.EndsWith("¯CaseGroupCC"))
								{
                                    // Groups flagged ShowAllCode, shown with "(ALL)" in the tree,
                                    // get the blank message control instead of a link grid. This
                                    // applies to the Case Group leaf and to every Result leaf,
                                    // while the type leaves always show their grid.
                                    if (!fg.ShowAllCode)
                                    {
                                        //get the collection
                                        ICaseGroupGroupLinkCollection link = (ICaseGroupGroupLinkCollection)CompList.GetByID(m_CaseGroupGroupLinkColl);
                                        if (link != null)
                                        {
                                            link.Clear();

                                            whereClause.Add(new IDOperativeByCommonID(
                                                "CDR.CodeEnforcement",
                                                "CaseGroupGroupLink.FilterGroup.Name",
                                                ComparisonOperator.Eq,
                                                sGroupName));

                                            //load it
                                            link.Load(whereClause);

                                            //load the appropriate ucc for "Case Group"
                                            SwapView("uccFilterCodeType", this.PagePath + "/CaseCaseGroupGroupGrid.ascx");
                                        }
                                        else
                                            OpenMessageBox("Unable to load CaseGroupGroupLinkCollection into the grid.");
                                    }
                                    else //All
                                    {
                                        // The collection is not touched on this path, so it keeps
                                        // whatever it held before. The blank control does not
                                        // display it.
                                        SwapView("uccFilterCodeType", this.PagePath + "/CaseBlankMsg.ascx");
                                    }
                                }
								else if (nodeId.EndsWith("¯CaseHearingTypeHR"))
								{
									//get the collection
                                    IHearingTypeGroupLinkCollection link = (IHearingTypeGroupLinkCollection)CompList.GetByID(m_HearingTypeGroupLinkColl);
									// The hearing type collection is looked up under its own id,
									// separate from the hearing result collection used in the next
									// branch.
									if (link != null)
									{
										link.Clear();
			
										// The filter path names HearingTypeGroupLink, while the
										// collection id and the grid control carry a "Case"
										// prefix. Each string has to match its own target exactly.
										whereClause.Add(new IDOperativeByCommonID(
											"CDR.CodeEnforcement", 
                                            "HearingTypeGroupLink.FilterGroup.Name", 
											ComparisonOperator.Eq,
											sGroupName));
										
										//load it
										link.Load(whereClause);

                                        // The control path here must bind to the same collection
                                        // id that the hearing type delete and add handlers fetch.
                                        SwapView("uccFilterCodeType", this.PagePath + "/CaseHearingTypeGroupGrid.ascx");
									}
									else
										OpenMessageBox("Unable to load CaseHearingTypeGroupLinkCollection into the grid.");
								}
								else if (nodeId.EndsWith("¯ResultHR"))
								{
                                    // Same ShowAllCode rule as the case group leaf, applied to
                                    // hearing results.
                                    if (!fg.ShowAllCode)
                                    {
                                        //get the collection
                                        IHearingResultGroupLinkCollection link = (IHearingResultGroupLinkCollection)CompList.GetByID(m_HearingResultGroupLinkColl);
                                        if (link != null)
                                        {
                                            link.Clear();

                                            whereClause.Add(new IDOperativeByCommonID(
                                                "CDR.CodeEnforcement",
                                                "HearingResultGroupLink.FilterGroup.Name",
                                                ComparisonOperator.Eq,
                                                sGroupName));

                                            //load it
                                            link.Load(whereClause);

                                            SwapView("uccFilterCodeType", this.PagePath + "/CaseHearingResultGroupGrid.ascx");
                                        }
                                        else
                                            OpenMessageBox("Unable to load CaseHearingResultGroupLinkCollection into the grid.");
                                    }
                                    else //All
                                    {
                                        // An (ALL) hearing result group shows the blank control,
                                        // and its links are not loaded.
                                        SwapView("uccFilterCodeType", this.PagePath + "/CaseBlankMsg.ascx");
                                    }
								}
								else if (nodeId.EndsWith("¯InspectionTypeIR"))
								{
									//get the collection
									IInspectionTypeGroupLinkCollection link = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
									// Inspection type leaves always show their grid, whatever the
									// group's ShowAllCode flag.
									if (link != null)
									{
										link.Clear();
			
										// Filters inspection type links by the group name, as the
										// other branches do for their link types.
										whereClause.Add(new IDOperativeByCommonID(
											"CDR.CodeEnforcement", 
											"InspectionTypeGroupLink.FilterGroup.Name", 
											ComparisonOperator.Eq,
											sGroupName));
										
										//load it
										link.Load(whereClause);

										// The grid shown here is the one
										// OnDeleteInspectionTypeGroupLink and
										// AddInspectionTypeGroupLinkGridRow look for by the name
										// "grInspectionTypeGroupLink".
										SwapView("uccFilterCodeType", this.PagePath + "/CaseInspectionTypeGroupGrid.ascx");
									}
									else
										OpenMessageBox("Unable to load InspectionTypeGroupLinkCollection into the grid.");
								}
								else if (nodeId.EndsWith("¯ResultIR"))
								{
                                    // Same ShowAllCode rule, applied to inspection results.
                                    if (!fg.ShowAllCode)
                                    {
                                        //get the collection
                                        IInspectionResultGroupLinkCollection link = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                                        if (link != null)
                                        {
                                            link.Clear();

                                            whereClause.Add(new IDOperativeByCommonID(
                                                "CDR.CodeEnforcement",
                                                "InspectionResultGroupLink.FilterGroup.Name",
                                                ComparisonOperator.Eq,
                                                sGroupName));

                                            //load it
                                            link.Load(whereClause);

                                            // Grid for inspection result links. Its added rows
                                            // reach AddInspectionResultGroupLinkGridRow through
                                            // AddGridRows.
                                            SwapView("uccFilterCodeType", this.PagePath + "/CaseInspectionResultGroupGrid.ascx");
                                        }
                                        else
                                            OpenMessageBox("Unable to load InspectionResultGroupLinkCollection into the grid.");
                                    }
                                    else //All
                                    {
                                        SwapView("uccFilterCodeType", this.PagePath + "/CaseBlankMsg.ascx");
                                    }
								}
								else if (nodeId.EndsWith("¯ReviewTypeRR"))
								{
									//get the collection
									IReviewTypeGroupLinkCollection link = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
									// Review type leaves always show their grid, whatever the
									// group's ShowAllCode flag.
									if (link != null)
									{
										link.Clear();
			
										// Filters review type links by the group name.
										whereClause.Add(new IDOperativeByCommonID(
											"CDR.CodeEnforcement", 
											"ReviewTypeGroupLink.FilterGroup.Name", 
											ComparisonOperator.Eq,
											sGroupName));
										
										//load it
										link.Load(whereClause);

										SwapView("uccFilterCodeType", this.PagePath + "/CaseReviewTypeGroupGrid.ascx");
									}
									else
										OpenMessageBox("Unable to load ReviewTypeGroupLinkCollection into the grid.");
								}
								else if (nodeId.EndsWith("¯ResultRR"))
								{
                                    // Same ShowAllCode rule, applied to review results.
                                    if (!fg.ShowAllCode)
                                    {
                                        //get the collection
                                        IReviewResultGroupLinkCollection link = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                                        if (link != null)
                                        {
                                            link.Clear();

                                            whereClause.Add(new IDOperativeByCommonID(
                                                "CDR.CodeEnforcement",
                                                "ReviewResultGroupLink.FilterGroup.Name",
                                                ComparisonOperator.Eq,
                                                sGroupName));

                                            //load it
                                            link.Load(whereClause);

                                            // Grid for review result links. Its added rows reach
                                            // AddReviewResultGroupLinkGridRow through AddGridRows.
                                            SwapView("uccFilterCodeType", this.PagePath + "/CaseReviewResultGroupGrid.ascx");
                                        }
                                        else
                                            OpenMessageBox("Unable to load ReviewResultGroupLinkCollection into the grid.");
                                    }
                                    else //All
                                    {
                                        SwapView("uccFilterCodeType", this.PagePath + "/CaseBlankMsg.ascx");
                                    }
								}
							}
							else
							{
								// Reached when the name lookup fails or finds nothing.
								OpenMessageBox("Invalid Group Name.");
							}
						}
						else
						{
							OpenMessageBox("Unable to create filter group component.");
						}
					}
					else //load nothing
					{
						// Root and group nodes end here. CloseGrid also forgets the saved group
						// key, so the grid handlers report a missing group until a leaf is chosen
						// again.
						CloseGrid();
					}
				}
			}
			catch(Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Only asks for confirmation with a YES/NO box and returns the box's result. Deletion
		/// happens in OnConfirmDeleteGroup, which receives the answer.
		/// </summary>
		public Result OnDeleteGroup()
		{
			Result rslt = Result.Success;

			rslt = OpenMessageBox("Do you want to remove this group?", CmdShowMessageBox.MessageBoxType.YESNO,
																	   new EventDelegate( this.OnConfirmDeleteGroup),
																	   new CmdShowMessageBox.MessageBoxButton[] {CmdShowMessageBox.MessageBoxButton.NO});
			return rslt;
		}

		/// <summary>
		/// Runs after the confirmation box. Only an exact "Yes" in the first argument proceeds; an
		/// empty argument array or any other text does nothing and returns Success. The group named
		/// in the acted-on "GROUP_" node is loaded into the shared FilterGroup component. Its
		/// GroupType picks the root to refresh, and then the group is deleted.
		/// </summary>
		public Result OnConfirmDeleteGroup(params object[] obj)
		{
			Result rslt = Result.Success;

			try
			{
				// The comparison is case-sensitive, so it depends on the message box passing
				// exactly "Yes".
				if (obj.Length > 0 && Welririx.Core.Converter.CastToString(obj[0]).Equals("Yes"))
				{
					//get the component
					IFilterGroup oGroup = (IFilterGroup)CompList.GetByID(m_GroupId);

					// If SetDefaultValues did not register the shared group, nothing happens and
					// Success is returned.
					if (oGroup != null)
					{
						//get the key
						TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
						if(tree!=null)
						{
							string nodeId = tree.ActionNodeId;
							// For example, "GROUP_North¯HR": "GROUP_".Length is 6 and ¯ sits at
							// 11, so Substring(6, 5) = "North". The tree's acted-on node must be a
							// group node for this to parse.
							string sName = nodeId.Substring(("GROUP_".Length), nodeId.IndexOf("¯") - ("GROUP_".Length));

							oGroup.Name = sName;
							rslt = oGroup.LoadByID();
							if (rslt.IsSuccess && !rslt.IsNoDataFound)
							{
								// The root id is taken from the loaded GroupType before Delete is
								// called. A type outside the four leaves it empty, and
								// LoadChildren then rebuilds nothing.
								string sRootClient = "";
                                if (oGroup.GroupType == CDRFilterCodeGroupType.CaseGroup)
								{
									sRootClient = "CAT_CCRoot";
								}
                                else if (oGroup.GroupType == CDRFilterCodeGroupType.HearingResult)
								{
									sRootClient = "CAT_HRRoot";
								}
                                else if (oGroup.GroupType == CDRFilterCodeGroupType.InspectionResult)
								{
									sRootClient = "CAT_IRRoot";
								}
                                else if (oGroup.GroupType == CDRFilterCodeGroupType.ReviewResult)
								{
									sRootClient = "CAT_RRRoot";
								}

								// A failed Delete leaves the tree and grid as they are and returns
								// the failure.
								rslt = oGroup.Delete();
								if(rslt.IsSuccess)
								{
									// Reloading the root resets and rebuilds its group nodes, so
									// the deleted group's node disappears. The grid is closed
									// because it may be showing that group's links.
									LoadChildren(sRootClient);//update the tree
									CloseGrid();
								}
							}
							else
							{
								OpenMessageBox("Cannot load selected group.");
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Prepares the modal edit of a group. It loads the group named in the acted-on node into
		/// the shared FilterGroup component, saves the root id for its type as ActionNodeId and the
		/// mode as UPDATE, then opens the filter group page. OnCreateGroupSave reads both state
		/// values when the modal saves.
		/// </summary>
		public Result OnModifyGroup()
		{
			Result rslt = Result.Success;

			try
			{
				//get the component
				IFilterGroup oGroup = (IFilterGroup)CompList.GetByID(m_GroupId);

				if (oGroup != null)
				{
					//get the key
					TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
					if(tree!=null)
					{
						string nodeId = tree.ActionNodeId;
						// The name is parsed the same way as in OnConfirmDeleteGroup: the text
						// between "GROUP_" and the first ¯.
						string sName = nodeId.Substring(("GROUP_".Length), nodeId.IndexOf("¯") - ("GROUP_".Length));

						oGroup.Name = sName;
						// After this load the shared component holds the group's key.
						// OnCreateGroupSave compares that key against a same-named group to allow
						// keeping the name unchanged.
						rslt = oGroup.LoadByID();
						if (rslt.IsSuccess && !rslt.IsNoDataFound)
						{
							string sRootClient = "";
                            if (oGroup.GroupType == CDRFilterCodeGroupType.CaseGroup)
							{
								sRootClient = "CAT_CCRoot";
							}
                            else if (oGroup.GroupType == CDRFilterCodeGroupType.HearingResult)
							{
								sRootClient = "CAT_HRRoot";
							}
                            else if (oGroup.GroupType == CDRFilterCodeGroupType.InspectionResult)
							{
								sRootClient = "CAT_IRRoot";
							}
                            else if (oGroup.GroupType == CDRFilterCodeGroupType.ReviewResult)
							{
								sRootClient = "CAT_RRRoot";
							}
							// The root is stored, not the group node, so the save's LoadChildren
							// rebuilds the whole group list, and a renamed group gets a fresh node
							// id.
							SaveStateValue("ActionNodeId", sRootClient);

							SaveStateValue("CurrentMode", "UPDATE");
							// The window title is the only difference from the create path; both
							// open the same filter group page.
							rslt = OpenModalWindow(this.PagePath + "/CaseFilterCodeManagerFilterGroup.aspx", 450, 286, "Modify a Filter Group");
						}
						else
						{
							OpenMessageBox("Cannot load selected group.");
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return rslt;
		}

		/// <summary>
		/// Empties CompList before closing, so the next SetDefaultValues creates every shared
		/// component anew instead of reusing loaded ones.
		/// </summary>
		public Result OnFilterSetupClosed()
		{
			CompList.Clear();
			return CloseView();
		}

		/// <summary>
		/// Starts adding a group under the acted-on root. The shared FilterGroup is cleared so no
		/// data from an earlier group carries over, the root node id becomes ActionNodeId, and the
		/// mode becomes ADD. The modal page's save runs OnCreateGroupSave.
		/// </summary>
		public Result OnCreateGroup()
		{
			Result rslt = Result.Success;

			try
			{
				//get the component
				IFilterGroup oGroup = (IFilterGroup) CompList.GetByID(m_GroupId);

				if (oGroup != null)
				{
					// Clearing also drops any key left by an earlier modify. The add path below
					// therefore starts from an empty component.
					oGroup.Clear();

					//get the key
					TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
					if(tree!=null)
					{
						string ActionNodeId = tree.ActionNodeId;
						// The stored id is expected to be a "CAT_" root. OnCreateGroupSave chooses
						// the new group's type from its prefix and reloads this node afterwards.
						SaveStateValue("ActionNodeId", ActionNodeId);
						SaveStateValue("CurrentMode", "ADD");

						//open filtergroupapplet for enter group name
						rslt = OpenModalWindow(this.PagePath + "/CaseFilterCodeManagerFilterGroup.aspx", 450, 286, "Create a Filter Group");
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Save handler of the modal filter group page. It reads the mode and ActionNodeId stored
		/// by OnCreateGroup or OnModifyGroup, looks up any existing group with the shared
		/// component's Name through a second FilterGroup, and only then adds or updates. On
		/// success, the modal closes with a request to run LoadChildren on ActionNodeId, and the
		/// shared component is cleared. A name clash sets a validation message on ebGroupName
		/// instead and does not close the modal.
		/// </summary>
		public Result OnCreateGroupSave()
		{
			Result rslt = Result.Success;

			try
			{
				//get the component
				IFilterGroup oGroup  = (IFilterGroup)CompList.GetByID(m_GroupId);

				// If page validation fails or the shared group is missing, nothing is saved and
				// Success is returned.
				if(oGroup!=null && ValidatePageControls())
				{
					// Both values come from state written when the modal was opened. A mode other
					// than ADD or UPDATE, in any letter case, saves nothing.
					string ActionNodeId = Converter.CastToString(GetStateValue("ActionNodeId"));
					string sMode = Converter.CastToString(GetStateValue("CurrentMode"));

					// A separate component is used for the lookup so the shared one, which carries
					// the edited values, is not overwritten by the stored row.
					IFilterGroup cvq = (IFilterGroup)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroup", CurrentUser);
					if (cvq != null)
					{
						//get the component name to see if it has duplicates
						cvq.Name = oGroup.Name;
						// The outcome of this lookup decides both branches: no data means the name
						// is free.
						rslt = cvq.LoadByID();

						if (sMode.ToUpper() == "ADD")
						{
							// In ADD mode the name must be free. The GroupType comes from the root
							// that was acted on, so "CAT_IRRoot" gives InspectionResult. If
							// ActionNodeId matches none of the four prefixes, the GroupType is
							// left as it was.
							if (rslt.IsSuccess && rslt.IsNoDataFound)
							{
                                if (ActionNodeId.StartsWith("CAT_CCRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.CaseGroup;
                                }
                                else if (ActionNodeId.StartsWith("CAT_HRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.HearingResult;
                                }
                                else if (ActionNodeId.StartsWith("CAT_IRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.InspectionResult;
                                }
                                else if (ActionNodeId.StartsWith("CAT_RRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.ReviewResult;
                                }
								// Add stores the group under the type chosen above; that type
								// later decides which root lists it.
								rslt = oGroup.Add();

								if (rslt.IsSuccess)
								{
									// The modal closes asking the parent to run LoadChildren on
									// the root, and the new group's node then appears in the tree.
									rslt = CloseModalView("LoadChildren",ActionNodeId);
									oGroup.Clear();
								}
							}
							else if (!rslt.IsNoDataFound)
								SetValidationMessage("ebGroupName", "Duplicate group name found.");
						}
						else if (sMode.ToUpper() == "UPDATE")
						{
							// A failed lookup in UPDATE mode saves nothing and returns that
							// failure.
							if(rslt.IsSuccess)
							{
								// The name is acceptable when no group has it, or when the match
								// has the same key, meaning the group being edited keeps its own
								// name. For example, editing key 12 to a name already held by key
								// 15 fails this test and shows the duplicate message.
								if(rslt.IsNoDataFound || (!rslt.IsNoDataFound && cvq.FilterGroupKey == oGroup.FilterGroupKey))
								{
									rslt = oGroup.Update();
									if(rslt.IsSuccess)
									{
										rslt = CloseModalView("LoadChildren",ActionNodeId);
										oGroup.Clear();
									}	
								}
								else
								{
									if(!rslt.IsNoDataFound)
										SetValidationMessage("ebGroupName", "Duplicate group name found.");
								}
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Expands the tree's acted-on node by passing its id to LoadChildren. Roots list their
		/// groups, and groups list their two leaves.
		/// </summary>
		public void MakeTree()
		{
			try 
			{	
				TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
				if(tree!=null)
				{
					//get the expression
					string nodeId = tree.ActionNodeId;

					this.LoadChildren(nodeId);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}

		#endregion

		#region ---------------------------Tree Stuff---------------------------

		/// <summary>
		/// Dispatches on the id prefix. "CAT_" roots load their groups, "GROUP_" nodes load their
		/// leaves, and anything else, including "CODE_" leaves and an empty id, adds nothing.
		/// </summary>
		public void LoadChildren(string nodeId)
		{
			if (nodeId.StartsWith("CAT_"))
			{
				LoadCategoryNode(nodeId);
			}
			else if (nodeId.StartsWith("GROUP_"))
			{
				LoadGroupNode(nodeId);
			}
		}

		#endregion

		#region ------------------case type grid------------------

		/// <summary>
		/// Deletes the case type links whose keys the grid reports as deleted, for the group saved
		/// by LoadGrid. Each key is paired with the group key; the link is loaded, deleted and on
		/// success removed from the shared collection by primary key. Once rslt is a failure, the
		/// remaining keys are skipped. The collection is then reloaded by group key and the grid
		/// refreshed even after a failure, and the combined result is returned.
		/// </summary>
		public Result OnDeleteCaseTypeGroupLink()
		{
			Result rslt = Result.Success;
			try 
			{
				ICaseTypeGroupLinkCollection link = (ICaseTypeGroupLinkCollection)CompList.GetByID(m_CaseTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				// With no saved group, for example after CloseGrid, nothing is deleted and only a
				// message is shown.
				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					// The unboxing cast needs the stored value to be an int, as written from
					// FilterGroupKey in LoadGrid.
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					// This first instance only shows the component can be created; each deleted
					// key gets a fresh one inside the loop.
					ICaseTypeGroupLink oLink = (ICaseTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						//get the deleted keys
						GridState grid = (GridState)GetControlValueContaining("grCaseTypeGroupLink");//won't fail
						// An empty DeletedKeys list is returned as an error result rather than
						// treated as nothing to do.
						if (grid == null || grid.DeletedKeys.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
						}
						// Only the deletions the grid reports are processed. Rows still visible
						// are not compared against storage.
						foreach (object key in grid.DeletedKeys)
						{
							if (rslt.IsSuccess)
							{
								oLink = (ICaseTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeGroupLink", CurrentUser);
								oLink.FilterGroup.FilterGroupKey = iFilterKey;
								// Case type links are keyed by the group key plus the integer
								// CaseTypeKey, so the grid's deleted key is converted to an int.
								oLink.CaseType.CaseTypeKey = Converter.CastToInt(key);
						
								// Loading first confirms the link exists before Delete is called
								// on it.
								rslt = oLink.LoadByKey();
								if(rslt.IsSuccess && !rslt.IsNoDataFound)
								{

									rslt = oLink.Delete();
									if(rslt.IsSuccess)
									{
										// Removing the link here keeps the collection in step
										// before the full reload below.
										link.RemoveByKey(oLink.PrimaryKey);
									}
								}
								else if (rslt.IsNoDataFound)
								{
									// Shown once for each key that matches no stored link.
									OpenMessageBox("Cannot load selected link");
								}
							}
						}

						//refresh the form
						link.Clear();
						// Setting FilterGroup before Load scopes the reload to the saved group
						// key.
						link.FilterGroup = iFilterKey;
						rslt = rslt + link.Load();
						// The grid is refreshed from the reloaded collection, so rows whose delete
						// failed show again.
						grid.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Saves rows newly added in the case type grid as links of the current group. In each
		/// added row, the cell bound to a name ending ".CaseType" is checked: the case type must
		/// exist, looked up with LoadByID on its code, and must not already be linked. Accepted
		/// codes are added one by one, and later rows are skipped once rslt is a failure. The
		/// collection is reloaded and the grid refreshed only when at least one add was attempted,
		/// which b records.
		/// </summary>
		private Result AddCaseTypeGroupLinkGridRow(GridState grid)
		{
			Result rslt = Result.Success;

			bool b = false;
			try
			{
				// Resolves the full control id of the grid so validation messages attach to its
				// gcCaseType column, as "<grid>!gcCaseType". An empty name comes back if no
				// control value key ends with the short id.
				string sGridName = GetGridName("grCaseTypeGroupLink");
				string sValidation = sGridName + "!gcCaseType";

				ICaseTypeGroupLinkCollection link = (ICaseTypeGroupLinkCollection)CompList.GetByID(m_CaseTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					// Same int unboxing of the saved group key as in the delete handler.
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					ICaseTypeGroupLink oLink = (ICaseTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						GridState newrows = (GridState)GetControlValueContaining("grCaseTypeGroupLink");//won't fail
						// Having no added rows returns an error result.
						if (newrows == null || newrows.AddedRows.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
						}
						foreach (GridState.GridRow row in newrows.AddedRows)
						{
							if (rslt.IsSuccess)
							{
								oLink = (ICaseTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeGroupLink", CurrentUser);
								foreach (GridState.GridCell cell in row.Cells)
								{            
									string sBind = cell.Column.Bind;
									// Only the column whose Bind ends in ".CaseType" is examined.
									// Other cells in the row are ignored.
									if (sBind.EndsWith(".CaseType"))
									{
										//verify code type exists
										ICaseType oType = (ICaseType)NewComponent("Welririx.CDR.CodeEnforcement.CaseType", CurrentUser);
										// The cell value is cast directly to string, so the column
										// must hold text.
										oType.CaseType = (string)cell.Value;
										rslt = oType.LoadByID();
										if (rslt.IsSuccess && !rslt.IsNoDataFound)
										{
											//look for duplicates
											bool blnDuplicate = false;
											// Compares against the collection as last loaded. Rows
											// accepted earlier in this same call are not in it
											// until the reload at the end. The match ignores case
											// and surrounding spaces, so " abc" and "ABC" clash.
											foreach (ICaseTypeGroupLink link1 in link)
											{
												if (link1.CaseType.CaseType.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
												{
													blnDuplicate = true;
												}
											}
			
											if (!blnDuplicate)
											{
												oLink.FilterGroup.FilterGroupKey = iFilterKey;
												oLink.CaseType.CaseType = (string)cell.Value;
												rslt = oLink.Add();
												// Set right after the Add call whether or not it
												// succeeded, so the reload still runs after an
												// attempted add.
												b = true;
											}
											else
											{
												SetValidationMessage(sValidation, "Duplicate found.");
											}
										}
										else
                                        {
                                            // Reached when the case type lookup fails or finds no
                                            // row.
                                            SetValidationMessage(sValidation, "Invalid application type.");
										}
									}
								}
							}
						}

						// When every row was rejected, the collection and grid are left as they
						// were, and the validation messages stay visible.
						if (b)
						{
							//refresh the form
							link.Clear();
							link.FilterGroup = iFilterKey;
							rslt = rslt + link.Load();
							newrows.Refresh(true);
						}
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rslt;  
		}
		#endregion

		#region ------------------case group grid------------------

		/// <summary>
		/// Same delete flow as for case types. Case group links, however, are keyed by the group
		/// key and the case group's string Code, so each deleted key is converted to a string.
		/// </summary>
		public Result OnDeleteCaseGroupGroupLink()
		{
			Result rslt = Result.Success;
			try 
			{
				ICaseGroupGroupLinkCollection link = (ICaseGroupGroupLinkCollection)CompList.GetByID(m_CaseGroupGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					ICaseGroupGroupLink oLink = (ICaseGroupGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroupGroupLink", CurrentUser);
					if (oLink != null)
					{
						//get the deleted keys
						GridState grid = (GridState)GetControlValueContaining("grCaseGroupGroupLink");//won't fail
						if (grid == null || grid.DeletedKeys.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
						}
						foreach (object key in grid.DeletedKeys)
						{
							if (rslt.IsSuccess)
							{
								oLink = (ICaseGroupGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroupGroupLink", CurrentUser);
								oLink.FilterGroup.FilterGroupKey = iFilterKey;
								// The deleted key is taken as the case group code, not as a
								// numeric key.
								oLink.CaseGroup.Code = Converter.CastToString(key);
					
								rslt = oLink.LoadByKey();
								if(rslt.IsSuccess && !rslt.IsNoDataFound)
								{

									rslt = oLink.Delete();
									if(rslt.IsSuccess)
									{
										link.RemoveByKey(oLink.PrimaryKey);
									}
								}
								else if (rslt.IsNoDataFound)
								{
									OpenMessageBox("Cannot load selected link");
								}
							}
						}

						//refresh the form
						link.Clear();
						link.FilterGroup = iFilterKey;
						rslt = rslt + link.Load();
						grid.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Case group version of the add flow. The code cell is the one whose Bind ends in "Code",
		/// existence is checked with LoadByKey on a CaseGroup, and clashes are compared trimmed and
		/// upper-cased.
		/// </summary>
		private Result AddCaseGroupGroupLinkGridRow(GridState grid)
		{
			Result rslt = Result.Success;

			bool b = false;
			try
			{
				string sGridName = GetGridName("grCaseGroupGroupLink");
				string sValidation = sGridName + "!gcCaseGroup";

				ICaseGroupGroupLinkCollection link = (ICaseGroupGroupLinkCollection)CompList.GetByID(m_CaseGroupGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					ICaseGroupGroupLink oLink = (ICaseGroupGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroupGroupLink", CurrentUser);
					if (oLink != null)
					{
						GridState newrows = (GridState)GetControlValueContaining("grCaseGroupGroupLink");//won't fail
						if (newrows == null || newrows.AddedRows.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
						}
						foreach (GridState.GridRow row in newrows.AddedRows)
						{
							if (rslt.IsSuccess)
							{
								oLink = (ICaseGroupGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroupGroupLink", CurrentUser);
								foreach (GridState.GridCell cell in row.Cells)
								{            
									string sBind = cell.Column.Bind;
									if (sBind.EndsWith("Code"))
									{
										//verify code type exists
										ICaseGroup oType = (ICaseGroup)NewComponent("Welririx.CDR.CodeEnforcement.CaseGroup", CurrentUser);
										// The code must name an existing CaseGroup. Otherwise the
										// row gets the invalid type message on gcCaseGroup.
										oType.Code = (string)cell.Value;
										rslt = oType.LoadByKey();
										if (rslt.IsSuccess && !rslt.IsNoDataFound)
										{
											//look for duplicates
											bool blnDuplicate = false;
											foreach (ICaseGroupGroupLink link1 in link)
											{
												// The same case-insensitive, trimmed comparison as
												// the other code-based grids, applied to the linked
												// case group codes.
												if (link1.CaseGroup.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
												{
													blnDuplicate = true;
												}
											}
			
											if (!blnDuplicate)
											{
												oLink.FilterGroup.FilterGroupKey = iFilterKey;
												oLink.CaseGroup.Code = (string)cell.Value;
												rslt = oLink.Add();
												b = true;
											}
											else
											{
												SetValidationMessage(sValidation, "Duplicate found.");
											}
										}
										else
											SetValidationMessage(sValidation, "Invalid work type.");
									}
								}
							}
						}

						if (b)
						{
							//refresh the form
							link.Clear();
							link.FilterGroup = iFilterKey;
							rslt = rslt + link.Load();
							newrows.Refresh(true);
						}
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rslt;  
		}
		#endregion
        
        #region ------------------case hearing result popup------------------

        #region Hearing Type

        /// <summary>
        /// Opens the hearing type popup applet with the argument 1. OnHearingTypePopupClosed adds
        /// the returned key as a link. The source control id is stored in session, as the other
        /// popups do.
        /// </summary>
        public Result OnHearingTypePopup()
        {
            Result rslt = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            rslt = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseHearingTypePopupApplet", new EventDelegate(this.OnHearingTypePopupClosed), 1);

            return rslt;
        }

        /// <summary>
        /// Acts only when the popup replies with a string first argument, which is parsed as the
        /// hearing type key. Any other reply adds nothing and returns Success.
        /// </summary>
        public Result OnHearingTypePopupClosed(params object[] info)
        {
            Result rslt = Result.Success;
            if (info != null && info.Length > 0 && info[0] is String)
            {
                // The parsed key goes straight to the add handler, which applies its own range and
                // duplicate checks.
                int iTypeKey = Converter.CastToInt(info[0]);

                rslt = this.AddCaseHearingTypeGroupLinkGridRow(iTypeKey);
            }
            return rslt;
        }

        /// <summary>
        /// Deletes hearing type links for the keys the grHearingTypeGroupLink grid reports as
        /// deleted. Each key is an integer HearingTypeKey paired with the saved group key, and the
        /// flow otherwise matches the case type delete.
        /// </summary>
        public Result OnDeleteCaseHearingTypeGroupLink()
        {
            Result rslt = Result.Success;
            try
            {
                IHearingTypeGroupLinkCollection link = (IHearingTypeGroupLinkCollection)CompList.GetByID(m_HearingTypeGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingTypeGroupLink oLink = (IHearingTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingTypeGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        //get the deleted keys
                        GridState grid = (GridState)GetControlValueContaining("grHearingTypeGroupLink");//won't fail
                        if (grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        foreach (object key in grid.DeletedKeys)
                        {
                            if (rslt.IsSuccess)
                            {
                                oLink = (IHearingTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingTypeGroupLink", CurrentUser);
                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                // Hearing type links are keyed by the group key plus the integer
                                // HearingTypeKey.
                                oLink.HearingType.HearingTypeKey = Converter.CastToInt(key);
                                
                                rslt = oLink.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {

                                    rslt = oLink.Delete();
                                    if (rslt.IsSuccess)
                                    {
                                        link.RemoveByKey(oLink.PrimaryKey);
                                    }
                                }
                                else if (rslt.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        //refresh the form
                        link.Clear();
                        link.FilterGroup = iFilterKey;
                        rslt = rslt + link.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return rslt;
        }

        /// <summary>
        /// Adds one hearing type link from a key rather than from grid rows. Keys of 1 or less skip
        /// the add, but the collection is still reloaded and the grid refreshed. A key that is
        /// already linked shows a message box rather than a validation message. For example, with
        /// links for keys 4 and 9 loaded, key 9 is rejected and key 6 is added.
        /// </summary>
        private Result AddCaseHearingTypeGroupLinkGridRow(int key)
        {
            Result rslt = Result.Success;
            try
            {
                string sGridName = GetGridName("grHearingTypeGroupLink");
                string sValidation = sGridName + "!gcHearingType";

                IHearingTypeGroupLinkCollection link = (IHearingTypeGroupLinkCollection)CompList.GetByID(m_HearingTypeGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingTypeGroupLink oLink = (IHearingTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingTypeGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        GridState newrows = (GridState)GetControlValueContaining("grHearingTypeGroupLink");//won't fail
                        // Only the grid's presence is required, for the refresh. Its added rows
                        // are not read here.
                        if (newrows == null)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid");
                        }

                        // see if key is a valid record key
                        if (key > 1)
                        {
                            //look for duplicates
                            bool blnDuplicate = false;
                            // Duplicates are found by comparing integer keys against the loaded
                            // collection.
                            foreach (IHearingTypeGroupLink link1 in link)
                            {
                                if (link1.HearingType.HearingTypeKey == key)
                                {
                                    blnDuplicate = true;
                                }
                            }

                            if (!blnDuplicate)
                            {
                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                oLink.HearingType.HearingTypeKey = key;
                                rslt = oLink.Add();
                            }
                            else
                            {
                                // A duplicate still leads to the reload and refresh below.
                                OpenMessageBox("Duplicate found.");
                            }
                        }

                        //refresh the form
                        link.Clear();
                        // The reload runs on every path that reaches here, including a skipped or
                        // rejected key.
                        link.FilterGroup = iFilterKey;
                        rslt = rslt + link.Load();
                        newrows.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return rslt;
        }
        #endregion

        #region Hearing Result

        /// <summary>
        /// Deletes hearing result links for the keys the grCaseHearingResultGroupLink grid reports
        /// as deleted. Each key is a string result Code paired with the saved group key.
        /// </summary>
        public Result OnDeleteCaseHearingResultGroupLink()
        {
            Result rslt = Result.Success;
            try
            {
                IHearingResultGroupLinkCollection link = (IHearingResultGroupLinkCollection)CompList.GetByID(m_HearingResultGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingResultGroupLink oLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingResultGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        //get the deleted keys
                        GridState grid = (GridState)GetControlValueContaining("grCaseHearingResultGroupLink");//won't fail
                        if (grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        foreach (object key in grid.DeletedKeys)
                        {
                            if (rslt.IsSuccess)
                            {
                                oLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingResultGroupLink", CurrentUser);
                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                // Hearing result links are keyed by the group key plus the
                                // result's string Code.
                                oLink.HearingResult.Code = Converter.CastToString(key);

                                rslt = oLink.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {

                                    rslt = oLink.Delete();
                                    if (rslt.IsSuccess)
                                    {
                                        link.RemoveByKey(oLink.PrimaryKey);
                                    }
                                }
                                else if (rslt.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        //refresh the form
                        link.Clear();
                        link.FilterGroup = iFilterKey;
                        rslt = rslt + link.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return rslt;
        }

        /// <summary>
        /// Hearing result version of the add flow. The cell bound to a name ending "Code" must name
        /// an existing CaseHearingResult, looked up with LoadByKey, and not already be linked.
        /// Messages attach to gcCaseHearingResult, and the reload runs only if an add was
        /// attempted.
        /// </summary>
        private Result AddCaseHearingResultGroupLinkGridRow(GridState grid)
        {
            Result rslt = Result.Success;

            bool b = false;
            try
            {
                string sGridName = GetGridName("grCaseHearingResultGroupLink");
                string sValidation = sGridName + "!gcCaseHearingResult";

                IHearingResultGroupLinkCollection link = (IHearingResultGroupLinkCollection)CompList.GetByID(m_HearingResultGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingResultGroupLink oLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingResultGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        GridState newrows = (GridState)GetControlValueContaining("grCaseHearingResultGroupLink");//won't fail
                        if (newrows == null || newrows.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        foreach (GridState.GridRow row in newrows.AddedRows)
                        {
                            if (rslt.IsSuccess)
                            {
                                oLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.HearingResultGroupLink", CurrentUser);
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBind = cell.Column.Bind;
                                    if (sBind.EndsWith("Code"))
                                    {
                                        //verify code type exists
                                        ICaseHearingResult oType = (ICaseHearingResult)NewComponent("Welririx.CDR.CodeEnforcement.CaseHearingResult", CurrentUser);
                                        // The code is checked against CaseHearingResult, while the
                                        // link stores it on its HearingResult member.
                                        oType.Code = (string)cell.Value;
                                        rslt = oType.LoadByKey();
                                        if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                        {
                                            //look for duplicates
                                            bool blnDuplicate = false;
                                            foreach (IHearingResultGroupLink link1 in link)
                                            {
                                                if (link1.HearingResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    blnDuplicate = true;
                                                }
                                            }

                                            if (!blnDuplicate)
                                            {
                                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                                oLink.HearingResult.Code = (string)cell.Value;
                                                rslt = oLink.Add();
                                                b = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sValidation, "Duplicate found.");
                                            }
                                        }
                                        else
                                            SetValidationMessage(sValidation, "Invalid hearing result.");
                                    }
                                }
                            }
                        }

                        if (b)
                        {
                            //refresh the form
                            link.Clear();
                            link.FilterGroup = iFilterKey;
                            rslt = rslt + link.Load();
                            newrows.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return rslt;
        }
        #endregion
        
        #endregion

        #region ------------------inspection grid popup------------------

        #region Inspection Type

        /// <summary>
        /// Opens the inspection type popup applet with the arguments true and 1. The close handler
        /// adds the rows selected there as links.
        /// </summary>
        public Result OnInspectionTypePopup()
        {
            Result rslt = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            rslt = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionTypePopupApplet", new EventDelegate(this.OnInspectionTypePopupClosed), true, 1);

            return rslt;
        }
        
        /// <summary>
        /// Only a GridState reply with at least one selected row leads to an add. The popup's
        /// state, not the page grid, supplies the rows.
        /// </summary>
        public Result OnInspectionTypePopupClosed(params object[] info)
        {
            Result rslt = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState state = (GridState)info[0];
                if (state.SelectedRows.Count > 0)
                {
                    rslt = this.AddInspectionTypeGroupLinkGridRow(state);
                }
            }
            return rslt;
        }

        /// <summary>
        /// Deletes inspection type links for the keys the grInspectionTypeGroupLink grid reports as
        /// deleted. Each key is an integer CaseInspTypeKey paired with the saved group key.
        /// </summary>
        public Result OnDeleteInspectionTypeGroupLink()
        {
            Result rslt = Result.Success;
            try 
			{
				IInspectionTypeGroupLinkCollection link = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IInspectionTypeGroupLink oLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						//get the deleted keys
						GridState grid = (GridState)GetControlValueContaining("grInspectionTypeGroupLink");//won't fail
						if (grid == null || grid.DeletedKeys.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
						}
						foreach (object key in grid.DeletedKeys)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeGroupLink", CurrentUser);
								oLink.FilterGroup.FilterGroupKey = iFilterKey;
								// Inspection type links are keyed by the group key plus the
								// integer CaseInspTypeKey.
								oLink.InspectionType.CaseInspTypeKey = Converter.CastToInt(key);
						
								rslt = oLink.LoadByKey();
								if(rslt.IsSuccess && !rslt.IsNoDataFound)
								{

									rslt = oLink.Delete();
									if(rslt.IsSuccess)
									{
										link.RemoveByKey(oLink.PrimaryKey);
									}
								}
								else if (rslt.IsNoDataFound)
								{
									OpenMessageBox("Cannot load selected link");
								}
							}
						}

						//refresh the form
						link.Clear();
						link.FilterGroup = iFilterKey;
						rslt = rslt + link.Load();
						grid.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
        }

        /// <summary>
        /// Adds inspection type links for the rows selected in the popup's GridState, passed in as
        /// grid. The page grid fetched as newrows is only refreshed. Each key cell is parsed as an
        /// int and must load as an InspectionType, and duplicates are compared by key. Unlike the
        /// AddedRows handlers, messages go to message boxes, and the reload always runs, even if
        /// nothing was added.
        /// </summary>
        private Result AddInspectionTypeGroupLinkGridRow(GridState grid)
		{
			Result rslt = Result.Success;

			try
			{
				string sGridName = GetGridName("grInspectionTypeGroupLink");
				string sValidation = sGridName + "!gcInspectionType";

				IInspectionTypeGroupLinkCollection link = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IInspectionTypeGroupLink oLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						// The page grid is fetched only for its refresh at the end; a missing grid
						// returns an error before anything is added.
						GridState newrows = (GridState)GetControlValueContaining("grInspectionTypeGroupLink");//won't fail
						if (newrows == null)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid");
						}

						// Iterates the popup's selection. Each selected row is added in turn until
						// a call fails.
						foreach (GridState.GridRow row in grid.SelectedRows)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionTypeGroupLink", CurrentUser);
								foreach (GridState.GridCell cell in row.Cells)
								{            
									string sBind = cell.Column.Bind;
									// Only the column whose Bind ends in "CaseInspTypeKey" is read
									// from each selected row.
									if (sBind.EndsWith("CaseInspTypeKey"))
									{
										//verify code type exists
										IInspectionType oType = (IInspectionType)NewComponent("Welririx.CDR.CodeEnforcement.InspectionType", CurrentUser);
										// The cell value goes through Converter.CastToInt, so the
										// key column may hold text or a number.
										oType.CaseInspTypeKey = Converter.CastToInt(cell.Value);
										rslt = oType.LoadByKey();
										if (rslt.IsSuccess && !rslt.IsNoDataFound)
										{
											//look for duplicates
											bool blnDuplicate = false;
											foreach (IInspectionTypeGroupLink link1 in link)
											{
												// Duplicates are detected by integer key against the
												// collection as last loaded.
												if (link1.InspectionType.CaseInspTypeKey == oType.CaseInspTypeKey)
												{
													blnDuplicate = true;
												}
											}
			
											if (!blnDuplicate)
											{
												oLink.FilterGroup.FilterGroupKey = iFilterKey;
												oLink.InspectionType.CaseInspTypeKey = oType.CaseInspTypeKey;
												rslt = oLink.Add();
											}
											else
											{
												OpenMessageBox("Duplicate found.");
											}
										}
										else
											OpenMessageBox("Invalid Inspection type.");
									}
								}
							}
						}

							//refresh the form
							link.Clear();
							// The reload and refresh run whether or not any row was added.
							link.FilterGroup = iFilterKey;
							rslt = rslt + link.Load();
							newrows.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rslt;
		}

        #endregion

        #region Inspection Result

        /// <summary>
        /// Deletes inspection result links for the keys the grInspectionResultGroupLink grid
        /// reports as deleted. Each key is a string result Code paired with the saved group key.
        /// </summary>
        public Result OnDeleteInspectionResultGroupLink()
		{
			Result rslt = Result.Success;
			try 
			{
				IInspectionResultGroupLinkCollection link = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IInspectionResultGroupLink oLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResultGroupLink", CurrentUser);
					if (oLink != null)
					{
						//get the deleted keys
						GridState grid = (GridState)GetControlValueContaining("grInspectionResultGroupLink");//won't fail
						if (grid == null || grid.DeletedKeys.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
						}
						foreach (object key in grid.DeletedKeys)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResultGroupLink", CurrentUser);
								oLink.FilterGroup.FilterGroupKey = iFilterKey;
								// Inspection result links are keyed by the group key plus the
								// result's string Code.
								oLink.InspectionResult.Code = Converter.CastToString(key);
						
								rslt = oLink.LoadByKey();
								if(rslt.IsSuccess && !rslt.IsNoDataFound)
								{

									rslt = oLink.Delete();
									if(rslt.IsSuccess)
									{
										link.RemoveByKey(oLink.PrimaryKey);
									}
								}
								else if (rslt.IsNoDataFound)
								{
									OpenMessageBox("Cannot load selected link");
								}
							}
						}

						//refresh the form
						link.Clear();
						link.FilterGroup = iFilterKey;
						rslt = rslt + link.Load();
						grid.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Inspection result version of the add flow. The cell bound to a name ending "Result.Code"
		/// must name an existing InspectionResult and not already be linked. Messages attach to
		/// gcInspectionResult, and the reload runs only if an add was attempted.
		/// </summary>
		private Result AddInspectionResultGroupLinkGridRow(GridState grid)
		{
			Result rslt = Result.Success;

			bool b = false;
			try
			{
				string sGridName = GetGridName("grInspectionResultGroupLink");
				string sValidation = sGridName + "!gcInspectionResult";

				IInspectionResultGroupLinkCollection link = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IInspectionResultGroupLink oLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResultGroupLink", CurrentUser);
					if (oLink != null)
					{
						GridState newrows = (GridState)GetControlValueContaining("grInspectionResultGroupLink");//won't fail
						if (newrows == null || newrows.AddedRows.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
						}
						foreach (GridState.GridRow row in newrows.AddedRows)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResultGroupLink", CurrentUser);
								foreach (GridState.GridCell cell in row.Cells)
								{            
									string sBind = cell.Column.Bind;
									// The longer "Result.Code" suffix picks the inspection result
									// code column, so a column ending in a different ...Code is
									// not read as the code.
									if (sBind.EndsWith("Result.Code"))
									{
										//verify code type exists
										IInspectionResult oType = (IInspectionResult)NewComponent("Welririx.CDR.CodeEnforcement.InspectionResult", CurrentUser);
										oType.Code = (string)cell.Value;
										rslt = oType.LoadByKey();
										if (rslt.IsSuccess && !rslt.IsNoDataFound)
										{
											//look for duplicates
											bool blnDuplicate = false;
											foreach (IInspectionResultGroupLink link1 in link)
											{
												// Compared after trimming and upper-casing, as in
												// the other code-based grids.
												if (link1.InspectionResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
												{
													blnDuplicate = true;
												}
											}
			
											if (!blnDuplicate)
											{
												oLink.FilterGroup.FilterGroupKey = iFilterKey;
												oLink.InspectionResult.Code = (string)cell.Value;
												rslt = oLink.Add();
												b = true;
											}
											else
											{
												SetValidationMessage(sValidation, "Duplicate found.");
											}
										}
										else
											SetValidationMessage(sValidation, "Invalid inspection result.");
									}
								}
							}
						}

						if (b)
						{
							//refresh the form
							link.Clear();
							link.FilterGroup = iFilterKey;
							rslt = rslt + link.Load();
							newrows.Refresh(true);
						}
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rslt;
		}

        #endregion

        #endregion

        #region ------------------review grid popup------------------
        #region Review Type

        /// <summary>
        /// Opens the review type popup applet with the arguments true and 1. The close handler adds
        /// the rows selected there as links.
        /// </summary>
        public Result OnReviewTypePopup()
        {
            Result rslt = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // The same argument pattern is passed as in the inspection type popup.
            rslt = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseReviewTypePopupApplet", new EventDelegate(this.OnReviewTypePopupClosed), true, 1);

            return rslt;
        }
        
        /// <summary>
        /// Only a GridState reply with at least one selected row leads to an add, and the popup's
        /// selection supplies the rows.
        /// </summary>
        public Result OnReviewTypePopupClosed(params object[] info)
        {
            Result rslt = Result.Success;
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState state = (GridState)info[0];
                if (state.SelectedRows.Count > 0)
                {
                    rslt = this.AddReviewTypeGroupLinkGridRow(state);
                }
            }
            return rslt;
        }
		
		/// <summary>
		/// Deletes review type links for the keys the grReviewTypeGroupLink grid reports as
		/// deleted. Each key is an integer ReviewTypeKey paired with the saved group key.
		/// </summary>
		public Result OnDeleteReviewTypeGroupLink()
		{
			Result rslt = Result.Success;
			try 
			{
				IReviewTypeGroupLinkCollection link = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IReviewTypeGroupLink oLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						//get the deleted keys
						GridState grid = (GridState)GetControlValueContaining("grReviewTypeGroupLink");//won't fail
						if (grid == null || grid.DeletedKeys.Count == 0)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
						}
						foreach (object key in grid.DeletedKeys)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeGroupLink", CurrentUser);
								oLink.FilterGroup.FilterGroupKey = iFilterKey;
								// Review type links are keyed by the group key plus the integer
								// ReviewTypeKey.
								oLink.ReviewType.ReviewTypeKey = Converter.CastToInt(key);
						
								rslt = oLink.LoadByKey();
								if(rslt.IsSuccess && !rslt.IsNoDataFound)
								{

									rslt = oLink.Delete();
									if(rslt.IsSuccess)
									{
										link.RemoveByKey(oLink.PrimaryKey);
									}
								}
								else if (rslt.IsNoDataFound)
								{
									OpenMessageBox("Cannot load selected link");
								}
							}
						}

						//refresh the form
						link.Clear();
						link.FilterGroup = iFilterKey;
						rslt = rslt + link.Load();
						grid.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Adds review type links for the rows selected in the popup's GridState. Each cell bound
		/// to a name ending "ReviewTypeKey" is parsed as an int, must load as a ReviewType, and
		/// must not already be linked. Messages go to message boxes, and the reload and refresh
		/// always run.
		/// </summary>
		private Result AddReviewTypeGroupLinkGridRow(GridState grid)
		{
			Result rslt = Result.Success;

			try
			{
				string sGridName = GetGridName("grReviewTypeGroupLink");
				string sValidation = sGridName + "!gcReviewType";

				IReviewTypeGroupLinkCollection link = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
				//ensure that these are found, the base system isn't in trouble until this case
				if(link == null)
					return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

				if (GetStateValue(m_CurrentGroupKey) != null)
				{
					int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

					IReviewTypeGroupLink oLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeGroupLink", CurrentUser);
					if (oLink != null)
					{
						GridState newrows = (GridState)GetControlValueContaining("grReviewTypeGroupLink");//won't fail
						if (newrows == null)
						{
							return new Result(100, ResultSeverity.Error, "Could not find grid");
						}

						// Rows come from the popup's selection, not from the page grid fetched
						// above.
						foreach (GridState.GridRow row in grid.SelectedRows)
						{
							if (rslt.IsSuccess)
							{
								oLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewTypeGroupLink", CurrentUser);
								foreach (GridState.GridCell cell in row.Cells)
								{            
									string sBind = cell.Column.Bind;
									// Only the column whose Bind ends in "ReviewTypeKey" is
									// examined in each selected row.
									if (sBind.EndsWith("ReviewTypeKey"))
									{
										//verify code type exists
										IReviewType oType = (IReviewType)NewComponent("Welririx.CDR.CodeEnforcement.ReviewType", CurrentUser);
										oType.ReviewTypeKey = Converter.CastToInt(cell.Value);
										rslt = oType.LoadByKey();
										if (rslt.IsSuccess && !rslt.IsNoDataFound)
										{
											//look for duplicates
											bool blnDuplicate = false;
											foreach (IReviewTypeGroupLink link1 in link)
											{
												// Duplicates are detected by integer key against the
												// loaded collection.
												if (link1.ReviewType.ReviewTypeKey == oType.ReviewTypeKey)
												{
													blnDuplicate = true;
												}
											}
			
											if (!blnDuplicate)
											{
												oLink.FilterGroup.FilterGroupKey = iFilterKey;
												oLink.ReviewType.ReviewTypeKey = oType.ReviewTypeKey;
												rslt = oLink.Add();
											}
											else
											{
												OpenMessageBox("Duplicate found.");
											}
										}
										else
											OpenMessageBox("Invalid review type.");
									}
								}
							}
						}

							//refresh the form
							link.Clear();
							// The reload runs even when every selected row was rejected.
							link.FilterGroup = iFilterKey;
							rslt = rslt + link.Load();
							newrows.Refresh(true);
					}
				}
				else
				{
					OpenMessageBox("Cannot find selected group key");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return rslt;
		}

        #endregion

        #region Review Result

        /// <summary>
        /// Deletes review result links for the keys the grReviewResultGroupLink grid reports as
        /// deleted. Each key is a string result Code paired with the saved group key.
        /// </summary>
        public Result OnDeleteReviewResultGroupLink()
        {
            Result rslt = Result.Success;

            try
            {
                IReviewResultGroupLinkCollection link = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink oLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResultGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        //get the deleted keys
                        GridState grid = (GridState)GetControlValueContaining("grReviewResultGroupLink");//won't fail
                        if (grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        foreach (object key in grid.DeletedKeys)
                        {
                            if (rslt.IsSuccess)
                            {
                                oLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResultGroupLink", CurrentUser);
                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                // Review result links are keyed by the group key plus the result's
                                // string Code.
                                oLink.ReviewResult.Code = Converter.CastToString(key);

                                rslt = oLink.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {

                                    rslt = oLink.Delete();
                                    if (rslt.IsSuccess)
                                    {
                                        link.RemoveByKey(oLink.PrimaryKey);
                                    }
                                }
                                else if (rslt.IsNoDataFound)
                                {
                                    OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        //refresh the form
                        link.Clear();
                        link.FilterGroup = iFilterKey;
                        rslt = rslt + link.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return rslt;
        }

        /// <summary>
        /// Review result version of the add flow. The cell bound to a name ending "Result.Code"
        /// must name an existing ReviewResult and not already be linked. Messages attach to
        /// gcReviewResult, and the reload runs only if an add was attempted.
        /// </summary>
        private Result AddReviewResultGroupLinkGridRow(GridState grid)
        {
            Result rslt = Result.Success;

            bool b = false;
            try
            {
                string sGridName = GetGridName("grReviewResultGroupLink");
                string sValidation = sGridName + "!gcReviewResult";

                IReviewResultGroupLinkCollection link = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                //ensure that these are found, the base system isn't in trouble until this case
                if (link == null)
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");

                if (GetStateValue(m_CurrentGroupKey) != null)
                {
                    int iFilterKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink oLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResultGroupLink", CurrentUser);
                    if (oLink != null)
                    {
                        GridState newrows = (GridState)GetControlValueContaining("grReviewResultGroupLink");//won't fail
                        if (newrows == null || newrows.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }
                        foreach (GridState.GridRow row in newrows.AddedRows)
                        {
                            if (rslt.IsSuccess)
                            {
                                oLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResultGroupLink", CurrentUser);
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBind = cell.Column.Bind;
                                    // The "Result.Code" suffix picks the review result code
                                    // column.
                                    if (sBind.EndsWith("Result.Code"))
                                    {
                                        //verify code type exists
                                        IReviewResult oType = (IReviewResult)NewComponent("Welririx.CDR.CodeEnforcement.ReviewResult", CurrentUser);
                                        oType.Code = (string)cell.Value;
                                        rslt = oType.LoadByKey();
                                        if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                        {
                                            //look for duplicates
                                            bool blnDuplicate = false;
                                            foreach (IReviewResultGroupLink link1 in link)
                                            {
                                                // Compared after trimming and upper-casing against
                                                // the collection as last loaded.
                                                if (link1.ReviewResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    blnDuplicate = true;
                                                }
                                            }

                                            if (!blnDuplicate)
                                            {
                                                oLink.FilterGroup.FilterGroupKey = iFilterKey;
                                                oLink.ReviewResult.Code = (string)cell.Value;
                                                rslt = oLink.Add();
                                                b = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sValidation, "Duplicate found.");
                                            }
                                        }
                                        else
                                            SetValidationMessage(sValidation, "Invalid review result.");
                                    }
                                }
                            }
                        }

                        if (b)
                        {
                            //refresh the form
                            link.Clear();
                            link.FilterGroup = iFilterKey;
                            rslt = rslt + link.Load();
                            newrows.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return rslt;
        }

        #endregion

		#endregion

		#region ---------------------------Support Procedures---------------------------
		/// <summary>
		/// Forgets the current group and removes the grid control from "uccFilterCodeType". A
		/// ResultException from either call is swallowed; other exceptions reach the caller.
		/// </summary>
		private void CloseGrid()
		{
			try
			{
				// Cleared first, so the group key is gone even if the view swap throws.
				ClearStateValue(m_CurrentGroupKey);
				SwapView("uccFilterCodeType", null);
				//on this web page, the default view must replace this view
			}
			catch (ResultException)
			{

			}
		}

		/// <summary>
		/// Rebuilds a root's children. The node is reset first; then the groups of the root's type
		/// are loaded sorted by name, and each becomes a "GROUP_&lt;name&gt;¯&lt;xx&gt;" node with
		/// Delete and Modify menu entries. The result of the load is returned, and an exception is
		/// shown in an error box.
		/// </summary>
		private Result LoadCategoryNode(string nodeId)
		{
			Result rslt = Result.Success;

			// Issued before the try block, so the reset is sent even if loading the groups later
			// fails.
			Page.AddCommand(new CmdResetNode(m_treeId, nodeId));

			try 
			{
				IFilterGroupCollection gc = (IFilterGroupCollection)NewComponent("Welririx.CDR.CodeEnforcement.FilterGroupCollection", CurrentUser);
				DBOperativeCollection whereClause = new DBOperativeCollection();
				if(gc != null)
				{
					// Cuts the four-character "CAT_" prefix. For example, "CAT_RRRoot" gives
					// "RRRoot", which upper-cases to "RRROOT" and selects the "¯RR" suffix and the
					// ReviewResult filter.
					string sGroup  = nodeId.Substring(4, nodeId.Length - 4);

					string sGroupValue = "";
					// Any other root name adds no type filter and no suffix.
					switch (sGroup.ToUpper())
					{
						case "CCROOT":
							sGroupValue = "¯CC";
                            //Get only groups of type 3 (Case Type/Case Group)
                            whereClause.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "FilterGroup.GroupType",
                                ComparisonOperator.Eq,
                                CDRFilterCodeGroupType.CaseGroup));
							break;
						case "HRROOT":
                            sGroupValue = "¯HR";
                            //Get only groups of type 7 (Hearing Type/Result)
                            whereClause.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "FilterGroup.GroupType",
                                ComparisonOperator.Eq,
                                CDRFilterCodeGroupType.HearingResult));
							break;
                        case "RRROOT":
                            sGroupValue = "¯RR";
                            //Get only groups of type 6 (Review Type/Result)
                            whereClause.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "FilterGroup.GroupType",
                                ComparisonOperator.Eq,
                                CDRFilterCodeGroupType.ReviewResult));
                            break;
                        case "IRROOT":
                            sGroupValue = "¯IR";
                            //Get only groups of type 5 (Inspection Type/Result)
                            whereClause.Add(new IDOperativeByCommonID(
                                "CDR.CodeEnforcement",
                                "FilterGroup.GroupType",
                                ComparisonOperator.Eq,
                                CDRFilterCodeGroupType.InspectionResult));
							break;
						default:
							break;
					}
					
					// Groups are sorted by name, so siblings under a root appear in name order.
					DBOperativeCollection sortClause = new DBOperativeCollection();
					sortClause.Add(new IDOperativeByCommonID(
						"CDR.CodeEnforcement",
						"FilterGroup.Name"));

					// The first argument is passed as null; only the where and sort clauses shape
					// the load.
					rslt = gc.Load(null, whereClause, sortClause);
					if (rslt.IsSuccess && !rslt.IsNoDataFound)
					{
						foreach (IFilterGroup cv in gc)
						{
							string s = cv.Name;
							// " (ALL)" is added to the shown text only. The node id keeps the bare
							// name, which LoadGroupNode and the group handlers parse back.
							if (cv.ShowAllCode)
							{
								s = s + " (ALL)";
							}

							// For example, group "North" under "CAT_HRRoot" becomes
							// "GROUP_North¯HR". The suffix after ¯ later tells LoadGroupNode which
							// leaves to add.
							TreeNodeWeb tnw = new TreeNodeWeb("GROUP_" + cv.Name + sGroupValue, s);
							tnw.IconUrl = "page";

							//create contextmenu
							MenuCommand deleteGroup = new MenuCommand("Delete " + cv.Name, "OnDeleteGroup");
							tnw.ContextMenu.Add(deleteGroup);
							
							MenuCommand modifyGroup = new MenuCommand("Modify " + cv.Name, "OnModifyGroup");
							tnw.ContextMenu.Add(modifyGroup);

							Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw, true));
						}
					}
					else if(gc.Count <= 0)
					{
						// A load with nothing in the collection, failed or empty, marks the root
						// as having no more nodes.
						Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeId));
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}

		/// <summary>
		/// Returns the first control value key that ends with sName, or an empty string when none
		/// does. If several keys share the suffix, the enumerator's order decides which one is
		/// returned.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sR = "";
			string sName1 = "";
			IDictionaryEnumerator keys = VContext.ControlValues.GetEnumerator();
			if (keys != null)
			{
				while (keys.MoveNext())
				{
					sName1 = keys.Key.ToString();
					// EndsWith lets the short grid id match a longer, prefixed control id.
					if (sName1.EndsWith(sName))
					{
						sR = sName1;
						break;
					}
				}
			}
			return sR;
		}
		/// <summary>
		/// Adds the two leaf nodes under a group node, each marked as having no children. A leaf id
		/// is "CODE_" + name + ¯ + a leaf tag ending in the group's two-letter suffix. For example,
		/// "GROUP_North¯IR" gets "CODE_North¯InspectionTypeIR" and "CODE_North¯ResultIR", which
		/// LoadGrid matches with EndsWith.
		/// </summary>
		private Result LoadGroupNode(string nodeId)
		{
			Result rslt = Result.Success;

			// The node is reset first, so expanding it again rebuilds its two leaves from scratch.
			Page.AddCommand(new CmdResetNode(m_treeId, nodeId));

			// Same parse as the other group handlers: the text between "GROUP_" and the first ¯.
			string sName = nodeId.Substring(("GROUP_".Length), (nodeId.IndexOf("¯") - "GROUP_".Length));
			try 
			{
				// The suffix after ¯ picks the category. A group node with any other suffix gets
				// no children.
				if (nodeId.EndsWith("¯CC"))
				{
					TreeNodeWeb tnwCaseTypeCC = new TreeNodeWeb("CODE_" + sName + "¯CaseTypeCC", "Case Type");
					tnwCaseTypeCC.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnwCaseTypeCC, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnwCaseTypeCC.NodeId));
			
					TreeNodeWeb tnwCaseGroupCC = new TreeNodeWeb("CODE_" + sName+ "¯CaseGroupCC", "Case Group");
					tnwCaseGroupCC.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnwCaseGroupCC, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnwCaseGroupCC.NodeId));
				}
				else if (nodeId.EndsWith("¯HR"))
				{
					// The hearing type leaf keeps the "Case" prefix in its tag,
					// "CaseHearingTypeHR", and LoadGrid tests for exactly that suffix.
					TreeNodeWeb tnw1 = new TreeNodeWeb("CODE_" + sName + "¯CaseHearingTypeHR", "Hearing Type");
					tnw1.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw1, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw1.NodeId));
					TreeNodeWeb tnw2 = new TreeNodeWeb("CODE_" + sName+ "¯ResultHR", "Result");
					tnw2.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw2, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw2.NodeId));

				}
				else if (nodeId.EndsWith("¯IR"))
				{
					TreeNodeWeb tnw1 = new TreeNodeWeb("CODE_" + sName + "¯InspectionTypeIR", "Inspection Type");
					tnw1.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw1, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw1.NodeId));
					TreeNodeWeb tnw2 = new TreeNodeWeb("CODE_" + sName+ "¯ResultIR", "Result");
					tnw2.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw2, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw2.NodeId));
				}
				else if (nodeId.EndsWith("¯RR"))
				{
					TreeNodeWeb tnw1 = new TreeNodeWeb("CODE_" + sName + "¯ReviewTypeRR", "Review Type");
					tnw1.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw1, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw1.NodeId));

					TreeNodeWeb tnw2 = new TreeNodeWeb("CODE_" + sName+ "¯ResultRR", "Result");
					tnw2.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, tnw2, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, tnw2.NodeId));

				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return rslt;
		}
		#endregion
	}
}
