/*
 * Handles the tree actions that add, edit and delete case type categories and case types, and
 * keeps the matching access groups under "CDR/Code Enforcement/Case Types" in step with them. Each
 * action reads the acting node from the process manager tree and turns its id into a numeric key.
 * It then works on a business component kept in CompList under m_CatTypeCompId or m_AppTypeCompId,
 * so the handler that opens a dialog and the later save, update or delete share the same object.
 * Deletes take two steps: the handler stores the key in the "Key" state value and opens a yes/no
 * box whose callback does the delete. Category adds and updates open the CaseTypeCat.aspx modal
 * with "CurrentPage" and "CurrentMode" set, and after a successful commit the affected tree node
 * is repopulated.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CodeEnforcement;

using CDRCommonApplet;

namespace Welririx.CDR.CodeEnforcement
{
    public partial class CaseWorkflowManagerApplet : CDRProcessManagerAppletBase
    {
        #region Event Handlers

        /// <summary>
        /// First step of deleting a case type. It runs the child-node and in-use checks and, if
        /// both pass, asks the user to confirm. The actual delete happens later in DeleteCaseType,
        /// reached through OnConfirmDeleteCaseType.
        /// </summary>
        public Result OnDeleteCaseType()
        {
            Result res = Result.Success;
            try
            {
                // With no tree selection there is nothing to act on, so the handler returns
                // success without a message.
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss == null) return res;

                string sKey = tss.ActionNodeId;
                // The case type key sits between the first five characters of the node id and its
                // last "@AT". For example, an id of five leading characters followed by "42@AT"
                // parses to 42. Any other shape makes Substring or int.Parse throw, and the catch
                // shows the error box.
                int nKey = int.Parse(sKey.Substring(5, sKey.LastIndexOf("@AT") - 5));

                // The key must be stored before the confirmation box opens, because DeleteCaseType
                // runs in a later callback and reads it back from the "Key" state value.
                SaveStateValue("Key", nKey);

                // Both guards return success after showing their message, so a blocked delete is
                // not reported to the caller as a failure.
                if (AppTypeHasChildNodes(nKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this application type.");
                    return res;
                }
                if (CaseTypeInUse(nKey))
                {
                    OpenMessageBox("Cannot delete case type because it is in use by existing cases.");
                    return res;
                }

                string message = NullDefault.StringDefault;

                // The confirmation text is loaded from the local string "DeleteCaseType". If that
                // lookup fails, no box is shown and the failed result is returned.
                res += LoadLocalString(ref message, "DeleteCaseType");
                if (res.IsSuccess)
                {
                    // OnConfirmDeleteCaseType is registered as the callback, so the delete only
                    // continues when the user answers.
                    res += OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YESNO, new EventDelegate(OnConfirmDeleteCaseType),
                       new CmdShowMessageBox.MessageBoxButton[1] { CmdShowMessageBox.MessageBoxButton.NO });
                }

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// Deletes the case type whose key OnDeleteCaseType saved in state, together with its
        /// access group. It then refreshes the tree node of the type's parent category.
        /// </summary>
        private Result DeleteCaseType()
        {
            Result res = Result.Success;
            try
            {
                ICaseType oType = (ICaseType)CompList.GetByID(m_AppTypeCompId);
                if (oType != null)
                {
                    // Clearing the shared component first means the load starts from an empty
                    // object rather than one still filled from an earlier action.
                    oType.Clear();

                    if (!GetStateValue("Key").Equals(null))
                    {
                        oType.CaseTypeKey = Converter.CastToInt(GetStateValue("Key"));
                        res = oType.LoadByKey();

                        // A load can succeed yet return NoDataFound, so both conditions are needed
                        // before the type is treated as present.
                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            // The parent category key and the type name are read before Delete,
                            // because they are needed afterwards to find the access group and the
                            // tree node to refresh.
                            int parentKey = oType.CaseTypeCategory.CaseTypeCategoryKey;
                            string strTypeName = oType.CaseType;

                            oType.BeginTransaction("OnDeleteCaseType");

                            res = oType.Delete();

                            if (res.IsSuccess)
                            {
                                // The access group is located by path, with the type name as the
                                // last segment. A type named "Noise" maps to "CDR/Code
                                // Enforcement/Case Types/Noise".
                                string strGroupName = "CDR/Code Enforcement/Case Types/" + strTypeName;
                                int groupId = CurrentUser.GetGroupId(strGroupName, ref res);

                                if (res.IsSuccess)
                                {
                                    IAccessGroup oGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                    res = oGroup.DeleteAccessGrp(groupId);
                                }

                                // The transaction is committed only when both the type delete and
                                // the group delete succeeded. A failure in either step rolls it
                                // back and shows the same failure message.
                                if (res.IsSuccess)
                                {
                                    oType.CommitTransaction("OnDeleteCaseType");
                                    oType.Clear();

                                    // Category key 1 stands for the root node, matching
                                    // SaveCategory and SaveCaseType, which map
                                    // m_APPLICATIONTYPES_ID to 1. The root is refreshed by its own
                                    // id, and any other parent by "<key>@AT".
                                    if (parentKey == 1)
                                        res = PopulateCaseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                    else
                                        res = PopulateCaseTypesChildNodes(parentKey.ToString() + "@AT");
                                }
                                else
                                {
                                    oType.RollBackTransaction("OnDeleteCaseType");
                                    OpenMessageBox("Failed to delete the selected case type.");
                                }
                            }
                            else
                            {
                                oType.RollBackTransaction("OnDeleteCaseType");
                                OpenMessageBox("Failed to delete the selected case type.");
                            }

                        }
                        else
                        {
                            OpenMessageBox("Couldn't find the selected case type in the system.");
                        }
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
        /// Callback for the case type confirmation box. Only a first argument that converts to
        /// exactly "Yes" triggers the delete. Any other answer, or no argument, returns success and
        /// does nothing.
        /// </summary>
        public Result OnConfirmDeleteCaseType(params object[] obj)
        {
            Result res = Result.Success;
            if (obj.Length > 0)
            {
                if (Converter.CastToString(obj[0]).Equals("Yes"))
                {
                    res += DeleteCaseType();
                }
            }
            return res;
        }

        /// <summary>
        /// First step of deleting a category. Unlike case types, only the child-node check applies
        /// before the confirmation is asked.
        /// </summary>
        public Result OnDeleteCategory()
        {
            Result res = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss == null) return res;

                string sKey = tss.ActionNodeId;
                // Category node ids are the key followed by "@AT", so "17@AT" parses to 17. The
                // text before the last "@AT" must be a plain integer or the catch reports the
                // error.
                int nKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                // The key is saved for DeleteCatogary, which runs later from the
                // OnConfirmDeleteCategory callback.
                SaveStateValue("Key", nKey);

                if (CategoryHasChildNodes(nKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this category.");
                    return res;
                }

                string message = NullDefault.StringDefault;

                res += LoadLocalString(ref message, "DeleteCategory");
                if (res.IsSuccess)
                {
                    res += OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YESNO, new EventDelegate(OnConfirmDeleteCategory),
                       new CmdShowMessageBox.MessageBoxButton[1] { CmdShowMessageBox.MessageBoxButton.NO });
                }

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// Loads the category saved under "Key", deletes it inside a transaction and refreshes its
        /// parent's tree node. It uses the same root test on key 1 as DeleteCaseType.
        /// </summary>
        private Result DeleteCatogary()
        {
            Result res = Result.Success;
            try
            {
                ICaseTypeCategory oCategory = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (oCategory != null)
                {
                    if (!GetStateValue("Key").Equals(null))
                    {

                        oCategory.CaseTypeCategoryKey = Converter.CastToInt(GetStateValue("Key"));
                        res = oCategory.Load();

                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            // The parent key is captured before the delete so the right tree node
                            // can be refreshed afterwards.
                            int parentKey = oCategory.ParentCategory.CaseTypeCategoryKey;
                            oCategory.BeginTransaction();

                            res = oCategory.Delete();

                            if (res.IsSuccess)
                            {
                                oCategory.CommitTransaction();
                                oCategory.Clear();

                                if (parentKey == 1)
                                    res = PopulateCaseTypesChildNodes(m_APPLICATIONTYPES_ID);
                                else
                                    res = PopulateCaseTypesChildNodes(parentKey.ToString() + "@AT");
                            }
                            else
                            {
                                oCategory.RollBackTransaction();
                                OpenMessageBox("Failed to delete the selected case type.");
                            }
                        }
                        else
                        {
                            OpenMessageBox("Couldn't find the selected case type category in the system.");
                        }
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
        /// Confirmation callback for category deletes. It follows the same "Yes" test as
        /// OnConfirmDeleteCaseType.
        /// </summary>
        public Result OnConfirmDeleteCategory(params object[] obj)
        {
            Result res = Result.Success;
            if (obj.Length > 0)
            {
                if (Converter.CastToString(obj[0]).Equals("Yes"))
                {
                    res += DeleteCatogary();
                }
            }
            return res;
        }

        /// <summary>
        /// Persists the edits made in the category modal to the component that OnUpdateCategory
        /// loaded into CompList. It then refreshes the parent's tree node.
        /// </summary>
        public Result UpdateCategory()
        {
            Result res = Result.Success;
            try
            {
                ICaseTypeCategory oCategory = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (oCategory != null)
                {
                    oCategory.BeginTransaction();

                    // The inner try rolls back the open transaction when Update throws, so the
                    // transaction is not left open. The outer catch only covers failures before
                    // BeginTransaction or after the inner block.
                    try
                    {
                        res = oCategory.Update();
                        if (res.IsSuccess)
                        {
                            oCategory.CommitTransaction();
                            // The parent key is read after the commit to choose the node to
                            // refresh. Key 1 means the root node.
                            int key = oCategory.ParentCategory.CaseTypeCategoryKey;
                            string strKey = key.ToString() + "@AT";
                            if (key == 1)
                                res = PopulateCaseTypesChildNodes(m_APPLICATIONTYPES_ID);
                            else
                                res = PopulateCaseTypesChildNodes(strKey);
                        }
                        else
                        {
                            oCategory.RollBackTransaction();
                            OpenMessageBox("Failed to update the application type category.");
                        }
                    }
                    catch (Exception e)
                    {
                        oCategory.RollBackTransaction();
                        OpenErrorBox(e);
                    }
                }

                // "CurrentPage" is reset even when the component is missing or the update fails.
                SaveStateValue("CurrentPage", "CaseTypeCat.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        /// <summary>
        /// Opens the category modal in update mode. It loads the selected category into the shared
        /// component first, so the modal and UpdateCategory both work on that object.
        /// </summary>
        public Result OnUpdateCategory()
        {
            Result oRes = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss == null) return oRes;


                // The component is reused when CompList already holds it and is cleared so no
                // earlier values leak in. Otherwise a new one is created and registered under
                // m_CatTypeCompId for later handlers.
                ICaseTypeCategory oCategory = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (oCategory != null)
                    oCategory.Clear();
                else
                {
                    oCategory = (ICaseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategory", null,
                        CurrentUser);
                    CompList.Add((IComponent)oCategory, m_CatTypeCompId);
                }

                string sCatId = tss.ActionNodeId;
                int nKey = int.Parse(sCatId.Substring(0, sCatId.LastIndexOf("@AT")));

                if (oCategory != null)
                {
                    oCategory.CaseTypeCategoryKey = nKey;
                    oRes = oCategory.LoadByKey();
                    // The modal opens only when the category was actually found; a NoDataFound
                    // load shows a message instead.
                    if (oRes.IsSuccess && oRes != Result.NoDataFound)
                    {
                        SaveStateValue("CurrentPage", CaseCurrentPage.Category);
                        SaveStateValue("CurrentMode", CasePageMode.Update);
                        oRes = OpenModalWindow(PagePath + "/CaseTypeCat.aspx", 400, 236, "Case Type Category");

                    }
                    else
                    {
                        OpenMessageBox("Failed to open the selected application type category.");
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oRes;
        }

        public Result SaveCategory()
        {
            Result res = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss == null) return res;
                string sKey = tss.ActionNodeId;
                int nKey;

                if (sKey == m_APPLICATIONTYPES_ID)
                    nKey = 1;
                else
                    nKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                ICaseTypeCategory oCategory = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);

                if (oCategory != null)
                {
                    // The parent is set at save time from the current selection, not when the
                    // modal opened.
                    oCategory.ParentCategory.CaseTypeCategoryKey = nKey;

                    oCategory.BeginTransaction();

                    res = oCategory.Add();

                    if (res.IsSuccess)
                    {
                        oCategory.CommitTransaction();
                        // The selected node is the new category's parent, so it is the node
                        // repopulated after the commit.
                        res = PopulateChildNodes(sKey);
                    }
                    else
                    {
                        oCategory.RollBackTransaction();
                        OpenMessageBox("Failed to add a new case type category.");
                    }
                }
                SaveStateValue("CurrentPage", "CaseTypeCat.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        /// <summary>
        /// Validates the category name typed in the modal, then closes the modal. The close passes
        /// "UpdateCategory" or "SaveCategory" according to the saved "CurrentMode".
        /// </summary>
        public Result OnSaveCategory()
        {
            Result res = Result.Success;
            try
            {
                // A fresh component is used for the name lookup, so the shared one holding the
                // edited category is left untouched.
                ICaseTypeCategory oCategory = (ICaseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategory", null,
                    CurrentUser);

                string strCatName = (string)GetControlValue("ebCatName");
                // The name is trimmed before the lookup, so " Zoning " and "Zoning" are checked as
                // the same name.
                strCatName = strCatName.Trim();

                if (oCategory != null)
                {
                    oCategory.CategoryName = strCatName;
                    res = oCategory.Load();

                    // A hit on the name blocks the save unless this is update mode and the found
                    // key matches the category being edited. When blocked, the duplicate message
                    // is shown and the modal stays open.
                    if (res.IsSuccess && res != Result.NoDataFound)
                    {
                        ICaseTypeCategory oCurrent = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                        bool bSelf = (CasePageMode)GetStateValue("CurrentMode") == CasePageMode.Update && oCurrent != null &&
                            oCurrent.CaseTypeCategoryKey == oCategory.CaseTypeCategoryKey;
                        if (!bSelf)
                        {
                            OpenMessageBox("Category " + strCatName + " already exists.");
                            return res;
                        }
                        // The lookup result is reset to success so the match on the category
                        // itself does not carry into the returned result.
                        res = Result.Success;
                    }
                }

                // In update mode, a name that matches only the category being edited is not
                // treated as a duplicate.
                CasePageMode mode = (CasePageMode)GetStateValue("CurrentMode");
                if (mode == CasePageMode.Update)
                    return CloseModalView("UpdateCategory");

                res = CloseModalView("SaveCategory");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }
        
        /// <summary>
        /// Opens the category modal in add mode with an empty shared component, creating and
        /// registering one when CompList has none. SaveCategory later reads this component.
        /// </summary>
        public Result OnAddCategory()
        {
            Result oRes = Result.Success;
            try
            {
                ICaseTypeCategory oCategory = (ICaseTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (oCategory != null)
                    oCategory.Clear();
                else
                {
                    oCategory = (ICaseTypeCategory)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.CaseTypeCategory", null,
                        CurrentUser);
                    if (oCategory != null)
                        CompList.Add((IComponent)oCategory, m_CatTypeCompId);
                }

                SaveStateValue("CurrentPage", CaseCurrentPage.Category);
                SaveStateValue("CurrentMode", CasePageMode.Add);
                oRes = OpenModalWindow(PagePath + "/CaseTypeCat.aspx", 400, 236, "Case Type Category");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oRes;
        }
        
        /// <summary>
        /// Creates the case type held in CompList under the category of the selected tree node,
        /// together with its access group. Status codes, constraints, the type itself and the group
        /// all form one unit that is committed or rolled back together.
        /// </summary>
        public Result SaveCaseType()
        {
            Result res = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss == null) return res;
                string appCatId = tss.ActionNodeId;
                int nCatId;

                if (appCatId == m_APPLICATIONTYPES_ID)
                    nCatId = 1;
                else
                    nCatId = int.Parse(appCatId.Substring(0, appCatId.LastIndexOf("@AT")));

                ICaseType appType = (ICaseType)CompList.GetByID(m_AppTypeCompId);

                if (appType != null)
                {
                    appType.CaseTypeCategory.CaseTypeCategoryKey = nCatId;
                    
                    // An EffectiveDate equal to default(DateTime), midnight of 1 January of year
                    // 1, counts as unset and is replaced with today's date.
                    DateTime date = new DateTime(1, 1, 1);
                    if (appType.EffectiveDate.CompareTo(date) == 0)
                        appType.EffectiveDate = DateTime.Today;

                    appType.BeginTransaction("SaveCaseType");

                    // Collections are processed recursively while the type is saved, and any fee
                    // types already attached are cleared before the add.
                    appType.ProcessCollectionsRecursively = true;
                    if (appType.FeeTypes.Count > 0)
                        appType.FeeTypes.Clear();

                    // The steps run in order, and each one runs only if every step before it
                    // succeeded, so the first failure skips the rest and leads to rollback.
                    res = appType.AddStatusCodes();
                    if (res.IsSuccess)
                        res = appType.AddConstraints();

                    if(res.IsSuccess)
                        res = appType.Add();

                    if (res.IsSuccess)
                    {
                        // The new access group is named after the case type, placed under
                        // m_CaseTypeParentAccessGroupKey and copied from
                        // m_CaseTypeSourceAccessGroupKey. The commit waits for it.
                        res += AddTypeAccessGroup(m_CaseTypeParentAccessGroupKey, m_CaseTypeSourceAccessGroupKey, appType.CaseType);
                        if (res.IsSuccess)
                        {
                            appType.CommitTransaction("SaveCaseType");
                            // The selected node, the category that received the type, is
                            // repopulated.
                            res = PopulateChildNodes(appCatId);
                        }
                        else
                        {
                            appType.RollBackTransaction("SaveCaseType");
                            OpenMessageBox("Failed to create the specified application type.");
                        }
                    }
                    else
                    {
                        appType.RollBackTransaction("SaveCaseType");
                        OpenMessageBox("Failed to create the specified application type.");
                    }
                }
                else
                {
                    OpenMessageBox("Failed to find Case Type Component in List");
                }

                // "CurrentPage" is set to "CaseTypeData.aspx" on every path that does not throw,
                // failures included.
                SaveStateValue("CurrentPage", "CaseTypeData.aspx");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        /// <summary>
        /// Creates the access group for a fee type when none exists yet. The new group goes under
        /// the group that owns the case type's "Fee/Fee" access item and is copied from
        /// m_FeeTypeSourceAccessGroupKey.
        /// </summary>
        private Result CreateFeeTypeAccessGroup(ref IFeeType FeeType)
        {
            Result res = Result.Success;
            try
            {
                if (FeeType != null)
                {
                    Result oRes = Result.Success;
                    int nFees = 0;

                    FeeType.CaseType.LoadByKey(); //Load the full UDT

                    // The fee group name joins code and description. Code "A1" with description
                    // "Permit" gives "A1 - Permit", which is looked up as ".../Case
                    // Types/<type>/Fee/A1 - Permit/A1 - Permit".
                    string feeName = string.Format("{0} - {1}", FeeType.FeeLibraryType.FeeCode, FeeType.FeeLibraryType.FeeDescription);

                    nFees = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + FeeType.CaseType.CaseType + "/Fee/" +
                            feeName + "/" + feeName, ref oRes);

                    // A non-zero id means the fee already has its group, so nothing is created.
                    if (nFees == 0)
                    {
                        int nSourceGroupId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + FeeType.CaseType.CaseType
                            + "/Fee/Fee", ref oRes);

                        // The second lookup overwrites oRes, so this test reflects only the
                        // "Fee/Fee" lookup.
                        if (oRes.IsSuccess && nSourceGroupId > 0)
                        {
                            IAccessItem oCaseCatGroup = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");

                            if (oCaseCatGroup != null)
                            {
                                //Get parent Fee Group
                                oCaseCatGroup.AccessId = nSourceGroupId;
                                // The item is loaded by its access id, and then its group, so that
                                // the group's key can serve as the parent of the new fee group.
                                oCaseCatGroup.LoadByKey();
                                oCaseCatGroup.AccessGroup.LoadByKey();

                                res = AddTypeAccessGroup(oCaseCatGroup.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, feeName);
                            }
                        }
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
        /// Brings a fee type's access group in line with an edited fee. The edited object passed in
        /// is compared with a copy freshly loaded by the same key, which holds the stored values.
        /// </summary>
        private Result UpdateFeeTypeAccessGroup(ref IFeeType FeeType)
        {
            Result res = Result.Success;
            Result oRes = Result.Success;
            try
            {
                if (FeeType != null)
                {
                    int nFees = 0;
                    int nNewFees = 0;

                    IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.CodeEnforcement.FeeType");

                    if (feeType != null)
                    {
                        feeType.FeeTypeKey = FeeType.FeeTypeKey;
                        feeType.LoadByKey();
                        
                        // oldName comes from the stored copy and feeName from the edited object.
                        // Both use the "code - description" form.
                        string oldName = string.Format("{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);
                        string feeName = string.Format("{0} - {1}", FeeType.FeeLibraryType.FeeCode, FeeType.FeeLibraryType.FeeDescription);

                        // Both lookups write into the same oRes, so only the second lookup's code
                        // is left for the test further down.
                        nFees = CurrentUser.GetAccessId(new string[] { "CDR", "Code Enforcement", "Case Types", feeType.CaseType.CaseType, "Fee",
                            oldName, oldName }, ref oRes);

                        nNewFees = CurrentUser.GetAccessId(new string[] { "CDR", "Code Enforcement", "Case Types", FeeType.CaseType.CaseType, "Fee",
                            feeName, feeName }, ref oRes);

                        // When the name changed and a group with the new name already exists, the
                        // old group is deleted. If none exists yet, the old group is renamed
                        // instead. DeleteTypeAccessGroup ignores ids of 1 or less, so a missing
                        // old group is skipped.
                        if (oldName.CompareTo(feeName) != 0)
                        {
                            if (nNewFees > 0)
                                res = res + DeleteTypeAccessGroup(nFees);
                            else if (nFees > 0)
                                res = res + UpdateTypeAccessGroup(nFees, feeName);
                        }
                        else if (oRes.Code == 2934002 && nFees == 0)
                        {
                            int nSourceGroupId = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + FeeType.CaseType.CaseType
                                + "/Fee/Fee", ref oRes);

                            IAccessItem oCaseCatGroup = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (oCaseCatGroup != null)
                            {
                                oCaseCatGroup.AccessId = nSourceGroupId;
                                oCaseCatGroup.LoadByKey();
                                oCaseCatGroup.AccessGroup.LoadByKey();

                                res = res + AddTypeAccessGroup(oCaseCatGroup.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, feeName);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }
        
        //Add an access group under the parent group and copy the source group into it
        private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName)
        {
            // The new group is added only if its parent loads and exists. Otherwise the result
            // from that load is returned and nothing is created.
            Result res = Result.Success;
            try
            {
                IAccessGroup oAppTypeGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                if (oAppTypeGroup != null)
                {
                    int nNewGroupKey = 0;

                    oAppTypeGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;
                    res = res + oAppTypeGroup.AccessGroupParent.LoadByKey();

                    if (res.IsSuccess && !res.IsNoDataFound)
                    {
                        oAppTypeGroup.AccessGroupName = sGroupName;
                        // SourceGroupKey records the group being copied. CopyGroups then copies
                        // that group's contents into the new group, and the count it reports
                        // through nTotal is not used.
                        oAppTypeGroup.SourceGroupKey = nSourceGroupKey;
                        oAppTypeGroup.Display = true;

                        // addAccessGrp reports the new key through nNewGroupKey, but the copy
                        // below uses oAppTypeGroup.AccessGroupKey.
                        res = res + oAppTypeGroup.addAccessGrp(ref nNewGroupKey);
                        if (res.IsSuccess)
                        {
                            IAccessGroupCollection oGroupCollection = (IAccessGroupCollection)
                                NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");

                            if (oGroupCollection != null)
                            {
                                int nTotal = 0;
                                res = res + oGroupCollection.CopyGroups(nSourceGroupKey, oAppTypeGroup.AccessGroupKey, ref nTotal);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return res;
        }

        //Update the access group nAccessId with the new name sNewName
        private Result UpdateTypeAccessGroup(int nAccessId, string sNewName)
        {
            Result res = Result.Success;
            try
            {
                // The access item and its group are loaded first, so both records are renamed from
                // their current state.
                IAccessItem oAppCatItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                if (oAppCatItem != null)
                {
                    oAppCatItem.AccessId = nAccessId;
                    oAppCatItem.LoadByKey();
                    oAppCatItem.AccessGroup.LoadByKey();

                    // The item rename and the group rename share one transaction on the item. The
                    // group is renamed only after the item update succeeds, and a failure in
                    // either step rolls both back.
                    oAppCatItem.BeginTransaction("UpdateTypeAccessItem");

                    oAppCatItem.AccessName = sNewName;
                    res = res + oAppCatItem.Update();

                    if (res.IsSuccess)
                    {
                        oAppCatItem.AccessGroup.AccessGroupName = sNewName;
                        res = res + oAppCatItem.AccessGroup.UpdateAccessGroup();
                    }

                    if (res.IsSuccess)
                        oAppCatItem.CommitTransaction("UpdateTypeAccessItem");
                    else
                        oAppCatItem.RollBackTransaction("UpdateTypeAccessItem");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        /// <summary>
        /// Keeps a case type's access group named after the type. The stored copy is loaded by key
        /// to get the old name, and that name is used to find the access item at ".../Case
        /// Types/&lt;old&gt;/&lt;old&gt;".
        /// </summary>
        private Result UpdateCaseTypeAccessGroup(ref ICaseType CaseType)
        {
            Result res = Result.Success;
            try
            {
                if (CaseType != null)
                {
                    Result oRes = Result.Success;
                    int nCaseType = 0;
					
					// If the stored copy cannot be created, nCaseType stays 0 and oRes stays
					// successful. Neither branch below then applies, and nothing changes.
					ICaseType tCaseType = (ICaseType)NewComponent(CaseTypeMoniker);
					if (tCaseType != null)
					{
						tCaseType.CaseTypeKey = CaseType.CaseTypeKey;
						tCaseType.LoadByKey();
						nCaseType = CurrentUser.GetAccessId("CDR/Code Enforcement/Case Types/" + tCaseType.CaseType + "/" + tCaseType.CaseType, ref oRes);
					}
                    // A found item is renamed to the edited type name. When the lookup instead
                    // failed with code 2934001, a new group is created in the same way
                    // SaveCaseType creates one.
                    if (oRes.IsSuccess && nCaseType > 0)
                    {
						res += UpdateTypeAccessGroup(nCaseType, CaseType.CaseType);
                    }
                    else if (oRes.Code == 2934001)
                    {
                        res += AddTypeAccessGroup(m_CaseTypeParentAccessGroupKey, m_CaseTypeSourceAccessGroupKey, CaseType.CaseType);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        //Delete the Access Group accessId
        private Result DeleteTypeAccessGroup(int accessId)
        {
            Result res = Result.Success;
            try
            {
                // Ids of 0 or 1 are never deleted, so a lookup that found nothing can be passed in
                // safely from UpdateFeeTypeAccessGroup.
                if (accessId > 1)
                {
                    IAccessItem oGroup = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");

                    if (oGroup != null)
                    {
                        oGroup.AccessId = accessId;
                        oGroup.LoadByKey();
                        // The group is loaded through its access item, and the group itself is
                        // deleted, not just the item.
                        oGroup.AccessGroup.LoadByKey();

                        res += oGroup.AccessGroup.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }
        #endregion
    }
}
