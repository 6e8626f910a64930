namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;

    /// <summary>
    /// Base of the detail types (case, hearing, inspection and review): a custom detail page
    /// (ClassName) offered under a condition formula, guarded by its own access item.
    /// </summary>
    public abstract class DetailType : Component
    {
        public string Description { get; set; } = "";

        /// <summary>Full class name of the detail page.</summary>
        public string ClassName { get; set; } = "";
        public int DisplayOrder { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IEventHandler AddOnConditionFormula { get { return Reference<IEventHandler>(); } set { SetReference(value); } }
        public IAccessItem AccessItem { get { return Reference<IAccessItem>(); } set { SetReference(value); } }
    }
}
