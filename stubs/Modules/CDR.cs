// Stand-in for the CDR module shared by the product families: product families, error codes, the
// fee library and the fees charged.
namespace Welririx.CDR
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;

    public enum CDRProductFamily
    {
        Admin = 1,
        CodeEnforcement = 2,
        Codes = 3
    }

    public enum CDRErrorCode : long
    {
        NotSelectedType = 41001
    }

    /// <summary>A fee library type: a fee code of a product family with its fee class.</summary>
    public interface IFeeType : IComponent
    {
        int FeeTypeKey { get; set; }
        string FeeCode { get; set; }
        string FeeDescription { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        int FeeClass { get; set; }
    }

    public class FeeType : Component, IFeeType
    {
        [ComponentKey] public int FeeTypeKey { get; set; }
        [ComponentID] public string FeeCode { get; set; } = "";
        public string FeeDescription { get; set; } = "";
        public CDRProductFamily CDRProductFamily { get; set; }
        public int FeeClass { get; set; }

        /// <summary>Finds the fee code, within the product family when one is set.</summary>
        public override Result LoadByID()
        {
            foreach (object key in ComponentStore.Keys(typeof(FeeType)))
            {
                FeeType row = new FeeType();
                ComponentStore.Read(row, key);
                if (string.Equals(row.FeeCode, FeeCode, System.StringComparison.OrdinalIgnoreCase)
                    && (CDRProductFamily == 0 || row.CDRProductFamily == CDRProductFamily))
                    return ComponentStore.Read(this, key) ? Result.Success : Result.NoDataFound;
            }
            return Result.NoDataFound;
        }
    }

    public class FeeTypeCollection : ComponentCollection<FeeType>
    {
        public CDRProductFamily CDRProductFamily { get; set; }
        public int FeeClass { get; set; }
    }

    /// <summary>Picks a fee library type of a product family and fee class; closes with the grid whose selected key is the FeeTypeKey.</summary>
    public class FeeLibraryPopupApplet : SystemSearchApplet
    {
        public Result InitView(CDRProductFamily family, object feeClass, string code, string description)
        {
            Result result = InitView(typeof(FeeType).FullName, "FeeType.FeeTypeKey", true);
            FeeTypeCollection types = CompList.GetByID("SearchResults") as FeeTypeCollection;
            if (types != null)
            {
                types.CDRProductFamily = family;
                types.FeeClass = Converter.CastToInt(feeClass);
            }
            return result;
        }
    }

    /// <summary>A fee charged on a record of a product family.</summary>
    public class Fee : Component
    {
        [ComponentKey] public int FeeKey { get; set; }
        public int FeeTypeKey { get; set; }
        public CDRProductFamily CDRProductFamily { get; set; }
    }

    public interface IFeeCollection : IComponentCollection
    {
        Result LoadByFeeType(int feeTypeKey, int productFamily);
    }

    public class FeeCollection : ComponentCollection<Fee>, IFeeCollection
    {
        public int FeeTypeKey { get; set; }
        public CDRProductFamily CDRProductFamily { get; set; }

        /// <summary>Loads the fees charged with a fee type of a product family.</summary>
        public Result LoadByFeeType(int feeTypeKey, int productFamily)
        {
            FeeTypeKey = feeTypeKey;
            CDRProductFamily = (CDRProductFamily)productFamily;
            return Load();
        }
    }
}
