/*
 * Runs the shared data-mapping scenario against the database registered as "oracle". Each test
 * instance deletes the database file and creates the five tables again, so tests do not see each
 * other's rows. The mapping job reuses DataFixture's mapping with the query builder swapped for
 * the Oracle one and the parameter prefix changed from @ to ":". It loads that mapping through an
 * object-storage config file in a temporary folder, then persists, queries and removes people.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using BRAMEDEX.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Tests.Data;
using Xunit;

namespace Tests.Oracle
{
    public class OracleDatabaseTests
    {
        private readonly Database database;

        public OracleDatabaseTests()
        {
            Directory.CreateDirectory("/tmp/backend-tests");
            // Removing the old file means the CREATE TABLE statements run against an empty
            // database.
            File.Delete("/tmp/backend-tests/oracle.db");
            database = DatabaseFactory.CreateDatabase("oracle");
            using (DbConnection connection = database.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = @"CREATE TABLE person (id INTEGER PRIMARY KEY, name TEXT, age INTEGER, address_id INTEGER);
                    CREATE TABLE person_detail (person_id INTEGER PRIMARY KEY, email TEXT);
                    CREATE TABLE address (id INTEGER PRIMARY KEY, street TEXT);
                    CREATE TABLE phone (id INTEGER PRIMARY KEY, number TEXT, person_id INTEGER);
                    CREATE TABLE note (id INTEGER PRIMARY KEY, person_id INTEGER, text TEXT);";
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void AParameterNameIsPrefixedOnce()
        {
            // A name that already carries ":" is returned unchanged rather than prefixed a second
            // time.
            Assert.Equal(":id", database.BuildParameterName(":id"));
        }

        [Fact]
        public void MappingJobsRunWithTheOracleQueryBuilder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backend-oracle-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string mapping = Path.Combine(folder, "mapping.config");
            // The mapping's queries use :age here, to match the Oracle builder's parameter prefix.
            File.WriteAllText(mapping, DataFixture.Mapping
                .Replace("BRAMEDEX.EnterpriseLibrary.Data.GenericSqlQueryBuilder, BRAMEDEX.EnterpriseLibrary",
                         "BRAMEDEX.EnterpriseLibrary.Data.Oracle.OracleSqlQueryBuilder, BRAMEDEX.EnterpriseLibrary.Data.Oracle")
                .Replace("@age", ":age"));
            string storage = Path.Combine(folder, "app.config");
            File.WriteAllText(storage, @"<configuration><configSections>
  <section name='objectStorage' type='BRAMEDEX.EnterpriseLibrary.Data.Configuration.ObjectStorageSettings, BRAMEDEX.EnterpriseLibrary' />
</configSections><objectStorage defaultStorage='people'><storage><add name='people' filePath='" + mapping + "' /></storage></objectStorage></configuration>");
            // Create(null) takes the defaultStorage "people", whose file is the rewritten mapping.
            IObjectQueryRunner runner = new ObjectStorageManagerFactory(new FileConfigurationSource(storage)).Create(null).Storage.GetQueryRunner();

            runner.PersistObject(database, "Person", DataFixture.NewPerson(1, "Ann", 40));
            runner.PersistObject(database, "Person", DataFixture.NewPerson(2, "Bob", 9));

            // With 18 as the age parameter, the test expects Ann (40) as the only result and not
            // Bob (9), along with her address and two phones.
            Person ann = (Person)Assert.Single(runner.ExecuteQueryByName(database, "adults", new Person { Age = 18 }));
            Assert.Equal("Ann street", ann.Address.Street);
            Assert.Equal(2, ann.Phones.Count);
            Assert.Equal("bob@example.org", ((Person)runner.QueryObjectByPrimaryKey(database, "Person", 2)).Email);
            Assert.Equal(2, ((Person)Assert.Single(runner.QueryObjectByProperty(database, "Person", "Name", "Bob"))).Id);

            // After removal, Ann cannot be found by primary key, and the lightweight query by
            // phone number finds nothing.
            runner.RemoveObject(database, "Person", ann);
            Assert.Null(runner.QueryObjectByPrimaryKey(database, "Person", 1));
            Assert.Empty(runner.QueryObjectByPropertyLightweight(database, "Phone", "Number", "555-11"));
            // The folder is deleted only when every assertion has passed.
            Directory.Delete(folder, true);
        }
    }
}
