// Stand-in for Microsoft Enterprise Library's Common.Configuration (served by no registry):
// only the members this project calls, reading sections through System.Configuration.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>A source of configuration sections.</summary>
    public interface IConfigurationSource
    {
        ConfigurationSection GetSection(string sectionName);
    }

    /// <summary>Reads the sections of one configuration file, declared in its configSections.</summary>
    public class FileConfigurationSource : IConfigurationSource
    {
        private readonly System.Configuration.Configuration configuration;

        public FileConfigurationSource(string configurationFilepath)
        {
            if (string.IsNullOrEmpty(configurationFilepath))
                throw new ArgumentException("A configuration file path is needed", "configurationFilepath");
            string fullPath = Path.GetFullPath(configurationFilepath);
            if (!File.Exists(fullPath))
                throw new FileNotFoundException("Configuration file not found", fullPath);
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = fullPath;
            configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }

        public ConfigurationSection GetSection(string sectionName)
        {
            return configuration.GetSection(sectionName);
        }
    }

    /// <summary>A configuration element keyed by its name attribute.</summary>
    public class NamedConfigurationElement : ConfigurationElement
    {
        private const string nameProperty = "name";

        public NamedConfigurationElement() { }

        public NamedConfigurationElement(string name)
        {
            Name = name;
        }

        [ConfigurationProperty(nameProperty, IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this[nameProperty]; }
            set { this[nameProperty] = value; }
        }
    }

    /// <summary>A collection of named elements, written as add elements.</summary>
    public class NamedElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : NamedConfigurationElement, new()
    {
        public void Add(T element)
        {
            BaseAdd(element, true);
        }

        public bool Contains(string name)
        {
            return BaseGet(name) != null;
        }

        public T Get(string name)
        {
            return (T)BaseGet(name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((T)element).Name;
        }

        public new IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return (T)BaseGet(i);
        }
    }

    /// <summary>Base of the project's configuration sections.</summary>
    public class SerializableConfigurationSection : ConfigurationSection
    {
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Reads the sections of the application's own configuration file.</summary>
    public class SystemConfigurationSource : IConfigurationSource
    {
        public ConfigurationSection GetSection(string sectionName)
        {
            return ConfigurationManager.GetSection(sectionName) as ConfigurationSection;
        }
    }
}
