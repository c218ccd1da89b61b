/*
 * Checks how the generic parser turns a binding's sqlType text into a DbType: no type maps to
 * DbType.Object, and a name DbType lacks throws ArgumentException.
 */
using System;
using System.Data;
using BRAMEDEX.EnterpriseLibrary.Data;
using Xunit;

namespace Tests.Data
{
    public class SqlParserTests
    {
        [Fact]
        public void NoSqlTypeIsObjectAndAnUnknownOneIsRejected()
        {
            GenericSqlParser parser = new GenericSqlParser();
            Assert.Equal(DbType.Object, parser.GetDbTypeFromString(null));
            Assert.Throws<ArgumentException>(() => parser.GetDbTypeFromString("Blob"));
        }
    }
}
