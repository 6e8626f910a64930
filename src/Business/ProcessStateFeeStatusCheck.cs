/*
 * Describes one fee requirement of a milestone status check, plus a collection of such rows. A row
 * holds a FeeStatus value directly and links its parent check and fee type as objects. The
 * collection can be filtered by the parent check and by the fee type.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core.Business;

    public interface IProcessStateFeeStatusCheck : IComponent
    {
        int ProcessStateFeeStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; set; }
        FeeStatus FeeStatus { get; set; }
        IFeeType FeeType { get; set; }
    }

    /// <summary>A fee status check row: the case's fee of this type must have reached this status.</summary>
    public class ProcessStateFeeStatusCheck : Component, IProcessStateFeeStatusCheck
    {
        [ComponentKey] public int ProcessStateFeeStatusCheckKey { get; set; }
        /// <summary>
        /// A plain auto-property, not a Reference link, so no object is loaded for it.
        /// </summary>
        public FeeStatus FeeStatus { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Reference<IProcessStateStatusCheck>(); } set { SetReference(value); } }
        public IFeeType FeeType { get { return Reference<IFeeType>(); } set { SetReference(value); } }
    }

    public interface IProcessStateFeeStatusCheckCollection : IComponentCollection
    {
        int ProcessStateStatusCheck { get; set; }
        int FeeType { get; set; }
    }

    public class ProcessStateFeeStatusCheckCollection : ComponentCollection<ProcessStateFeeStatusCheck>, IProcessStateFeeStatusCheckCollection
    {
        public int ProcessStateStatusCheck { get; set; }
        /// <summary>
        /// Int filter on the fee type, alongside the parent-check filter. The interface declares
        /// both.
        /// </summary>
        public int FeeType { get; set; }
    }
}
