/*
 * Maintains inspection result codes through a page class that holds a navigation bar and a grid,
 * and an applet that drives it. The applet registers one result and one result collection in its
 * component list, loads the collection on first load, and opens the edit applet in Add or Edit
 * mode with that shared single result. When the editor returns values, the collection is reloaded
 * and the grid refreshed. Deletion takes the first deleted grid key and queries case inspections
 * for that result; rows are deleted only when none are found, otherwise the grid is refreshed and
 * a message shown. Selection closes the view with the grid state.
 */
using System;
using System.Collections;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.CodeEnforcement
{
	//Inspection Results Maintenance Page
	
	/// <summary>
	/// Summary description for CaseInspectionResultCodeSetup.
	/// </summary>
	public class CaseInspectionResultCodeSetup : Welririx.UI.Web.Controls.Page
	{
		#region UI
		protected Welririx.UI.Web.Controls.NavigationBar NBCaseInspectionResultCode;
		protected Welririx.UI.Web.Controls.Grid gInspResult;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#endregion
	}

	public class CaseInspectionResultCodeSetupApplet : VisualApplet
	{

		#region Properties
		protected override string PageUrl { get {return this.PagePath + "/CaseInspectionResultCodeSetup.aspx";} }
		#endregion

		#region SetDefaultValues
		//221147
		protected override Result SetDefaultValues()
		{
			// The components are added only when the base defaults succeed; the handlers below
			// fetch them by the IDs "InspectionResult" and "InspectionResults".
			Result myResult = base.SetDefaultValues();
			if(myResult.IsSuccess)
			{
				this.CompList.Add("Welririx.CDR.CodeEnforcement.InspectionResult", "InspectionResult");
				this.CompList.Add("Welririx.CDR.CodeEnforcement.InspectionResultCollection", "InspectionResults");
			}
			return myResult;
		}//SetDefaultValues
		#endregion

		#region InitialLoad
		//222162
		protected override Result InitialLoad()
		{
			Result myResult = Result.Success;
  
			// When the collection is present, its load result replaces the accumulated result.
			myResult += base.InitialLoad();

			IInspectionResultCollection inspResults = (IInspectionResultCollection) this.CompList.GetByID("InspectionResults");
			if(	inspResults!=null )
			{
				myResult = inspResults.Load(); 
			}

			return myResult;
		}//InitialLoad
		#endregion

		#region CleanUpStateSettings
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue("SelectedGridKey");
			this.ClearStateValue("Mode");
		}//CleanUpStateSettings
		#endregion

		#region Initial View
		//This method will never be called from other applets to open the page.
		public override Result InitView()
		{
			Result myRes = Result.Success;
			try
			{
				myRes = base.SetViewPage(this.PageUrl);	
			}
			catch(Exception pe)
			{
				base.OpenErrorBox(pe);
			}
			return myRes;

		}//View
		#endregion


		#region OnInspectionResultAdd
		//222166	
		public Result OnInspectionResultAdd()
		{
			Result myResult = Result.Success;

			this.SaveStateValue("Mode", "Add");
			IInspectionResult inspResult = (IInspectionResult)this.CompList.GetByID("InspectionResult");
			// Clearing the shared component gives the editor an empty code, which the edit
			// applet's InitView treats as a new record.
			inspResult.Clear();
			myResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionResultCodeSetupEditApplet", new EventDelegate(ResultCodeEditorClosed), inspResult);
			return myResult;
		}//OnInspectionResultAdd
		#endregion

		#region OnInspectionResultEdit
		//222161
		public Result OnInspectionResultEdit(string sCode)
		{
			Result myResult = Result.Success;

			this.SaveStateValue("Mode", "Edit");
			IInspectionResult inspResult = (IInspectionResult)this.CompList.GetByID("InspectionResult");
			if(inspResult!=null)
			{
				// A null or empty code, or a load that fails or finds no row, returns without
				// opening the editor; the load result is returned as is.
				if (sCode!=null && sCode.Length>0)
				{
					inspResult.Code = sCode;
					myResult = inspResult.Load();
					//If we can load the code
					if(myResult.IsSuccess && !myResult.IsNoDataFound)
					{
 						myResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CaseInspectionResultCodeSetupEditApplet", new EventDelegate(ResultCodeEditorClosed), inspResult );
					}

				}
			}
			return myResult;
		}//OnInspectionResultEdit
		#endregion

		#region ResultCodeEditorClosed Handler
		//221656
		public Result ResultCodeEditorClosed(params object[] val)
		{
			Result myResult = Result.Success;
			IInspectionResultCollection inspResults = (IInspectionResultCollection)this.CompList.GetByID("InspectionResults");
			GridState state = (GridState) this.GetControlValueContaining("gInspResult");
			// The edit applet closes with the saved result as its argument, so a non-empty val
			// triggers a reload and grid refresh; a close with no arguments leaves the grid
			// unchanged.
			if(val.Length > 0)
			{ // need to refresh grid
				if( state!=null && inspResults!=null)
				{
					myResult = inspResults.Load();
					state.Refresh(true);
				}
   
			} 

			return myResult;
		}//ResultCodeEditorClosed
		#endregion

		
			#region OnInspectionResultDelete
		//221656
		public Result OnInspectionResultDelete()
		{
  			Result myResult = Result.Success;
			
			GridState gs = (GridState) this.GetControlValueContaining("gInspResult");

			// Only the first deleted key is checked against case inspections, but DeleteGridRows
			// is then given the whole grid state.
			if(gs==null || gs.DeletedKeys.Count == 0)
			{
 				return new Result(100, ResultSeverity.Severe , "Could not find grid or grids deleted keys in control list");
			}
			
			// Get result key of first deleted row
			string resultKey = ((string)gs.DeletedKeys[0]);
			//sk-87879

			if(resultKey!=null && resultKey.Length>0 && resultKey.CompareTo(" ")!=0)
			{
				//check Inspection Type exists in CASEINSP
				IInspectionCollection caseInsepctionCol = base.NewComponent<IInspectionCollection>();
				if (caseInsepctionCol != null)
				{
					DBOperativeCollection myDBOperativeCollection = new DBOperativeCollection();
					DBOperativeCollection myDBOperativeCollectionWhere = new DBOperativeCollection();
					if(myDBOperativeCollection!=null && myDBOperativeCollectionWhere!=null)
					{
						myDBOperativeCollection.Add(new IDOperative("CDR.CodeEnforcement", "CASEINSP"));

						// Single quotes are doubled to fit the code inside the SQL string literal;
						// for example, O'K becomes 'O''K'.
						myDBOperativeCollectionWhere.Add(new IDOpFreeForm(" CASEINSP.RESULT = '" + resultKey.Replace("'", "''") + "'"));
 
					
						myResult = caseInsepctionCol.Load(myDBOperativeCollection, myDBOperativeCollectionWhere);
					}
				}

				// The delete runs only when the query succeeded and found no rows; found rows or a
				// failed query go to the in-use branch.
				if (myResult.IsSuccess && myResult.IsNoDataFound)
				{
					myResult = this.DeleteGridRows(gs);
      
					IInspectionResultCollection inspResults = (IInspectionResultCollection)this.CompList.GetByID("InspectionResults");
					if(	inspResults!=null )
					{
						myResult += inspResults.Load(); 
					}
				}
				else	
				{
					// Instead of deleting, the grid is refreshed and the localized CodeInUse
					// message is shown.
					gs.Refresh(true);
					string strMessage = base.LoadLocalString("CodeInUse");
					base.OpenMessageBox (strMessage);
				}
			}
			return myResult;
		}//OnInspectionResultDelete
		#endregion

		#region OnClearSearchCriteria
		//222167
		public Result OnClearSearchCriteria()
		{
			Result myResult = Result.Success;
			IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();

			// Keys are collected first and set afterwards, because changing the control value
			// dictionary while enumerating it would invalidate the enumerator.
			ArrayList arEditList = new ArrayList(); // holds all keys of objects that need to be reset

			while(ide.MoveNext())
			{
				// Matching by suffix clears every key that ends in ebResultCode or ebCodeDesc,
				// whatever comes before it.
				if(ide.Key.ToString().EndsWith("ebResultCode") || ide.Key.ToString().EndsWith("ebCodeDesc"))
				{
					arEditList.Add(ide.Key.ToString());
				}
			}


			foreach(object str in arEditList)
			{
				if(((string)str).Length > 0)
				{
					myResult = this.SetControlValue((string)str, "");
				}
				// Stops at the first failing SetControlValue and returns its result.
				if(!myResult.IsSuccess)
				{
					break;
				}
			}
			return myResult;
		}//OnClearSearchCriteria
		#endregion


		#region OnInspectionResultSelect
		//222429
		public Result OnInspectionResultSelect()
		{
			Result myResult = Result.Success;

			string resultCodeKey = "gInspResult";
			if(resultCodeKey!=null)
			{
				GridState gridState = this.GetControlValue(resultCodeKey) as GridState;
				if(gridState!=null && gridState.SelectedRows.Count>0)
				{
					// Closes with the whole grid state, and the caller reads the selected rows
					// from it; with no selection, nothing happens.
					this.CloseModalView(gridState);
				}
			}

			return myResult;
		}//OnInspectionResultSelect
		#endregion

		#region OnInspectionResultClose
		//222170
		public void OnInspectionResultClose()
		{
			this.CloseModalView();
		}//OnInspectionResultClose
		#endregion
   

		#region GetGridCellData
		// Retrieves value for a specific cell based upon bind and name
		private string GetGridCellData(string sBind, string sName,bool bAdd, GridState theGrid)
		{
			// Returns the value of the cell whose column binding equals sBind, taken from the
			// single added row (bAdd) or the single updated row. With zero or several rows, or no
			// matching cell, it returns "". sName is only tested for being non-empty.
			string val = "";

			if(sName!=null && sName.Length>0 && sName.Length>0 &&theGrid!=null)
			{
				GridState.GridRowCollection cRows = null;

				if(bAdd)
				{
					cRows = theGrid.AddedRows;
				}
				else
				{
					cRows = theGrid.UpdatedRows;
				}


				if(cRows.Count==1)
				{
					foreach(GridState.GridCell c in cRows[0].Cells)
					{
						if(c.Column.ID!=null && c.Column.Bind==(sBind))
						{
							val = c.Value.ToString();
							break;
						}
					}
				}
			}

			return val;
		}//GetGridCellData
		#endregion

		//221103
		#region FindGridState
		private GridState FindGridState(string sGridID)
		{
			// Matches a key equal to the grid ID or one containing "_" plus the ID, such as
			// "view1_gInspResult", and returns the first such value whose runtime type is
			// GridState; returns null if there is none.
			string sID = "_" + sGridID;
			IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();
			while(ide.MoveNext())
			{
				if (ide.Key.ToString() == sGridID || ide.Key.ToString().IndexOf(sID)!=-1)
				{
					if(ide.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)ide.Value;
					}
				}
			}
			return null;
		}//FindGridState
		#endregion

	}
}
