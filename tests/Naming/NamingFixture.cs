/*
 * Defines a component type and a fixture that writes a context file and its component files into a
 * temporary root. Greeter has a constructor with arguments, static factory methods, collection and
 * object properties, and a method that records its argument, so tests can see which of these a
 * context used. The fixture writes the files once per test class. All names inside them resolve
 * against Root, and Dispose deletes the root after the finalizers have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Tests.Naming
{
    public class Greeter
    {
        public Greeter() { }

        public Greeter(string greeting, int times)
        {
            Greeting = greeting;
            Times = times;
        }

        /// <summary>Declared before Create, so only the configured method name picks Create.</summary>
        public static Greeter Shout(string greeting)
        {
            return new Greeter(greeting.ToUpper(), 1);
        }

        public static Greeter Create(string greeting)
        {
            return new Greeter(greeting + "!", 1);
        }

        public string Greeting { get; set; }
        public int Times { get; set; }
        public Greeter Partner { get; set; }
        public string PartnerGreeting { get; set; }
        public IList Items { get; set; }
        public Hashtable Map { get; set; }
        public List<int> Numbers { get; set; }
        public Dictionary<string, int> Scores { get; set; }
        public object Context { get; set; }
        public object Logger { get; set; }
        public string Missing { get; set; }
        /// <summary>
        /// Only Greet sets this, so its value shows that the configured method ran after Greeting
        /// was set.
        /// </summary>
        public string Said { get; private set; }

        public void Greet(string who)
        {
            Said = Greeting + " " + who;
        }
    }

    /// <summary>
    /// Writes an ondi.config context file and its component files to a temporary folder.
    /// </summary>
    public class NamingFixture : IDisposable
    {
        /// <summary>
        /// Each fixture instance gets its own GUID-named root.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "backend-naming-" + Guid.NewGuid().ToString("N"));

        public NamingFixture()
        {
            // Creating the sub folder creates the root as well, so later Write calls with "sub/"
            // names succeed.
            Directory.CreateDirectory(Path.Combine(Root, "sub"));
            Write("logging.config", @"<configuration><configSections>
  <section name='loggingConfiguration' type='Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.LoggingSettings, Stubs' />
</configSections><loggingConfiguration fileName='" + Path.Combine(Root, "context.log") + "' /></configuration>");
            // The main context file. Environment and global entries use ${root} and indexed
            // ${name[key]} lookups. The subcontext section names an initial context file and binds
            // "other" to a reference to otherContext.
            Write("ondi.config", @"<context>
  <root>" + Root + @"</root>
  <logConfig>${root}/logging.config</logConfig>
  <environment>
    <add name='Colour'>${colours[1]}</add>
  </environment>
  <globalEntries>
    <add name='who'>World</add>
    <add name='colours'><list><item>red</item><item>green</item></list></add>
    <add name='home'>${root}/home</add>
    <add name='sizes'><hashMap><add name='s'>small</add></hashMap></add>
  </globalEntries>
  <subContext>
    <initial><configFile>${root}/sub/ondi.config</configFile></initial>
    <add name='other'><reference>otherContext</reference></add>
  </subContext>
</context>");
            // The subcontext file sets only its own root, so it has no global entries.
            Write("sub/ondi.config", "<context><root>" + Path.Combine(Root, "sub") + "</root></context>");
            Write("sub/inner.config", Component("<properties><add name='Greeting'>inner${nobody}</add></properties>"));
            // The other context is itself built as a SubContextConfiguration component whose
            // ConfigurationFile points at the sub context file.
            Write("otherContext.config", @"<component><type><class>BRAMEDEX.EnterpriseLibrary.Naming.Configuration.SubContextConfiguration</class>
  <assembly>BRAMEDEX.EnterpriseLibrary</assembly></type>
  <properties><add name='ConfigurationFile'>${root}/sub/ondi.config</add></properties></component>");
            // Exercises constructor parameters, list and map properties, typed generic
            // collections, the ${context}, ${logger} and ${null} values, and a method call.
            Write("greeter.config", Component(@"
  <constructor><param name='greeting'>Hello ${who}</param><param name='times'>3</param></constructor>
  <properties>
    <add name='Items'><list><item>a</item><item><reference>sub/made</reference></item></list></add>
    <add name='Map'><hashMap><add name='k'>v</add><add name='made'><reference>sub/made</reference></add></hashMap></add>
    <add name='Numbers'><list genericType='System.Collections.Generic.List' genericValueType='System.Int32'><item>4</item><item>2</item></list></add>
    <add name='Scores'><dictionary genericKeyType='System.String' genericValueType='System.Int32'>
      <add><key>ann</key><value>7</value></add></dictionary></add>
    <add name='Context'>${context}</add>
    <add name='Logger'>${logger}</add>
    <add name='Missing'>${null}</add>
    <add name='PartnerGreeting'>{0} Hello ${who}</add>
  </properties>
  <methods><add name='Greet'><param name='who'>Ann of ${home}</param></add></methods>"));
            // Built through the static Create factory, so "Hi" becomes "Hi!". The test checks for
            // "Hi!", which shows Create was picked and not Shout.
            Write("sub/made.config", @"<component><type><class>Tests.Naming.Greeter</class><assembly>Tests</assembly></type>
  <factory><class>Tests.Naming.Greeter</class><assembly>Tests</assembly>
    <method name='Create'><param name='greeting'>Hi</param></method></factory></component>");
            Write("partnerA.config", Component("<properties><add name='Greeting'>A</add><add name='Partner'><reference>partnerB</reference></add></properties>"));
            Write("partnerB.config", Component("<properties><add name='Greeting'>B</add><add name='Partner'><reference>partnerA</reference></add></properties>"));
            // The reference greeter.Greeting reads a property of the greeter component.
            Write("echoer.config", Component("<properties><add name='PartnerGreeting'><reference>greeter.Greeting</reference></add></properties>"));
        }

        /// <summary>
        /// Wraps a component body with the Greeter type declaration.
        /// </summary>
        public static string Component(string body)
        {
            return "<component><type><class>Tests.Naming.Greeter</class><assembly>Tests</assembly></type>" + body + "</component>";
        }

        /// <summary>
        /// Names containing "sub/" land in the sub folder created by the constructor. The full path
        /// is returned for tests to pass on.
        /// </summary>
        public string Write(string name, string text)
        {
            string path = Path.Combine(Root, name);
            File.WriteAllText(path, text);
            return path;
        }

        public string ContextFile
        {
            get { return Path.Combine(Root, "ondi.config"); }
        }

        public void Dispose()
        {
            // Contexts log from their finalizers into the root, so they are finalized first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Directory.Delete(Root, true);
        }
    }
}
