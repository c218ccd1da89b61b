/*
 * Tests InitialContext against the files NamingFixture writes: loading and ${...} expansion,
 * building and binding components on lookup, bind operations, subcontexts, the static context, the
 * fallback to the context file in the current directory, and the manager factory. The whole class
 * shares one fixture and so one root folder. The collection attribute keeps these tests from
 * running at the same time as the other tests that change the current directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using BRAMEDEX.EnterpriseLibrary.Naming;
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Xunit;

namespace Tests.Naming
{
    /// <summary>In the collection of the other tests that change the current directory.</summary>
    [Collection("Windows Forms")]
    public class InitialContextTests : IClassFixture<NamingFixture>
    {
        private readonly NamingFixture fixture;

        public InitialContextTests(NamingFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ContextStartsFromItsFile()
        {
            // A context that loads cleanly has null Exceptions. Colour expands ${colours[1]} to
            // the second list item, "green", and home expands ${root}.
            InitialContext context = new InitialContext(fixture.ContextFile);

            Assert.Null(context.Exceptions);
            Assert.Equal(fixture.Root, context.ContextRootDirectory);
            Assert.Equal("green", context.Environment["Colour"]);
            Assert.Equal(fixture.Root + "/home", context.ContextGlobalEntries["home"]);
            // The logger is set up from logConfig, which writes to context.log in the root.
            Assert.Contains("Initialized logger on InitialContext", File.ReadAllText(Path.Combine(fixture.Root, "context.log")));

            // A reference back to an entry being resolved is dropped; one with no closing brace stays.
            string looped = fixture.Write("looped.config", "<context><root>" + fixture.Root + "</root>"
                + "<environment><add name='Echo'>${ping} at ${open</add></environment><globalEntries>"
                + "<add name='ping'>${pong}</add><add name='pong'>p${pang}</add><add name='pang'>${pong}</add></globalEntries></context>");
            // Runs on a task with a timeout so that a loop in resolution fails the test instead of
            // hanging. Echo needs ping, which needs pong, which is p${pang}. pang refers back to
            // pong, which is still being resolved, so that reference is dropped and pong becomes
            // "p". Echo therefore ends as "p at ${open".
            Task<InitialContext> start = Task.Run(() => new InitialContext(looped));
            Assert.True(start.Wait(TimeSpan.FromSeconds(10)), "the context never started");
            Assert.Equal("p at ${open", start.Result.Environment["Echo"]);
        }

        [Fact]
        public void LoadErrorsAreKeptNotThrown()
        {
            // A missing file does not make the constructor throw. The failure is recorded in
            // Exceptions instead.
            InitialContext context = new InitialContext(Path.Combine(fixture.Root, "missing.config"));
            Assert.NotEmpty(context.Exceptions);
        }

        [Fact]
        public void LookupBuildsConfiguresAndBindsTheComponent()
        {
            InitialContext context = new InitialContext(fixture.ContextFile);
            // The two-argument constructor gets "Hello World" and 3. The properties are set next,
            // and then Greet is called with "Ann of <root>/home", which fills Said.
            Greeter greeter = (Greeter)context.Lookup("greeter");

            Assert.Equal("Hello World", greeter.Greeting);
            Assert.Equal(3, greeter.Times);
            Assert.Equal("Hello World Ann of " + fixture.Root + "/home", greeter.Said);
            // Only ${...} is expanded, so the literal "{0}" stays as it is.
            Assert.Equal("{0} Hello World", greeter.PartnerGreeting);
            Assert.Equal("a", greeter.Items[0]);
            Assert.Equal("Hi!", ((Greeter)greeter.Items[1]).Greeting);
            Assert.Equal("v", greeter.Map["k"]);
            // sub/made is built once through its factory and bound, so the list and the map hold
            // the same instance.
            Assert.Same(greeter.Items[1], greeter.Map["made"]);
            Assert.Equal(new[] { 4, 2 }, greeter.Numbers);
            Assert.Equal(7, greeter.Scores["ann"]);
            Assert.Same(context, greeter.Context);
            Assert.Same(context.Logger, greeter.Logger);
            Assert.Null(greeter.Missing);
            // A second lookup returns the bound instance and does not build a new one.
            Assert.Same(greeter, context.Lookup("greeter"));
            // echoer's reference greeter.Greeting takes a property of another component.
            Assert.Equal("Hello World", ((Greeter)context.Lookup("echoer")).PartnerGreeting);

            // A key that a global dictionary lacks gives "".
            fixture.Write("sized.config", NamingFixture.Component("<properties><add name='Greeting'>${sizes[s]}${sizes[xl]}</add></properties>"));
            // ${sizes[s]} gives "small" and ${sizes[xl]} gives "", so the result is "small".
            Assert.Equal("small", ((Greeter)context.Lookup("sized")).Greeting);
        }

        [Fact]
        public void CircularReferenceThroughPropertiesIsSetOnceBothExist()
        {
            InitialContext context = new InitialContext(fixture.ContextFile);
            // partnerA refers to partnerB, which refers back to partnerA. The test expects both
            // objects to exist and each one's Partner to point to the other.
            Greeter a = (Greeter)context.Lookup("partnerA");

            Assert.Equal("B", a.Partner.Greeting);
            Assert.Same(a, a.Partner.Partner);
        }

        [Fact]
        public void BindRebindUnbindAndRename()
        {
            InitialContext context = new InitialContext(fixture.ContextFile);
            context.Bind("x", "one");
            // ReBind replaces the value bound under "x".
            context.ReBind("x", "two");
            Assert.Equal("two", context.Lookup("x"));

            context.Rename("x", "y");
            Assert.Equal("two", context.Lookup("y"));
            // A name that is not bound looks up as null.
            Assert.Null(context.Lookup("x"));

            context.UnBind("y");
            Assert.Null(context.Lookup("y"));
            // An empty name cannot be bound.
            Assert.Throws<NamingException>(() => context.Bind("", "z"));
            Assert.Equal("y", context.ComposeName(new CompositeName("y"), new CompositeName()).ToString());
        }

        [Fact]
        public void SubcontextsFromFilesAndReferences()
        {
            InitialContext context = new InitialContext(fixture.ContextFile);

            // The subcontext has no global entries, so an unknown ${name} becomes "" there too.
            Task<object> inner = Task.Run(() => context.DefaultContext.Lookup("inner"));
            Assert.True(inner.Wait(TimeSpan.FromSeconds(10)), "the lookup never ended");
            Assert.Equal("inner", ((Greeter)inner.Result).Greeting);
            Assert.Same(context.DefaultContext, context.GetSubcontext());
            // otherContext is built from otherContext.config as a SubContextConfiguration
            // component.
            Assert.NotNull(context.GetSubcontext("otherContext"));

            // CreateSubcontext replaces the configured one under the same name, and
            // DestroySubcontext then removes it.
            INamingContext created = context.CreateSubcontext("otherContext");
            Assert.Same(created, context.GetSubcontext("otherContext"));
            context.DestroySubcontext("otherContext");
            Assert.Null(context.GetSubcontext("otherContext"));
        }

        [Fact]
        public void StaticContextFollowsTheAppSetting()
        {
            string file = System.Configuration.ConfigurationManager.AppSettings[InitialContext.CONTEXT_SETTINGS_KEY_NAME];
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The context file is copied to the path the app setting names, so the parameterless
            // constructor reads it.
            File.Copy(fixture.ContextFile, file, true);

            Assert.Equal(fixture.Root, new InitialContext().ContextRootDirectory);

            InitialContext.StaticInit(file);
            InitialContext first = InitialContext.StaticContext;
            Assert.Same(first.DefaultContext, InitialContext.GetContext(null));
            Assert.NotNull(InitialContext.GetContext("otherContext"));

            // Reload builds a new static instance, and Unload leaves no static context
            // initialized.
            InitialContext.Reload();
            Assert.NotSame(first, InitialContext.StaticContext);
            InitialContext.Unload();
            Assert.False(InitialContext.Initialized);
        }

        [Fact]
        public void WithoutTheAppSettingTheContextReadsOndiConfig()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = fixture.Write("bare.config", "<configuration />");
            // The new domain's config has no context app setting. Its parameterless constructor
            // therefore reads the context file in the current directory, which is set to the
            // fixture root.
            AppDomain domain = AppDomain.CreateDomain("no app setting", null, setup);
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = fixture.Root;
            try
            {
                domain.DoCallBack(LookUpTheGreeter);
                // Only the greeting string crosses back, through domain data set by
                // LookUpTheGreeter.
                Assert.Equal("Hello World", domain.GetData("greeting"));
            }
            finally
            {
                // The current directory is restored even when the callback fails, because other
                // tests depend on it.
                Environment.CurrentDirectory = previous;
                AppDomain.Unload(domain);
            }
        }

        private static void LookUpTheGreeter()
        {
            AppDomain.CurrentDomain.SetData("greeting", ((Greeter)new InitialContext().Lookup("greeter")).Greeting);
        }

        [Fact]
        public void ManagerByNameFromConfiguration()
        {
            string file = fixture.Write("app.config", @"<configuration><configSections>
  <section name='namingContexts' type='BRAMEDEX.EnterpriseLibrary.Naming.Configuration.NamingContextSettings, BRAMEDEX.EnterpriseLibrary' />
</configSections><namingContexts defaultContext='main'><contexts>
  <add name='main' filePath='" + fixture.ContextFile + @"' />
  <add name='sub' filePath='" + Path.Combine(fixture.Root, "sub", "ondi.config") + @"' />
</contexts></namingContexts></configuration>");
            NamingContextManagerFactory factory = new NamingContextManagerFactory(new FileConfigurationSource(file));

            // Create(null) picks the defaultContext "main", whose file is the fixture's context
            // file.
            Assert.Equal("Hello World", ((Greeter)factory.Create(null).Context.Lookup("greeter")).Greeting);
            Assert.Equal(Path.Combine(fixture.Root, "sub"), ((InitialContext)factory.Create("sub").Context).ContextRootDirectory);
        }
    }
}
