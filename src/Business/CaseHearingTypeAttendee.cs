namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core.Business;

    public interface ICaseHearingTypeAttendee : IComponent
    {
    }

    /// <summary>A person who attends hearings of a hearing type.</summary>
    public class CaseHearingTypeAttendee : Component, ICaseHearingTypeAttendee
    {
        [ComponentKey] public int AttendeeKey { get; set; }
        public ICaseHearingType HearingType { get { return Reference<ICaseHearingType>(); } set { SetReference(value); } }
        public string Title { get; set; } = "";
        public string Name { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    public interface ICaseHearingTypeAttendeeCollection : IComponentCollection
    {
    }

    public class CaseHearingTypeAttendeeCollection : ComponentCollection<CaseHearingTypeAttendee>, ICaseHearingTypeAttendeeCollection
    {
        public int HearingType { get; set; }
    }
}
