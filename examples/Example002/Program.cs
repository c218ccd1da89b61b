/*
 * Builds a console host over a freshly deleted temporary config file, loads the plug-in assembly
 * that holds ObjectMappingConfigurationDesignManager so its managers register their commands, and
 * runs each command registered for the root node's type. It then edits the settings node those
 * commands added, saves through every loaded manager and prints the written file.
 */
using System;
using System.IO;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;

namespace Example
{
    /// <summary>Does the configuration console's part for the 002 plug-in, through the console stand-in.</summary>
    public static class Program
    {
        public static void Main()
        {
            string file = Path.Combine(Path.GetTempPath(), "example002.config");
            // File.Delete raises no error when the file is absent, so this gives each run an empty
            // start without a check.
            File.Delete(file);
            ConfigurationDesignHost console = new ConfigurationDesignHost(file);
            console.LoadPlugin(typeof(ObjectMappingConfigurationDesignManager).Assembly);
            foreach (ConfigurationNodeCommand command in console.GetCommands(console.RootNode))
            {
                Console.WriteLine("running " + command.GetType().Name);
                command.Execute(console.RootNode);
            }
            // Reading Nodes[0] only works after the loop above has run; it assumes the first child
            // added to the root is the object mapping settings node.
            ObjectMappingSettingsNode settings = (ObjectMappingSettingsNode)console.RootNode.Nodes[0];
            settings.DefaultSqlQuery.Sql = "SELECT 1";
            console.Save();
            Console.WriteLine("saved " + file + ":");
            Console.WriteLine(File.ReadAllText(file));
        }
    }
}
