// The component store is static: tests that use it must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using System.IO;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Xunit;

    /// <summary>A fresh store loaded with the web root's seed data, and a user to work as.</summary>
    internal static class TestStore
    {
        private static string s_seedFile;

        /// <summary>Empties the store, reloads the seed rows and returns the user.</summary>
        public static ApplicationUser Reset()
        {
            ComponentStore.Reset(SeedFile);
            return new ApplicationUser("admin");
        }

        /// <summary>src/App_Data/SeedData.xml, found by walking up from the test assembly's folder.</summary>
        public static string SeedFile
        {
            get
            {
                if (s_seedFile != null)
                    return s_seedFile;
                for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string file = Path.Combine(dir.FullName, "src", "App_Data", "SeedData.xml");
                    if (File.Exists(file))
                        return s_seedFile = file;
                }
                throw new FileNotFoundException("src/App_Data/SeedData.xml not found above " + AppDomain.CurrentDomain.BaseDirectory);
            }
        }

        /// <summary>A new component by moniker, as the applets create them.</summary>
        public static T New<T>(string className, object user)
        {
            return (T)ServerApplication.NewComponent("Welririx.CDR.CodeEnforcement." + className, null, user);
        }

        /// <summary>A new component of the class named after the interface, by moniker.</summary>
        public static T New<T>(object user)
        {
            return New<T>(typeof(T).Name.Substring(1), user);
        }

        /// <summary>Adds the component and fails the test when the add fails.</summary>
        public static T Saved<T>(T component) where T : IComponent
        {
            Result result = component.Add();
            Assert.True(result.IsSuccess, result.Description);
            return component;
        }

        /// <summary>A case type saved as the manager saves a new one: with every status code and its default constraints.</summary>
        public static ICaseType CaseType(object user, string name)
        {
            ICaseType caseType = New<ICaseType>(user);
            caseType.CaseType = name;
            caseType.ProcessCollectionsRecursively = true;
            caseType.AddStatusCodes();
            caseType.AddConstraints();
            return Saved(caseType);
        }

        /// <summary>A milestone saved as the manager saves a new one: with its default constraints.</summary>
        public static ICaseProcessState Milestone(object user, ICaseType caseType, string code, ICaseProcessState next = null, DateTime expires = default(DateTime))
        {
            ICaseProcessState state = New<ICaseProcessState>(user);
            state.Code = code;
            state.CaseType = caseType;
            state.ExpireDate = expires;
            if (next != null)
                state.DefaultNextState = next;
            state.ProcessCollectionsRecursively = true;
            state.AddConstraints();
            return Saved(state);
        }

        /// <summary>The stored row of the type with the key, read into a new component.</summary>
        public static T Load<T>(object user, object key) where T : IComponent
        {
            T component = New<T>(user);
            component.PrimaryKey = key;
            return component.LoadByKey().IsNoDataFound ? default(T) : component;
        }
    }
}
