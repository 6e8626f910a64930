/*
 * Runs the popup that adds or edits one inspection result code. InitView receives the result
 * object from the calling setup applet, registers it in the component list, records in state
 * whether it is new (empty code), and opens the page. InitialLoad then disables the code box for
 * existing records. AddInspectionResult validates the page, then either confirms that a new code
 * is not already stored before adding it or updates the existing one; on success it closes the
 * view with the result. Two formula popups share one child applet and write the chosen handler's
 * display name back into their edit boxes.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseInspectionResultCodeSetupEditApplet.
	/// </summary>
	public class CaseInspectionResultCodeSetupEditApplet : ChildVisualApplet
	{
		private const string m_WindowTitle = "Inspection Result";
		private const string m_INVALIDCODEVIOLATION = "Invalid value for Code Violation";

		#region Properties
		protected override string PageUrl { get {return this.PagePath + "/CaseInspectionResultCodeSetupEdit.aspx";} }
		/// <summary>
		/// Session key unique to this view instance, under which both formula popup openers store
		/// the source ID.
		/// </summary>
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }
		#endregion

		#region Constructor
		public CaseInspectionResultCodeSetupEditApplet()
		{
		}//Constructor
		#endregion

		#region CleanUpStateSettings
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue("IsNew");
		}//CleanUpStateSettings
		#endregion

		#region InitialLoad
		protected override Result InitialLoad()
		{
			Result myResult = Welririx.Core.Result.Success;

			//219980
			if(!(bool)this.GetStateValue("IsNew"))
			{
				//First we need to get the code out that was sent here
				EditBox ebCode = (EditBox) this.FindControl("ebResultCode");

				if(ebCode!=null)
				{
					ebCode.Enabled = false;
				}
			}
  
			myResult = base.InitialLoad();
			return myResult;
		}//InitialLoad
		#endregion

		#region Inital View
		public Result InitView(IInspectionResult objInspRes)
		{
			Result myResult = Result.Success;
  
			//Check in case of NULL values
			if(objInspRes != null)
			{
 
				//219980
				this.CompList.Add(objInspRes, "InspectionResult");

				// An empty code marks a new record, such as the cleared result sent by the setup
				// applet's Add handler; any other code locks the code box in InitialLoad.
				if(objInspRes.Code.Length > 0)
				{
					this.SaveStateValue("IsNew", false);
				}
				else
				{
					this.SaveStateValue("IsNew", true);
				}
     
      
				myResult = this.OpenModalWindow(PageUrl, 740, 496, m_WindowTitle);
			}
			return myResult;
		}//InitView
		#endregion

		#region ValidateCodeViolStatus
		private Result ValidateCodeViolStatus(IInspectionResult ir, GridState gs)
		{
			Result res = Result.Success;
			// Checks only a non-empty status code against the database; on failure, a validation
			// message is attached to the grid's status column and the failing result is returned.
			if(ir.AutoComplianceCodeViolationStatus.Code != null)
			{
				if(ir.AutoComplianceCodeViolationStatus.Code.Length > 0)
				{
					if((res = (ir.AutoComplianceCodeViolationStatus).CheckInDatabase()).HasFailed)
					{
						// For example, a grid ID of gCodes gives
						// "gCodes!AutoComplianceCodeViolationStatus.Code".
						string strId = gs.ID + "!AutoComplianceCodeViolationStatus.Code";
						SetValidationMessage(strId, m_INVALIDCODEVIOLATION);
					}
				}
			}
			return res;
		}//End ValidateCodeViolStatus
		#endregion
  

		#region AddInspectionResult
		/// <summary>
		/// Adds a new code or updates an existing one
		/// </summary>
		/// <returns></returns>
		public Result AddInspectionResult()
		{
			Result myResult = Result.Success;
			bool isUpdable = true;
			Result valResult = Result.Success;
			
			IInspectionResult tIR;

			// Reads the flag InitView stored: true means add, false means update.
			bool withFlag = (bool)this.GetStateValue("IsNew");

			// Check for a new panel applet before validating.
			if(base.ValidatePageControls())	
			{
			
			
				IInspectionResult  inspResult = (IInspectionResult)this.CompList.GetByID("InspectionResult");
 
				if( inspResult != null )
				{
					if(withFlag) //new code
					{	
						//set variable
						tIR = (IInspectionResult) NewComponent ("Welririx.CDR.CodeEnforcement.InspectionResult");
  
						if (tIR != null)    
						{
							//First check if the record is already present in the table
							if(inspResult.Code!=null && inspResult.Code.Length > 0 && inspResult.Code.CompareTo(" ")!=0)   
							{
								tIR.Code = inspResult.Code;  
								myResult = tIR.LoadByKey();
							}

							// A successful load that finds a row means the code is taken; a
							// message names it, nothing is saved, and the popup stays open.
							if(myResult.IsSuccess && !myResult.IsNoDataFound)
							{
								this.OpenMessageBox("The Result code " + inspResult.Code + " already exists in the table.");
								isUpdable = false;
							}
							//otherwise add a new InspectionResult now.
							else
							{ 
								if(myResult.IsSuccess)
								{
									if(isUpdable)
									{
										myResult = inspResult.AddInspectionResult();
										if(myResult.IsSuccess)
										{
											this.CloseModalView(inspResult);
										}
									}
								}
							}
						}
					}
					else
					{
						// Only on the update path, a formula with no display name is cleared
						// before the record is saved.
						if (inspResult.AddFollowUpInspectionFormula.HandlerDisplayName.Length == 0)
							inspResult.AddFollowUpInspectionFormula.Clear();
						if (inspResult.InspScheduleDateFormula.HandlerDisplayName.Length == 0)
							inspResult.InspScheduleDateFormula.Clear();

						myResult = inspResult.UpdateInspectionResult();
						
						if(myResult.IsSuccess)
						{
							this.CloseModalView(inspResult);
						}
					}
				}/*inspResult != null*/
				
			}

			return myResult;
		}//AddInspectionResult
		#endregion

		#region  OnConditionFormulaPopup
		public Welririx.Core.Result OnConditionFormulaPopup()
		{
			//First, get and store parameters necessary for opening the applet. 
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			// Stores the caller's source ID under the instance-specific session key before the
			// formula popup opens.
			VContext.Session[SessionPopupSource] = this.VContext.SourceID;
			// OnScheduleFormulaPopup calls the same child applet; only the column name and the
			// close handler differ.
			result = this.CallChildApplet(
								"Welririx.CDR.CodeEnforcement.CaseReInspectionFrmlaPopupApplet" , 
								new EventDelegate( this.ConditionFormulaPopupClosed), 
								true,  
								"Welririx.CDR.CodeEnforcement.Case" ,   
								"FollowUpInspectiolnConditionFormula",  //EventHandlerTableColumn
								-1,  //EventHandlerDetailKey
								"Formula Popup",  //Title
								7081, 
								7082, 
								7083  );

			return result;
		}//EndOnConditionFormulaPopup
		#endregion
		#region  ConditionFormulaPopupClosed  
		/// <summary>
		/// Formula Popup (CRM Study Doc file 800= CDR_WIN_Legacy!F_CrmStudyDoc)
		/// </summary>
		/// <param name="val"> This is a GridState object</param>
		/// <returns></returns>
		public Result ConditionFormulaPopupClosed(params object[] val)
		{
			Result myresult = Welririx.Core.Result.Success;
	
			// The popup returns a GridState whose selected key is the handler key. Keys of 1 or
			// less are ignored: "1" changes nothing, while "12" loads handler 12 and shows its
			// display name in ebFollowupInspCondition.
			if(val != null && val.Length > 0 && ((Welririx.UI.Web.Controls.GridState)val[0]).SelectedKey != null)
			{
				int nUniqueID = int.Parse(((Welririx.UI.Web.Controls.GridState)val[0]).SelectedKey.ToString() );
				if ( nUniqueID > 1 )
				{
					IInspectionResult objIR = (IInspectionResult)CompList.GetByID ( "InspectionResult" );
					if ( objIR != null )
					{
						objIR.AddFollowUpInspectionFormula.HandlerKey = nUniqueID;
						myresult = objIR.AddFollowUpInspectionFormula.LoadByKey();
						if(myresult.IsSuccess)
						{
							this.SetControlValue("ebFollowupInspCondition", objIR.AddFollowUpInspectionFormula.HandlerDisplayName);
						}
					}
				}
			}
			return myresult;
		}//ConditionFormulaPopupClosed    
		#endregion

		#region  OnScheduleFormulaPopup
		public Welririx.Core.Result OnScheduleFormulaPopup()
		{
			//First, get and store parameters necessary for opening the applet. 
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			VContext.Session[SessionPopupSource] = this.VContext.SourceID;
			result = this.CallChildApplet(
				"Welririx.CDR.CodeEnforcement.CaseReInspectionFrmlaPopupApplet" , 
				new EventDelegate( this.ScheduleFormulaPopupClosed), 
				true,  
				"Welririx.CDR.CodeEnforcement.Case" ,   
				"InspectionScheduleDate",  //EventHandlerTableColumn
				-1,  //EventHandlerDetailKey
				"Formula Popup",  //Title
				7081, 
				7082, 
				7083  );

			return result;
		}//EndOnScheduleFormulaPopup
		#endregion
		#region  ScheduleFormulaPopupClosed  
		/// <summary>
		/// Formula Popup (CRM Study Doc file 800= CDR_WIN_Legacy!F_CrmStudyDoc)
		/// </summary>
		/// <param name="val"> This is a GridState object</param>
		/// <returns></returns>
		public Result ScheduleFormulaPopupClosed(params object[] val)
		{
			Result myresult = Welririx.Core.Result.Success;
	
			// Mirrors ConditionFormulaPopupClosed, but sets the schedule date formula and fills
			// the ebScheduledFormula box.
			if(val != null && val.Length > 0 && ((Welririx.UI.Web.Controls.GridState)val[0]).SelectedKey != null)
			{
				int nUniqueID = int.Parse(((Welririx.UI.Web.Controls.GridState)val[0]).SelectedKey.ToString() );
				if ( nUniqueID > 1 )
				{
					IInspectionResult objIR = (IInspectionResult)CompList.GetByID ( "InspectionResult" );
					if ( objIR != null )
					{
						objIR.InspScheduleDateFormula.HandlerKey = nUniqueID;
						myresult = objIR.InspScheduleDateFormula.LoadByKey();
						if(myresult.IsSuccess)
						{
							this.SetControlValue("ebScheduledFormula", objIR.InspScheduleDateFormula.HandlerDisplayName);
						}
					}
				}
			}
			return myresult;
		}//ScheduleFormulaPopupClosed    
		#endregion

	}
}
