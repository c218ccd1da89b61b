/*
 * Named configuration element with one required string attribute, "value", which the Value
 * property reads from and writes to the base element's property bag under that same key.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
    public class AssemblyData : NamedConfigurationElement
    {
        const string valueProperty = "value";

        public AssemblyData() { }

        public AssemblyData(string name) : base(name) { }

        [ConfigurationProperty( valueProperty, IsRequired = true )]
        public string Value
        {
            get
            {
                return (string)base[ valueProperty ];
            }
            set 
            {
                base[ valueProperty ] = value;
            }
        }
    }
}
