/*
 * Defines the fee groups of a case type and lists those of one case type as a table of code and
 * description. It finds them through ComponentLookup and reads each one by its key.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IFeeGroup : IComponent
    {
        int FeeGroupKey { get; set; }
        string Code { get; set; }
        string Description { get; set; }
        ICaseType CaseType { get; set; }
        Result GetFeeGroupsByApplicationType(ref DataSet dataSet, string applicationType);
    }

    /// <summary>A fee schedule group of an application (case) type.</summary>
    public class FeeGroup : Component, IFeeGroup
    {
        [ComponentKey] public int FeeGroupKey { get; set; }
        [ComponentID] public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }

        /// <summary>
        /// Fills a table (Code, Description) with the fee groups of the case type whose key is
        /// given; NoDataFound when it has none.
        /// </summary>
        public Result GetFeeGroupsByApplicationType(ref DataSet dataSet, string applicationType)
        {
            int caseTypeKey;
            // Text that is not an int leaves the key at 0, which ComponentLookup treats as none:
            // "42" lists the groups of case type 42, while "abc" or null lists the groups whose
            // case type is unset.
            int.TryParse(applicationType, out caseTypeKey);
            DataTable table = new DataTable("FeeGroup");
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (object key in ComponentLookup.FindKeys(GetType(), "CaseType", caseTypeKey))
            {
                FeeGroup group = new FeeGroup();
                // The key is unboxed as int, so stored fee group keys must be ints.
                group.FeeGroupKey = (int)key;
                group.LoadByKey();
                table.Rows.Add(group.Code, group.Description);
            }
            // The caller's data set is always replaced, and it holds an empty table when nothing
            // matched.
            dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return table.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
        }
    }

    public interface IFeeGroupCollection : IComponentCollection
    {
    }

    public class FeeGroupCollection : ComponentCollection<FeeGroup>, IFeeGroupCollection
    {
    }
}
