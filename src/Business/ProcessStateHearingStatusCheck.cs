namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IProcessStateHearingStatusCheck : IComponent
    {
        int ProcessStateHearingStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; set; }
        ICaseHearingType HearingType { get; set; }
        ICaseHearingResult HearingResult { get; set; }
        bool IsDirty();
        long ValidateHearingStatusCheck(IProcessStateStatusCheck statusCheck);
        Result DeleteProcessStateStatusCheck();
    }

    /// <summary>A hearing status check row: the case needs a hearing of this type (with this result, when one is given).</summary>
    public class ProcessStateHearingStatusCheck : Component, IProcessStateHearingStatusCheck
    {
        public const long Valid = 0L;
        public const long DuplicateCheck = 3993994L;
        public const long InvalidHearingResult = 3993995L;
        public const long InvalidHearingType = 3993996L;

        [ComponentKey] public int ProcessStateHearingStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        public ICaseHearingType HearingType { get { return Reference<ICaseHearingType>(); } set { SetReference(value); } }
        public ICaseHearingResult HearingResult { get { return Reference<ICaseHearingResult>(); } set { SetReference(value); } }

        /// <summary>True for a new row and for one whose hearing type or result differs from the stored row.</summary>
        public bool IsDirty()
        {
            ProcessStateHearingStatusCheck stored = new ProcessStateHearingStatusCheck();
            stored.CurrentUser = CurrentUser;
            if (ProcessStateHearingStatusCheckKey <= 1 || !ComponentStore.Read(stored, ProcessStateHearingStatusCheckKey))
                return true;
            return stored.HearingType.HearingTypeKey != HearingType.HearingTypeKey || stored.HearingType.HearingType != HearingType.HearingType
                || stored.HearingResult.Code != HearingResult.Code;
        }

        /// <summary>
        /// Resolves the hearing type (by key, else, or when the row names another type, by name in
        /// its case type) and the result (by code) and answers Valid, InvalidHearingType,
        /// InvalidHearingResult or DuplicateCheck when another row of the status check has the same
        /// type and result.
        /// </summary>
        public long ValidateHearingStatusCheck(IProcessStateStatusCheck statusCheck)
        {
            Component hearingType = (Component)HearingType;
            if (HearingType.HearingTypeKey <= 1 && HearingType.HearingType.Trim().Length == 0)
                return InvalidHearingType;
            CaseHearingType stored = new CaseHearingType();
            bool sameName = ComponentStore.Read(stored, HearingType.HearingTypeKey)
                && string.Equals(stored.HearingType, HearingType.HearingType.Trim(), System.StringComparison.OrdinalIgnoreCase);
            Result found = HearingType.HearingTypeKey > 1 && sameName ? HearingType.LoadByKey()
                : ComponentLookup.ReadWhere(hearingType, "HearingType", HearingType.HearingType.Trim(), "CaseType", ComponentStore.StoredValue(hearingType, "CaseType"));
            if (!found.IsSuccess || found.IsNoDataFound)
                return InvalidHearingType;
            if (HearingResult.Code.Length > 0)
            {
                found = HearingResult.LoadByID();
                if (!found.IsSuccess || found.IsNoDataFound)
                    return InvalidHearingResult;
            }
            foreach (IProcessStateHearingStatusCheck other in statusCheck.ProcessStateHearingStatusChecks)
            {
                bool self = ReferenceEquals(other, this) || (ProcessStateHearingStatusCheckKey > 1 && other.ProcessStateHearingStatusCheckKey == ProcessStateHearingStatusCheckKey);
                if (!self && other.HearingType.HearingTypeKey == HearingType.HearingTypeKey
                    && string.Equals(other.HearingResult.Code, HearingResult.Code, System.StringComparison.OrdinalIgnoreCase))
                    return DuplicateCheck;
            }
            return Valid;
        }

        /// <summary>Deletes the row in a transaction of its own.</summary>
        public Result DeleteProcessStateStatusCheck()
        {
            BeginTransaction("DeleteProcessStateStatusCheck");
            Result result = Delete();
            if (result.IsSuccess)
                CommitTransaction("DeleteProcessStateStatusCheck");
            else
                RollBackTransaction("DeleteProcessStateStatusCheck");
            return result;
        }
    }

    public interface IProcessStateHearingStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheck { get; set; }
    }

    public class ProcessStateHearingStatusCheckCollection : ComponentCollection<ProcessStateHearingStatusCheck>, IProcessStateHearingStatusCheckCollection
    {
        public int ProcessStateStatusCheck { get; set; }
    }
}
