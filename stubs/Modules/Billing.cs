// Stand-in for the Billing module: bill types.
namespace Welririx.Billing
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    public interface IBillType : IComponent
    {
        int BillTypeKey { get; set; }
        string BillType { get; set; }
        Result Load(IComponentFilter where);
    }

    public class BillType : Component, IBillType
    {
        [ComponentKey] public int BillTypeKey { get; set; }
        [ComponentID] public string BillTypeName { get; set; }
        public int BillingFamily { get; set; }
        public DateTime ExpireDate { get; set; }

        string IBillType.BillType { get { return BillTypeName; } set { BillTypeName = value; } }

        /// <summary>Loads the first bill type that matches the operatives.</summary>
        public Result Load(IComponentFilter where)
        {
            foreach (object key in ComponentStore.Keys(typeof(BillType)))
            {
                BillType row = new BillType();
                if (ComponentStore.Read(row, key) && where.Matches(row))
                    return ComponentStore.Read(this, key) ? Result.Success : Result.NoDataFound;
            }
            return Result.NoDataFound;
        }
    }
}
