/*
 * A modal popup that lists condition types or inspection types for a process state and hands the
 * chosen row back to the applet that opened it. InitView stores the search code, the kind of check
 * ("Condition" or "Inspection") and the process state key in state, then opens the page.
 * InitialLoad reads those values back, builds the grid columns for that kind and fills the grid.
 * Search reloads the grid from the code typed into ebCode, select closes the popup with the
 * selected row, and CleanUpStateSettings removes the three state values. LoadCheckTypeGrid queries
 * the matching business component and sends the rows to the grid through a grid command.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Popup applet listing the check types of a process state.
	/// </summary>
	public class CaseWorkflowManagerCheckTypePopupApplet : ChildVisualApplet 
	{
		public CaseWorkflowManagerCheckTypePopupApplet() {}

		/// <summary>
		/// The page opened by InitView through OpenModalWindow.
		/// </summary>
		protected override string PageUrl							// URL of the HTML document (required)
		{
			get
			{
				return PagePath + "/CaseWorkflowProcessManagerAllCheckTypesPopup.aspx";
			}
		}

		#region Public Methods
	
		/// <summary>
		/// Runs when the popup page first loads and depends on InitView having saved CheckType,
		/// Type and ProcessStateKey; unboxing a missing ProcessStateKey to Int32 throws. Columns
		/// are created only for the two known Type values, so any other value leaves the grid
		/// without columns.
		/// </summary>
		protected override Result InitialLoad()	
		{
			Result result = Result.Success;		// Place to store results

			result += base.InitialLoad();

            String sCheckType    = (String)GetStateValue("CheckType");
            String sType         = (String)GetStateValue("Type");

            
            
           if(sType == "Condition")
            {
                // The grid uses gcKey as the row key, sends the whole selected row, and routes a
                // double-click to OnCheckTypeSelect, so double-clicking a row closes the popup
                // with that row.
                Grid temp = (Grid) FindControl("gAllCheckTypes");

                if ( temp != null)
                {
                    temp.UseBindForId       = false;
                    temp.KeyColumn          = "gcKey";
                    temp.SendSelectedRow    = true;
                    temp.OnDoubleClickRuleId = "OnCheckTypeSelect";
				
                    GridColumn gc;  
                    // These column IDs are the same names that SetupCheckTypeGridData gives the
                    // DataTable columns, which LoadCheckTypeGrid later sends to this grid.
                    gc                      = new GridColumn("gcCode", "Condition Type", null);

                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Char;
                        gc.MaxSize          = 10;                        
                        gc.Bind             = @"ConditionType";
                    }
                    temp.Columns.Add(gc);
				
                    gc                      = new GridColumn("gcDesc", "Description", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Char;
                        gc.MaxSize          = 300;                        
                        gc.Bind             = @"Description";
                    }
                    temp.Columns.Add(gc);

                    gc                      = new GridColumn("gcEffDate", "Effective", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Date;
                        gc.Bind             = @"EffectiveDate";
                    }
                    temp.Columns.Add(gc);

                    gc                      = new GridColumn("gcExpDate", "Expire", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Date;
                        gc.Bind             = @"ExpiredDate";
                    }
                    temp.Columns.Add(gc);

                    // The key column is hidden from view but still carries the condition type key
                    // that KeyColumn points at.
                    gc                      = new GridColumn("gcKey", "Condition Type Key", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Integer;
                        gc.Bind             = @"ConditionTypeKey";
                        gc.HideAlways       = true;
                    }

                    temp.Columns.Add(gc);
                }
            }
            else  if(sType == "Inspection")
            {
                Grid temp = (Grid) FindControl("gAllCheckTypes");

                if ( temp != null)
                {
                    temp.UseBindForId       = false;
                    temp.KeyColumn          = "gcKey";
                    temp.SendSelectedRow    = true;
                    temp.OnDoubleClickRuleId = "OnCheckTypeSelect";
				
                    GridColumn gc;  
                    // The inspection columns follow the same IDs and sizes as the condition ones,
                    // with the key column bound to InspectionTypeKey.
                    gc                      = new GridColumn("gcCode", "Inspection Type", null);

                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Char;
                        gc.MaxSize          = 10;                        
                    }
                    temp.Columns.Add(gc);
				
                    gc                      = new GridColumn("gcDesc", "Description", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Char;
                        gc.MaxSize          = 300;                        
                        gc.Bind             = @"Description";
                    }
                    temp.Columns.Add(gc);

                    gc                      = new GridColumn("gcEffDate", "Effective", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Date;                        
                    }
                    temp.Columns.Add(gc);

                    gc                      = new GridColumn("gcExpDate", "Expire", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Date;
                    }
                    temp.Columns.Add(gc);

                    gc                      = new GridColumn("gcKey", "Inspection Type Key", null);
                    if(null != gc)
                    {
                        gc.Format           = EditBox.TextFormats.Integer;
                        gc.Bind             = @"InspectionTypeKey";
                        gc.HideAlways       = true;
                    }

                    temp.Columns.Add(gc);
			    }
            }

			
		    // The saved search code is shown in ebCode so the user can refine it, and the grid is
		    // loaded once with that code.
		    SetControlValue("ebCode", sCheckType);
            Int32 nProcessStateKey  =  (Int32) GetStateValue("ProcessStateKey");
            result                 +=  LoadCheckTypeGrid(sCheckType,sType,nProcessStateKey);
            return result;
		}


		/// <summary>
		/// Saves the search settings and opens the popup window.
		/// </summary>
		/// <param name="sCheckType"></param>
		/// <param name="sType"></param>
		/// <param name="sPopupTitle"></param>
		/// <param name="ProcessStateKey"></param>
		/// <returns></returns>
        public Welririx.Core.Result InitView(String sCheckType, String sType, 
                                               String sPopupTitle,   Int32 ProcessStateKey)
		{
			Result result = Result.Success;

            if(result.IsSuccess)
            {
                // These values are saved before the window opens because the popup's InitialLoad
                // reads them back. The window opens at 436 by 436 pixels with the caller's title.
                SaveStateValue("CheckType", sCheckType);
                SaveStateValue("Type",      sType);
                SaveStateValue("ProcessStateKey", ProcessStateKey);
			    result = OpenModalWindow(this.PageUrl, 436, 436, sPopupTitle);
            }

			return result;
		}

		/// <summary>
		/// Removes the three values InitView saved, after the base cleanup, so a later popup starts
		/// without them.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
            this.ClearStateValue("CheckType");
            this.ClearStateValue("Type");
            this.ClearStateValue("ProcessStateKey");
        }
		
		/// <summary>
		/// Blanks every control whose ID ends in ebCode and stops at the first SetControlValue
		/// failure, returning that result.
		/// </summary>
		public Result OnClearSearchCriteria()
		{
			Result result = Result.Success;

            System.Collections.IDictionaryEnumerator idEnum = VContext.ControlValues.GetEnumerator();
            // IDs are collected first, and values are changed only after enumeration of
            // ControlValues has finished.
            System.Collections.ArrayList ctrlList = new ArrayList();

            // finding all the ASPControl IDs
            while (idEnum.MoveNext())
            {
                if (idEnum.Key.ToString().EndsWith("ebCode"))
                {
                    ctrlList.Add(idEnum.Key.ToString());
                }								
            }

            // clearing all of the ASPControl Values
            foreach( Object oVal in ctrlList)
            {
                // Empty IDs are skipped; in that case result keeps its value from the previous
                // control.
                if( ((String) oVal).Length > 0)
                {
                    result = SetControlValue((String) oVal, "");
                }
                if (!result.IsSuccess)
                {
                    break;
                }
            }
			return result;
		}



		/// <summary>
		/// Takes the value of the first control whose ID ends in ebCode and reloads the grid with
		/// it, the saved Type and the saved process state key. A null value skips the reload and
		/// returns Success; an empty string is still passed to the query.
		/// </summary>
		public Result OnCheckTypeSearch()
		{
			Result result = Result.Success;
			
			String sCheckType = "";

            System.Collections.IDictionaryEnumerator idEnum = VContext.ControlValues.GetEnumerator();
            ArrayList ctrlList = new ArrayList();

            // finding all the ASPControl IDs
            while (idEnum.MoveNext())
            {
                if (idEnum.Key.ToString().EndsWith("ebCode"))
                {
                    sCheckType = (String)GetControlValue(idEnum.Key.ToString());
                    break;
                }								
            }
			String type = (String) this.GetStateValue("Type");

			if ( sCheckType != null)
			{
                Int32 nProcessStateKey  =  (Int32) GetStateValue("ProcessStateKey");
                result = LoadCheckTypeGrid(sCheckType,type, nProcessStateKey);
			}
			
			return result;
		}

	
		/// <summary>
		/// Closes the popup only when a row is selected, passing the grid state and the gcCode
		/// column name to CloseModalView. With no selection it returns Success and the popup stays
		/// open.
		/// </summary>
		public Result OnCheckTypeSelect()
		{
			Result result = Result.Success;

			string gridId = "gAllCheckTypes";
			
			if (gridId != null)
			{
				GridState gs = GetControlValue(gridId) as GridState;

				if (gs != null && gs.SelectedRows.Count > 0)
				{
					CloseModalView(gs, "gcCode");
				}
			}
			
			return result;
		}

		/// <summary>
		/// Closes the popup without passing back any selection.
		/// </summary>
		public void OnCheckTypeClose()
		{
			CloseModalView();
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Loads the check types matching the search into the grid.
		/// </summary>
		/// <param name="sCheckType"></param>
		/// <param name="sType"></param>
		/// <param name="ProcessStateKey"></param>
		/// <returns></returns>
        private Result LoadCheckTypeGrid(String sCheckType, String sType, Int32 ProcessStateKey)
		{
			Result result = Result.Success;

			// dsCheckType stays null when Type is neither Condition nor Inspection or the
			// component cannot be created. result then stays Success, but no rows are sent because
			// the dataset check below fails.
			DataSet dsCheckType = null;

            if(sType == "Condition")
            {
                IConditionType condType = (IConditionType) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.ConditionType",null, CurrentUser);
			    if (condType != null)
				result = condType.GetDistinctConditionTypes(ref dsCheckType, sCheckType, ProcessStateKey);
            }
            else if(sType == "Inspection")
            {
                IInspectionType inspType = (IInspectionType) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement.InspectionType",null, CurrentUser);
			    if (inspType != null)
				result = inspType.GetDistinctInspectionTypes(ref dsCheckType, sCheckType, ProcessStateKey);
            }

			// On NoDataFound no grid command is added, so the grid receives no new rows.
			if (result.IsSuccess && result != Result.NoDataFound)
			{
                CmdModifyGrid cmd			= new CmdModifyGrid("gAllCheckTypes");
				DataTable tbl				= new DataTable();

				SetupCheckTypeGridData(tbl);
				cmd.UseCaption = true;

				if (dsCheckType != null && dsCheckType.Tables.Count > 0 )
				{
                    // Only the first table is read. Its columns are positional: 0 code, 1
                    // effective date, 2 expire date, 3 description, 4 key.
                    DataTable dtContent         = dsCheckType.Tables[0];
					foreach ( DataRow row in dtContent.Rows)
					{
						String sCode      = "";
						String sDesc      = "";
                        Int32  nKey       = 0;
						// DBNull values fall back to an empty string, 0, or DateTime(1,1,1), which
						// is the smallest DateTime value.
						DateTime dtEffDate = new DateTime(1,1,1);
						DateTime dtExpDate = new DateTime(1,1,1);
						
						if (row[0] != DBNull.Value)
                        {
                            sCode = (String)row[0];
                        }

                        if (row[1] != DBNull.Value)
                        {
							dtEffDate = (DateTime) row[1];
                        }

                        if (row[2] != DBNull.Value)
                        {
							dtExpDate = (DateTime) row[2];
                        }

                        if (row[3] != DBNull.Value)
                        {
                            sDesc       = (String)row[3];
                        }

                        if (row[4] != DBNull.Value)
                        {
                            // The key is converted through the current user's data provider rather
                            // than cast directly.
                            nKey        = CurrentUser.GetProvider().GetInt(row[4]);
                        }
						
						// Values are passed in grid column order, which differs from the query's
						// column order.
						FillCheckTypeGridData(sCode, sDesc, nKey, dtEffDate, dtExpDate, tbl);
					}

					// ClearFirst is set so the grid is emptied before these rows are appended,
					// rather than adding them to an earlier search's rows.
					cmd.ClearFirst = true;
                    cmd.AppendRows(tbl);
					VContext.Page.AddCommand(cmd);
				}
			}

			return result;
		}

		/// <summary>
		/// Column order here must match the array order in FillCheckTypeGridData, because rows are
		/// added by position: code, description, effective date, expire date, key.
		/// </summary>
		private void SetupCheckTypeGridData(DataTable TempTable)
		{
			TempTable.Columns.Add("gcCode", typeof(string));
			TempTable.Columns.Add("gcDesc", typeof(string));
			TempTable.Columns.Add("gcEffDate", typeof(DateTime));
			TempTable.Columns.Add("gcExpDate", typeof(DateTime));
            TempTable.Columns.Add("gcKey", typeof(int));
		}

		private void FillCheckTypeGridData(string sCode, string sDesc, int nKey, DateTime dtEffDate, DateTime dtExpDate, DataTable TempTable)
		{
			TempTable.Rows.Add(new object [] {sCode, sDesc, dtEffDate, dtExpDate, nKey});
		}


		#endregion 
	}
}
