namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// Base of the codes defined per case type (condition, inspection and review types): a code
    /// unique within its case type, optionally added on at a milestone under a condition formula.
    /// </summary>
    public abstract class CaseTypeItem : Component
    {
        [ComponentID] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICaseProcessState AddOnProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
        public IEventHandler AddOnConditionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }

        /// <summary>Loads the row with this code (any case) within this case type.</summary>
        public override Result LoadByID()
        {
            return ComponentLookup.ReadWhere(this, "Code", Code, "CaseType", ComponentStore.StoredValue(this, "CaseType"));
        }

        /// <summary>
        /// Success when an effective row with this code exists for the case type (its key is then
        /// set on this component); NoDataFound otherwise.
        /// </summary>
        protected Result Validate()
        {
            foreach (object key in ComponentLookup.FindKeys(GetType(), "Code", Code, "CaseType", ComponentStore.StoredValue(this, "CaseType")))
            {
                CaseTypeItem row = (CaseTypeItem)Activator.CreateInstance(GetType());
                ComponentStore.Read(row, key);
                if (row.IsEffective)
                {
                    PrimaryKeyValue = key;
                    return Result.Success;
                }
            }
            return Result.NoDataFound;
        }

        /// <summary>
        /// Fills the first table of the data set with the rows of the process state's case type
        /// (every case type when the state is not given) whose code starts with the given text, one
        /// row per code: code, effective date, expire date, description, key.
        /// </summary>
        protected Result GetDistinct(ref DataSet types, string code, int processStateKey)
        {
            int caseType = 0;
            if (processStateKey > 1)
            {
                ICaseProcessState state = ComponentFactory.Create<ICaseProcessState>(CurrentUser);
                state.ProcessStateKey = processStateKey;
                if (!state.LoadByKey().IsNoDataFound)
                    caseType = state.CaseType.CaseTypeKey;
            }
            DataTable table = new DataTable("Types");
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("EffectiveDate", typeof(DateTime));
            table.Columns.Add("ExpireDate", typeof(DateTime));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Key", typeof(int));
            HashSet<string> codes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (object key in ComponentStore.Keys(GetType()))
            {
                CaseTypeItem row = (CaseTypeItem)Activator.CreateInstance(GetType());
                ComponentStore.Read(row, key);
                if (caseType > 1 && !ComponentStore.SameKey(ComponentStore.StoredValue(row, "CaseType"), caseType))
                    continue;
                if (!row.Code.StartsWith((code ?? "").Trim(), StringComparison.OrdinalIgnoreCase) || !codes.Add(row.Code))
                    continue;
                table.Rows.Add(row.Code, DateOrNull(row.EffectiveDate), DateOrNull(row.ExpireDate), row.Description, key);
            }
            types = new DataSet();
            types.Tables.Add(table);
            return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
        }

        private static object DateOrNull(DateTime date)
        {
            return date == DateTime.MinValue ? (object)DBNull.Value : date;
        }

        /// <summary>
        /// The message naming the components whose property still holds the key, or "" when
        /// none does.
        /// </summary>
        internal static string UsedBy(string name, object key, string property, params Type[] referrers)
        {
            List<string> found = referrers.Where(t => ComponentStore.FindKey(t, property, key) != null).Select(t => t.Name).ToList();
            return found.Count == 0 ? "" : name + " is in use (" + string.Join(", ", found) + ") and cannot be deleted.";
        }
    }
}
