namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;

    public interface ICaseDetailType : IComponent
    {
        int CaseDetailTypeKey { get; set; }
        string Description { get; set; }
        string ClassName { get; set; }
        DateTime ExpireDate { get; set; }
        ICaseType CaseType { get; set; }
        ICaseProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IAccessItem AccessItem { get; set; }
        UserInfo UserInfo { get; }
    }

    /// <summary>A detail page of the cases of a case type, optionally added on at a milestone.</summary>
    public class CaseDetailType : DetailType, ICaseDetailType
    {
        [ComponentKey] public int CaseDetailTypeKey { get; set; }

        /// <summary>Whether the page is shown when a case is started.</summary>
        public bool IsShownInStartCase { get; set; }
        public ICaseType CaseType { get { return Reference<ICaseType>(); } set { SetReference(value); } }
        public ICaseProcessState AddOnProcessState { get { return Reference<ICaseProcessState>(); } set { SetReference(value); } }
    }

    public interface ICaseDetailTypeCollection : IComponentCollection
    {
        int CaseType { get; set; }
        int AddOnProcessState { get; set; }
    }

    public class CaseDetailTypeCollection : ComponentCollection<CaseDetailType>, ICaseDetailTypeCollection
    {
        public int CaseType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
