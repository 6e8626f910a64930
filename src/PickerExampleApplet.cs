using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Example of what another module does to open the filter code picker and the check type
	/// picker: it looks the codes the user typed up to the arguments the pickers take, opens a
	/// picker as a child applet and shows what the picker hands back.
	/// </summary>
	public class PickerExampleApplet : VisualApplet
	{
		protected override string PageUrl { get { return PagePath + "/PickerExample.aspx"; } }

		/// <summary>
		/// Opens the filter code picker: case groups take the case type code, the other group
		/// types the key of the case type's hearing, inspection or review type with the code.
		/// </summary>
		public Result OnFilterCodePicker()
		{
			CDRFilterCodeGroupType type = (CDRFilterCodeGroupType)Enum.Parse(typeof(CDRFilterCodeGroupType), (string)GetControlValue("ddGroupType"));
			string typeCode = (string)GetControlValue("ebTypeCode");
			object initialType = GetControlValue("ebCaseType");
			if (type != CDRFilterCodeGroupType.CaseGroup)
			{
				initialType = 0;
				ICaseType oCaseType = LoadCaseType();
				if (type == CDRFilterCodeGroupType.HearingResult)
				{
					foreach (ICaseHearingType oHearingType in oCaseType.HearingTypes)
					{
						if (oHearingType.HearingType == typeCode)
						{
							initialType = oHearingType.HearingTypeKey;
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.InspectionResult)
				{
					IInspectionType oInspType = (IInspectionType)NewComponent("Welririx.CDR.CodeEnforcement.InspectionType");
					oInspType.CaseType = oCaseType;
					oInspType.Code = typeCode;
					if (!oInspType.LoadByID().IsNoDataFound)
					{
						initialType = oInspType.CaseInspTypeKey;
					}
				}
				else
				{
					IReviewType oReviewType = (IReviewType)NewComponent("Welririx.CDR.CodeEnforcement.ReviewType");
					oReviewType.CaseType = oCaseType;
					oReviewType.Code = typeCode;
					if (!oReviewType.LoadByID().IsNoDataFound)
					{
						initialType = oReviewType.ReviewTypeKey;
					}
				}
			}
			return CallChildApplet("Welririx.CDR.CodeEnforcement.CaseFilterCodePopupApplet", new EventDelegate(OnFilterCodePickerClosed), type, initialType, (string)GetControlValue("ebInitialCode"));
		}

		/// <summary>The filter code picker hands back { code, "", 1 }; a cancelled picker nothing.</summary>
		public Result OnFilterCodePickerClosed(params object[] info)
		{
			if (info.Length > 0)
			{
				SetControlValue("lblPicked", info[0]);
			}
			return Result.Success;
		}

		/// <summary>Opens the check type picker for the condition or inspection types of the case type's milestone.</summary>
		public Result OnCheckTypePicker()
		{
			string type = (string)GetControlValue("ddCheckType");
			ICaseProcessState oState = (ICaseProcessState)NewComponent("Welririx.CDR.CodeEnforcement.CaseProcessState");
			oState.CaseType = LoadCaseType();
			oState.Code = (string)GetControlValue("ebMilestone");
			oState.LoadByID();
			return CallChildApplet("Welririx.CDR.CodeEnforcement.CaseWorkflowManagerCheckTypePopupApplet", new EventDelegate(OnCheckTypePickerClosed), (string)GetControlValue("ebCheckCode"), type, type + " Types", oState.ProcessStateKey);
		}

		/// <summary>The check type picker hands back its grid state and the ID of the code column.</summary>
		public Result OnCheckTypePickerClosed(params object[] info)
		{
			if (info.Length > 1 && info[0] is GridState)
			{
				SetControlValue("lblPicked", ((GridState)info[0]).SelectedRows[0].Cells[(string)info[1]].Value);
			}
			return Result.Success;
		}

		private ICaseType LoadCaseType()
		{
			ICaseType oCaseType = (ICaseType)NewComponent("Welririx.CDR.CodeEnforcement.CaseType");
			oCaseType.CaseType = (string)GetControlValue("ebCaseType");
			oCaseType.LoadByID();
			return oCaseType;
		}
	}
}
