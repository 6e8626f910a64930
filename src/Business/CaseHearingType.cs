namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Resources;

    public interface ICaseHearingType : IComponent
    {
        int HearingTypeKey { get; set; }
        string HearingType { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        ITimeSchedule TimeSchedule { get; set; }
        IHearingDetailTypeCollection HearingDetailTypes { get; set; }
        string CheckCollectionConstraints();
        Result DeleteHearingType();
    }

    /// <summary>A hearing type (hearing template) of a case type.</summary>
    public class CaseHearingType : Component, ICaseHearingType
    {
        [ComponentKey] public int HearingTypeKey { get; set; }

        /// <summary>The hearing type's name.</summary>
        public string HearingType { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICaseProcessState AddOnProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public IEventHandler AddOnConditionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public ITimeSchedule TimeSchedule { get { return Reference<ITimeSchedule>(); } set { SetReference(value); } }
        [Children("HearingType")] public IHearingDetailTypeCollection HearingDetailTypes { get { return Children<IHearingDetailTypeCollection>(); } set { SetChildren(value); } }
        [Children("HearingType")] public IHearingTypeGroupLinkCollection FilterGroupLinks { get { return Children<IHearingTypeGroupLinkCollection>(); } set { SetChildren(value); } }
        [Children("HearingType")] public ICaseHearingTypeAttendeeCollection HearingTypeAttendees { get { return Children<ICaseHearingTypeAttendeeCollection>(); } set { SetChildren(value); } }

        /// <summary>What still refers to this type (milestone hearing checks); "" when nothing does.</summary>
        public string CheckCollectionConstraints()
        {
            return CaseTypeItem.UsedBy("Hearing type " + HearingType, HearingTypeKey, "HearingType", typeof(ProcessStateHearingStatusCheck));
        }

        /// <summary>Deletes the type with its detail types, attendees and filter group links.</summary>
        public Result DeleteHearingType()
        {
            return HearingDetailTypes.Delete() + HearingTypeAttendees.Delete() + FilterGroupLinks.Delete() + Delete();
        }
    }

    public interface ICaseHearingTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
    }

    public class CaseHearingTypeCollection : ComponentCollection<CaseHearingType>, ICaseHearingTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
