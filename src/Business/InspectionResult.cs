namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IInspectionResult : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IStatusCode AutoComplianceCodeViolationStatus { get; set; }
        IEventHandler AddFollowUpInspectionFormula { get; set; }
        IEventHandler InspScheduleDateFormula { get; set; }
        Result AddInspectionResult();
        Result UpdateInspectionResult();
    }

    /// <summary>
    /// A result an inspection can be given, with the follow-up it triggers: a condition formula
    /// for a follow-up inspection, a formula for its scheduled date, and the status the case's
    /// code violations take on compliance.
    /// </summary>
    public class InspectionResult : Component, IInspectionResult
    {
        [ComponentKey] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IStatusCode AutoComplianceCodeViolationStatus { get { return Reference<IStatusCode>(); } set { SetReference(value); } }
        public IEventHandler AddFollowUpInspectionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IEventHandler InspScheduleDateFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }

        /// <summary>Adds a new code; one already in the table is refused.</summary>
        public Result AddInspectionResult()
        {
            Result result = PrepareLinks();
            return result.IsSuccess ? Add() : result;
        }

        public Result UpdateInspectionResult()
        {
            Result result = PrepareLinks();
            return result.IsSuccess ? Update() : result;
        }

        /// <summary>
        /// A formula without a display name was removed by the user and is not kept. The compliance
        /// status is the status code whose code was typed; an unknown code is refused.
        /// </summary>
        private Result PrepareLinks()
        {
            if (string.IsNullOrEmpty(AddFollowUpInspectionFormula.HandlerDisplayName))
                AddFollowUpInspectionFormula.Clear();
            if (string.IsNullOrEmpty(InspScheduleDateFormula.HandlerDisplayName))
                InspScheduleDateFormula.Clear();
            IStatusCode status = AutoComplianceCodeViolationStatus;
            string code = status.Code.Trim();
            status.Clear();
            status.Code = code;
            return status.CheckInDatabase();
        }
    }

    public interface IInspectionResultCollection : IComponentCollection
    {
    }

    public class InspectionResultCollection : ComponentCollection<InspectionResult>, IInspectionResultCollection
    {
    }
}
