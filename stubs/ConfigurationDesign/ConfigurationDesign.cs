// Stand-in for the Enterprise Library configuration console (a host program, served by no
// registry): the Configuration.Design members that the 002 plug-in calls, and a plain host that
// loads a plug-in's design managers, registers their commands and asks them to open and save.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace Microsoft.Practices.EnterpriseLibrary.Configuration.Design
{
    public class ConfigurationNodeChangedEventArgs : EventArgs
    {
        private readonly ConfigurationNode node;

        public ConfigurationNodeChangedEventArgs(ConfigurationNode node)
        {
            this.node = node;
        }

        public ConfigurationNode Node
        {
            get { return node; }
        }
    }

    /// <summary>A node of the console's settings tree.</summary>
    public class ConfigurationNode : IDisposable
    {
        private string name;
        private ConfigurationNode parent;
        private readonly List<ConfigurationNode> nodes = new List<ConfigurationNode>();

        public event EventHandler<ConfigurationNodeChangedEventArgs> Removed;

        public ConfigurationNode(string name)
        {
            this.name = name;
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        [Browsable(false)]
        public ConfigurationNode Parent
        {
            get { return parent; }
        }

        [Browsable(false)]
        public IList<ConfigurationNode> Nodes
        {
            get { return nodes.AsReadOnly(); }
        }

        /// <summary>Adds the node as the last child and gives its index.</summary>
        public int AddNode(ConfigurationNode node)
        {
            node.parent = this;
            nodes.Add(node);
            OnChildAdded(new ConfigurationNodeChangedEventArgs(node));
            return nodes.Count - 1;
        }

        /// <summary>Takes the node and its descendants out of the tree: each raises Removed and is disposed.</summary>
        public void Remove()
        {
            if (parent != null)
            {
                parent.nodes.Remove(this);
                parent = null;
            }
            RaiseRemoved();
        }

        private void RaiseRemoved()
        {
            foreach (ConfigurationNode child in nodes.ToArray())
                child.RaiseRemoved();
            EventHandler<ConfigurationNodeChangedEventArgs> handler = Removed;
            if (handler != null)
                handler(this, new ConfigurationNodeChangedEventArgs(this));
            Dispose();
        }

        protected virtual void OnChildAdded(ConfigurationNodeChangedEventArgs e)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>The node of one application and its configuration file: the root of the tree.</summary>
    public class ConfigurationApplicationNode : ConfigurationNode
    {
        private readonly string configurationFile;

        public ConfigurationApplicationNode(string configurationFile) : base("Application")
        {
            this.configurationFile = configurationFile;
        }

        public string ConfigurationFile
        {
            get { return configurationFile; }
        }
    }

    public static class LinkNodeHelper
    {
        /// <summary>
        /// Moves the Removed subscription from the node referenced so far to the new one and gives
        /// the new reference; the stand-in raises no rename events.
        /// </summary>
        public static T CreateReference<T>(T referencedNode, T newReference,
            EventHandler<ConfigurationNodeChangedEventArgs> removedHandler,
            EventHandler<ConfigurationNodeChangedEventArgs> renamedHandler) where T : ConfigurationNode
        {
            if (referencedNode != null)
                referencedNode.Removed -= removedHandler;
            if (newReference != null)
                newReference.Removed += removedHandler;
            return newReference;
        }
    }

    /// <summary>A command that the console runs on a selected node.</summary>
    public abstract class ConfigurationNodeCommand
    {
        protected ConfigurationNodeCommand(IServiceProvider serviceProvider)
        {
        }

        public void Execute(ConfigurationNode node)
        {
            ExecuteCore(node);
            OnExecuted(EventArgs.Empty);
        }

        protected abstract void ExecuteCore(ConfigurationNode node);

        protected virtual void OnExecuted(EventArgs e)
        {
        }
    }

    /// <summary>Adds a new node of the child type to the node it runs on.</summary>
    public class AddChildNodeCommand : ConfigurationNodeCommand
    {
        private readonly Type childType;
        private ConfigurationNode childNode;

        public AddChildNodeCommand(IServiceProvider serviceProvider, Type childType) : base(serviceProvider)
        {
            this.childType = childType;
        }

        public ConfigurationNode ChildNode
        {
            get { return childNode; }
        }

        protected override void ExecuteCore(ConfigurationNode node)
        {
            childNode = (ConfigurationNode)Activator.CreateInstance(childType);
            node.AddNode(childNode);
        }
    }

    /// <summary>The console's list of the commands that design managers register, by node type.</summary>
    public interface IUICommandService
    {
        void AddCommand(Type nodeType, ConfigurationNodeCommand command);
    }

    /// <summary>A plug-in's start: the console calls it to register, open and save its settings.</summary>
    public interface IConfigurationDesignManager
    {
        void Register(IServiceProvider serviceProvider);
        void Open(IServiceProvider serviceProvider);
        void Save(IServiceProvider serviceProvider);
    }

    /// <summary>Names a plug-in assembly's design manager.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ConfigurationDesignManagerAttribute : Attribute
    {
        private readonly Type configurationDesignManager;

        public ConfigurationDesignManagerAttribute(Type configurationDesignManager)
        {
            this.configurationDesignManager = configurationDesignManager;
        }

        public Type ConfigurationDesignManager
        {
            get { return configurationDesignManager; }
        }
    }

    /// <summary>
    /// The console as a plug-in sees it: the application node of the configuration file being
    /// edited, the command service, and the design managers of the loaded plug-ins.
    /// </summary>
    public class ConfigurationDesignHost : IServiceProvider, IUICommandService
    {
        private readonly ConfigurationApplicationNode rootNode;
        private readonly List<IConfigurationDesignManager> managers = new List<IConfigurationDesignManager>();
        private readonly List<KeyValuePair<Type, ConfigurationNodeCommand>> commands = new List<KeyValuePair<Type, ConfigurationNodeCommand>>();

        public ConfigurationDesignHost(string configurationFile)
        {
            rootNode = new ConfigurationApplicationNode(configurationFile);
        }

        public ConfigurationApplicationNode RootNode
        {
            get { return rootNode; }
        }

        public void LoadPlugin(Assembly assembly)
        {
            foreach (ConfigurationDesignManagerAttribute attribute in assembly.GetCustomAttributes(typeof(ConfigurationDesignManagerAttribute), false))
            {
                IConfigurationDesignManager manager = (IConfigurationDesignManager)Activator.CreateInstance(attribute.ConfigurationDesignManager);
                managers.Add(manager);
                manager.Register(this);
            }
        }

        public void AddCommand(Type nodeType, ConfigurationNodeCommand command)
        {
            commands.Add(new KeyValuePair<Type, ConfigurationNodeCommand>(nodeType, command));
        }

        /// <summary>The commands registered for the node's type.</summary>
        public List<ConfigurationNodeCommand> GetCommands(ConfigurationNode node)
        {
            List<ConfigurationNodeCommand> found = new List<ConfigurationNodeCommand>();
            foreach (KeyValuePair<Type, ConfigurationNodeCommand> command in commands)
            {
                if (command.Key.IsInstanceOfType(node))
                    found.Add(command.Value);
            }
            return found;
        }

        public void Open()
        {
            foreach (IConfigurationDesignManager manager in managers)
                manager.Open(this);
        }

        public void Save()
        {
            foreach (IConfigurationDesignManager manager in managers)
                manager.Save(this);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IUICommandService))
                return this;
            if (serviceType == typeof(ConfigurationApplicationNode))
                return rootNode;
            return null;
        }
    }

    /// <summary>The property grid's editor of a node reference; the stand-in console shows no grid.</summary>
    public class ReferenceEditor : UITypeEditor
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageAttribute : Attribute
    {
        public ImageAttribute(Type nodeType)
        {
            NodeType = nodeType;
        }

        public Type NodeType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectedImageAttribute : Attribute
    {
        public SelectedImageAttribute(Type nodeType)
        {
            NodeType = nodeType;
        }

        public Type NodeType { get; private set; }
    }

    /// <summary>Names the node type that a reference property may point at.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReferenceTypeAttribute : Attribute
    {
        public ReferenceTypeAttribute(Type referenceType)
        {
            ReferenceType = referenceType;
        }

        public Type ReferenceType { get; private set; }
    }

    /// <summary>A description read from a static string property of a resource class.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SRDescriptionAttribute : DescriptionAttribute
    {
        public SRDescriptionAttribute(string key, Type resourceType)
            : base(ResourceText.Get(key, resourceType))
        {
        }
    }

    /// <summary>A category read from a static string property of a resource class.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SRCategoryAttribute : CategoryAttribute
    {
        private readonly Type resourceType;

        public SRCategoryAttribute(string key, Type resourceType) : base(key)
        {
            this.resourceType = resourceType;
        }

        protected override string GetLocalizedString(string value)
        {
            return ResourceText.Get(value, resourceType);
        }
    }

    internal static class ResourceText
    {
        public static string Get(string key, Type resourceType)
        {
            PropertyInfo property = resourceType.GetProperty(key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null)
                throw new ArgumentException("Resource " + resourceType.FullName + " has no text " + key, "key");
            return (string)property.GetValue(null, null);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation
{
    /// <summary>Marks a property the console requires a value for.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredAttribute : Attribute
    {
    }
}
