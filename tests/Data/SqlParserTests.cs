using System;
using System.Data;
using BRAMEDEX.EnterpriseLibrary.Data;
using Xunit;

namespace Tests.Data
{
    public class SqlParserTests
    {
        private readonly GenericSqlParser parser = new GenericSqlParser();

        [Fact]
        public void FindsAndBuildsAtParameters()
        {
            Assert.Equal(new[] { "id", "name_2" }, parser.GetInputParameterNames("SELECT * FROM t WHERE id = @id AND n = @name_2"));
            Assert.Equal("@id", parser.BuildInputParameterName("id"));
        }

        [Fact]
        public void SqlTypesAreDbTypeOrSqlDbTypeNames()
        {
            Assert.Equal(DbType.Int32, parser.GetDbTypeFromString("int32"));
            Assert.Equal(DbType.AnsiString, parser.GetDbTypeFromString("VarChar"));
            Assert.Equal(DbType.Object, parser.GetDbTypeFromString(null));
            Assert.Throws<ArgumentException>(() => parser.GetDbTypeFromString("Blob"));
        }

        [Fact]
        public void NullableValuesTakeTheSqlType()
        {
            Assert.Equal(-1, parser.GetNullableObjectValue("-1", "Int32"));
            Assert.Equal(new DateTime(1900, 1, 1), parser.GetNullableObjectValue("1900-01-01", "DateTime"));
            Assert.Equal("none", parser.GetNullableObjectValue("none", "NVarChar"));
        }
    }
}
