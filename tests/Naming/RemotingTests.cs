/*
 * Checks that a remote component served by one context can be reached from another. The server
 * context's RemotingConfiguration entry points at a remoting file that publishes Echo as a
 * singleton over TCP on the host and port from the app settings. The client context reaches it
 * both by looking up a tcp URL and through a RemoteContextManager given the host, the port, the
 * root folder and the client context.
 */
using System;
using System.Configuration;
using System.IO;
using BRAMEDEX.EnterpriseLibrary.Naming;
using Xunit;

namespace Tests.Naming
{
    public class Echo : MarshalByRefObject
    {
        public string Say(string text)
        {
            return "echo " + text;
        }
    }

    public class RemotingTests : IClassFixture<NamingFixture>
    {
        private readonly NamingFixture fixture;

        public RemotingTests(NamingFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A server context set up through its RemotingConfiguration entry serves a remote
        /// component; a client context reaches it by link and through a RemoteContextManager.
        /// </summary>
        [Fact]
        public void ClientContextReachesTheServersRemoteComponent()
        {
            string host = ConfigurationManager.AppSettings["RemotingHost"];
            string port = ConfigurationManager.AppSettings["RemotingPort"];
            fixture.Write("remoting.config", @"<configuration><system.runtime.remoting><application>
  <service><wellknown mode='Singleton' type='Tests.Naming.Echo, Tests' objectUri='echo' /></service>
  <channels><channel ref='tcp' port='" + port + @"' bindTo='" + host + @"' /></channels>
</application></system.runtime.remoting></configuration>");
            fixture.Write("echo.config", @"<component><type><class>Tests.Naming.Echo</class><assembly>Tests</assembly></type>
  <remoting><objectMode>Singleton</objectMode></remoting></component>");
            string serverFile = fixture.Write("server.config", "<context><root>" + fixture.Root + "</root><environment><add name='RemotingConfiguration'>"
                + Path.Combine(fixture.Root, "remoting.config") + "</add></environment></context>");
            // This context is built only so that it applies the remoting configuration.
            new InitialContext(serverFile);

            InitialContext client = new InitialContext(fixture.ContextFile);
            Echo linked = (Echo)client.Lookup("tcp://" + host + ":" + port + "/echo");
            Assert.Equal("echo hi", linked.Say("hi"));

            RemoteContextManager manager = new RemoteContextManager();
            manager.Host = host;
            manager.Port = port;
            manager.ConfigRootDir = fixture.Root;
            manager.Context = client;
            // The manager builds the remote object's address from Host and Port together with the
            // name "echo".
            Assert.Equal("echo there", ((Echo)manager.GetRemoteObject("echo")).Say("there"));
            // A null name gives null.
            Assert.Null(manager.GetRemoteObject(null));
        }
    }
}
