// Stand-in for Microsoft ObjectBuilder and Enterprise Library's Common.Configuration.ObjectBuilder
// (served by no registry): the builder context, its locator and lifetime container, and the
// name-mapped, custom-factory construction that this project's managers rely on.
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace Microsoft.Practices.ObjectBuilder
{
    /// <summary>
    /// This stub's enum has only Local, and its Locator.Get ignores the mode. ObjectBuilder's
    /// SearchMode also has Up, which makes a locator look in its parent locator.
    /// </summary>
    public enum SearchMode
    {
        Local
    }

    public interface ILifetimeContainer
    {
        void Add(object item);
    }

    public interface IReadWriteLocator
    {
        TItem Get<TItem>(object key, SearchMode options);
        void Add(object key, object value);
    }

    public interface IBuilderContext
    {
        IReadWriteLocator Locator { get; }
    }

    /// <summary>Keys an object by its type and name.</summary>
    public sealed class DependencyResolutionLocatorKey
    {
        private readonly Type type;
        private readonly string id;

        public DependencyResolutionLocatorKey(Type type, string id)
        {
            this.type = type;
            this.id = id;
        }

        public override bool Equals(object obj)
        {
            DependencyResolutionLocatorKey other = obj as DependencyResolutionLocatorKey;
            return other != null && other.type == type && other.id == id;
        }

        public override int GetHashCode()
        {
            return (type == null ? 0 : type.GetHashCode()) ^ (id == null ? 0 : id.GetHashCode());
        }
    }

    /// <summary>
    /// Items are only kept in a list here. ObjectBuilder's LifetimeContainer is disposable and
    /// disposes the items it holds when it is disposed.
    /// </summary>
    public class LifetimeContainer : ILifetimeContainer
    {
        private readonly List<object> items = new List<object>();

        public void Add(object item)
        {
            items.Add(item);
        }
    }

    public class Locator : IReadWriteLocator
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public TItem Get<TItem>(object key, SearchMode options)
        {
            object value;
            return items.TryGetValue(key, out value) ? (TItem)value : default(TItem);
        }

        public void Add(object key, object value)
        {
            items[key] = value;
        }
    }

    public class BuilderContext : IBuilderContext
    {
        private readonly IReadWriteLocator locator;

        public BuilderContext(IReadWriteLocator locator)
        {
            this.locator = locator;
        }

        public IReadWriteLocator Locator
        {
            get { return locator; }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder
{
    using Microsoft.Practices.ObjectBuilder;

    public interface ICustomFactory
    {
        object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource,
            ConfigurationReflectionCache reflectionCache);
    }

    public interface IConfigurationNameMapper
    {
        string MapName(string name, IConfigurationSource configSource);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class CustomFactoryAttribute : Attribute
    {
        private readonly Type factoryType;

        public CustomFactoryAttribute(Type factoryType)
        {
            this.factoryType = factoryType;
        }

        public Type FactoryType
        {
            get { return factoryType; }
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ConfigurationNameMapperAttribute : Attribute
    {
        private readonly Type nameMappingObjectType;

        public ConfigurationNameMapperAttribute(Type nameMappingObjectType)
        {
            this.nameMappingObjectType = nameMappingObjectType;
        }

        public Type NameMappingObjectType
        {
            get { return nameMappingObjectType; }
        }
    }

    /// <summary>Caches the attributes read from types.</summary>
    public class ConfigurationReflectionCache
    {
        private readonly Dictionary<KeyValuePair<Type, Type>, Attribute> cache = new Dictionary<KeyValuePair<Type, Type>, Attribute>();

        public TAttribute GetCustomAttribute<TAttribute>(Type type) where TAttribute : Attribute
        {
            KeyValuePair<Type, Type> key = new KeyValuePair<Type, Type>(type, typeof(TAttribute));
            Attribute attribute;
            if (!cache.TryGetValue(key, out attribute))
            {
                attribute = Attribute.GetCustomAttribute(type, typeof(TAttribute));
                cache[key] = attribute;
            }
            return (TAttribute)attribute;
        }
    }

    /// <summary>
    /// Builds T by name: the name goes through T's name mapper, then T's custom factory creates
    /// the object in a builder context whose locator holds a lifetime container.
    /// </summary>
    public class LocatorNameTypeFactoryBase<T>
    {
        private readonly IConfigurationSource configurationSource;
        private readonly ConfigurationReflectionCache reflectionCache = new ConfigurationReflectionCache();

        protected LocatorNameTypeFactoryBase()
        {
        }

        protected LocatorNameTypeFactoryBase(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public T Create(string name)
        {
            ConfigurationNameMapperAttribute mapperAttribute = reflectionCache.GetCustomAttribute<ConfigurationNameMapperAttribute>(typeof(T));
            if (mapperAttribute != null)
            {
                IConfigurationNameMapper mapper = (IConfigurationNameMapper)Activator.CreateInstance(mapperAttribute.NameMappingObjectType, true);
                name = mapper.MapName(name, configurationSource);
            }
            CustomFactoryAttribute factoryAttribute = reflectionCache.GetCustomAttribute<CustomFactoryAttribute>(typeof(T));
            if (factoryAttribute == null)
                throw new InvalidOperationException("Type " + typeof(T).FullName + " has no CustomFactory attribute");
            ICustomFactory factory = (ICustomFactory)Activator.CreateInstance(factoryAttribute.FactoryType, true);

            Locator locator = new Locator();
            locator.Add(typeof(ILifetimeContainer), new LifetimeContainer());
            return (T)factory.CreateObject(new BuilderContext(locator), name, configurationSource, reflectionCache);
        }
    }
}
