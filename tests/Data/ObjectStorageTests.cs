/*
 * Integration tests that run the object storage against the database the fixture prepared. They
 * cover named queries, dataset and reader results, the stored procedure with its cursor, and
 * lookups by key and by property. They also cover persisting and removing object graphs and
 * reading the mapping configuration directly. xUnit shares one DataFixture across the class but
 * builds a new instance per test, so the constructor empties every table and loads a fresh runner
 * before each test. Reading tests seed Ann, Bob and Cid, while writing tests start from empty
 * tables and check row counts.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using BRAMEDEX.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;

namespace Tests.Data
{
    [Collection("mariadb")]
    public class ObjectStorageTests : IClassFixture<DataFixture>
    {
        private readonly DataFixture fixture;
        private readonly IObjectQueryRunner runner;

        /// <summary>
        /// Child tables are emptied too, because persisting tests leave rows in all of them; the
        /// runner comes from a newly loaded storage after the cleanup.
        /// </summary>
        public ObjectStorageTests(DataFixture fixture)
        {
            this.fixture = fixture;
            fixture.Execute("DELETE FROM person; DELETE FROM person_detail; DELETE FROM address; DELETE FROM phone; DELETE FROM note; DELETE FROM shipment; DELETE FROM parcel;");
            runner = fixture.LoadStorage().GetQueryRunner();
        }

        /// <summary>
        /// Ann (40) is the only person with an address, a detail row, two phones and a note. Bob
        /// has NULL age and address and one phone, and Cid is 12. So age &gt;= 18 matches only Ann,
        /// and age &gt;= 10 matches Ann and Cid, since a NULL age never satisfies the comparison.
        /// </summary>
        private void SeedAnnAndBob()
        {
            fixture.Execute(@"INSERT INTO address VALUES (10, 'Ann street');
                INSERT INTO person VALUES (1, 'Ann', 40, 10), (2, 'Bob', NULL, NULL), (3, 'Cid', 12, NULL);
                INSERT INTO person_detail VALUES (1, 'ann@example.org');
                INSERT INTO phone VALUES (101, '555-11', 1), (102, '555-12', 1), (201, '555-21', 2);
                INSERT INTO note VALUES (1000, 1, 'note of Ann');");
        }

        [Fact]
        public void NamedQueryMapsRowsThroughOverwrittenMapping()
        {
            SeedAnnAndBob();
            // The @age parameter is filled from the example Person's Age, whose binding has inName
            // 'age'; the other properties of the example are left at their defaults.
            IList adults = runner.ExecuteQueryByName(fixture.Database, "adults", new Person { Age = 18 });

            Person ann = Assert.IsType<Person>(Assert.Single(adults));
            Assert.Equal("Ann", ann.Name);
            // The query returns only address_id and no phone columns, so the street and the two
            // phones come from follow-up loads through the Address and Phone mappings.
            Assert.Equal("Ann street", ann.Address.Street);
            Assert.Equal(2, ann.Phones.Count);

            // An empty id runs the default query; the lightweight form leaves references unloaded.
            Person light = (Person)Assert.Single(runner.ExecuteQueryByNameLightweight(fixture.Database, "", new Person { Age = 18 }));
            Assert.Null(light.Address);
            Assert.Null(light.Phones);

            // Each named query gives its connection back, so a pool of two serves a third query.
            Database small = new GenericDatabase(ConfigurationManager.ConnectionStrings["mariadb"].ConnectionString
                + ";Maximum Pool Size=2;Connection Timeout=3", MySqlConnector.MySqlConnectorFactory.Instance);
            for (int i = 0; i < 3; i++)
            {
                Assert.Single(runner.ExecuteQueryByNameLightweight(small, "adults", new Person { Age = 18 }));
            }
        }

        [Fact]
        public void CloneKeepsTheDefaultQueryAndMapping()
        {
            SeedAnnAndBob();
            // Clone returns object, hence the cast. The clone must still resolve "" to the default
            // query 'adults' and a key lookup without a mapping name to 'main'.
            IObjectQueryRunner cloned = ((ObjectStorage)fixture.LoadStorage().Clone()).GetQueryRunner();
            Assert.Single(cloned.ExecuteDatasetQueryByName(fixture.Database, "", new Person { Age = 18 }).Tables[0].Rows);
            Assert.Equal("Bob", ((Person)cloned.QueryObjectByPrimaryKey(fixture.Database, "Person", 2)).Name);
        }

        [Fact]
        public void DatasetAndReaderQueriesReturnTheRows()
        {
            SeedAnnAndBob();
            // Age 10 admits Ann (40) and Cid (12), while Bob's NULL age is left out.
            DataSet set = runner.ExecuteDatasetQueryByName(fixture.Database, "adults", new Person { Age = 10 });
            Assert.Equal(2, set.Tables[0].Rows.Count);
            // The reader exposes raw columns, so the aliased column person_name is read rather
            // than the property name.
            using (IDataReader reader = runner.ExecuteDatareaderQueryByName(fixture.Database, "adults", new Person { Age = 30 }))
            {
                Assert.True(reader.Read());
                Assert.Equal("Ann", reader["person_name"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void StoredProcedureMapsFirstResultAndCursors()
        {
            SeedAnnAndBob();
            IList results = runner.ExecuteStoredProcedureByName(fixture.Database, "person_with_phones", new Person { Name = "Ann" });

            // Ann from the first result set is followed by her two phones from the cursor, in
            // result-set order: Person, then phones 101 and 102.
            Assert.Equal(3, results.Count);
            Person ann = Assert.IsType<Person>(results[0]);
            Assert.Equal("ann@example.org", ann.Email);
            Assert.Equal("555-11", Assert.IsType<Phone>(results[1]).Number);
            Assert.Equal(102, ((Phone)results[2]).Id);

            // The dataset form keeps each result set as its own table; Bob has one phone, so the
            // second table has one row.
            DataSet set = runner.ExecuteDatasetStoredProcedureByName(fixture.Database, "person_with_phones", new Person { Name = "Bob" });
            Assert.Equal(2, set.Tables.Count);
            Assert.Single(set.Tables[1].Rows);
        }

        [Fact]
        public void QueryByPrimaryKeyLoadsReferencesAndCollections()
        {
            SeedAnnAndBob();
            // The full lookup follows every binding. It reads the person_detail row by person_id,
            // the address by address_id, the phones by person_id and the notes by PersonId.
            Person ann = (Person)runner.QueryObjectByPrimaryKey(fixture.Database, "Person", 1);

            Assert.Equal("ann@example.org", ann.Email);
            Assert.Equal(10, ann.Address.Id);
            Assert.Equal(new[] { "555-11", "555-12" }, new[] { ((Phone)ann.Phones[0]).Number, ((Phone)ann.Phones[1]).Number });
            Assert.Equal("note of Ann", ((Note)Assert.Single(ann.Notes)).Text);

            // This overload names the mapping explicitly. The lightweight form leaves Phones null,
            // and Bob's NULL age arrives as the nullableValue -1.
            Person bob = (Person)runner.QueryObjectByPrimaryKeyLightweight(fixture.Database, "main", "Person", 2);
            Assert.Equal(-1, bob.Age);
            Assert.Null(bob.Phones);
            // An unknown key yields null instead of throwing.
            Assert.Null(runner.QueryObjectByPrimaryKey(fixture.Database, "Person", 99));
        }

        [Fact]
        public void QueryByPropertyFindsEveryMatch()
        {
            SeedAnnAndBob();
            // The result is a list because several rows could match; the full form still loads
            // Bob's single phone.
            IList found = runner.QueryObjectByProperty(fixture.Database, "Person", "Name", "Bob");
            Person bob = (Person)Assert.Single(found);
            Assert.Single(bob.Phones);

            IList light = runner.QueryObjectByPropertyLightweight(fixture.Database, "Phone", "Number", "555-12");
            Assert.Equal(102, ((Phone)Assert.Single(light)).Id);
        }

        [Fact]
        public void PersistInsertsThenUpdatesTheWholeGraph()
        {
            // Nothing is seeded, so the first persist must insert the person, its detail row, the
            // address, both phones and the note; its return value is only checked to be positive.
            Person cat = DataFixture.NewPerson(5, "Cat", 33);
            Assert.True(runner.PersistObject(fixture.Database, "Person", cat) > 0);

            Person loaded = (Person)runner.QueryObjectByPrimaryKey(fixture.Database, "Person", 5);
            Assert.Equal("cat@example.org", loaded.Email);
            Assert.Equal("Cat street", loaded.Address.Street);
            Assert.Equal(2, loaded.Phones.Count);
            Assert.Single(loaded.Notes);

            // The second persist of key 5 must update in place. The counts at the end stay at one
            // person and two phones, and an Age of -1 round-trips as -1.
            cat.Name = "Kat";
            cat.Age = -1;
            cat.Email = "kat@example.org";
            ((Phone)cat.Phones[0]).Number = "555-00";
            runner.PersistObject(fixture.Database, "main", "Person", cat);

            loaded = (Person)runner.QueryObjectByPrimaryKey(fixture.Database, "Person", 5);
            Assert.Equal("Kat", loaded.Name);
            Assert.Equal(-1, loaded.Age);
            Assert.Equal("kat@example.org", loaded.Email);
            Assert.Equal("555-00", ((Phone)loaded.Phones[0]).Number);
            Assert.Equal(1, fixture.Count("person"));
            Assert.Equal(2, fixture.Count("phone"));
        }

        [Fact]
        public void PersistWritesANullReferenceAsNullAndAnObjectReachedTwiceOnce()
        {
            // No address and no phones: the persist must store a missing reference so that it
            // loads back as a null Address.
            Person solo = new Person { Id = 8, Name = "Solo", Age = 30 };
            runner.PersistObject(fixture.Database, "Person", solo);
            Assert.Null(((Person)runner.QueryObjectByPrimaryKey(fixture.Database, "Person", 8)).Address);

            Phone shared = new Phone { Id = 901, Number = "555-90" };
            // The same Phone instance is listed twice; a count of one shows it is written once.
            solo.Phones = new ArrayList { shared, shared };
            runner.PersistObject(fixture.Database, "Person", solo);
            Assert.Equal(1, fixture.Count("phone"));
        }

        [Fact]
        public void CollectionItemsKeepTheirOwnReferencesAndLoadByTheParentsKey()
        {
            // The parcel's Destination must be saved from inside the collection. Loading the
            // shipment must then find the parcel by shipment_id 3 and load its destination in
            // turn.
            Parcel parcel = new Parcel { Id = 1, Destination = new Address { Id = 70, Street = "Dock 7" } };
            runner.PersistObject(fixture.Database, "Shipment", new Shipment { ShipmentId = 3, Parcels = new ArrayList { parcel } });

            Shipment loaded = (Shipment)runner.QueryObjectByPrimaryKey(fixture.Database, "Shipment", 3);
            Assert.Equal("Dock 7", ((Parcel)Assert.Single(loaded.Parcels)).Destination.Street);
        }

        [Fact]
        public void KeyOnlyObjectIsSavedAgainWithItsNewChildren()
        {
            // A Shipment row has only its key, so the second persist has no column of its own to
            // change. It must still walk Parcels and insert parcel 42 beside 41.
            Shipment shipment = new Shipment { ShipmentId = 4, Parcels = new ArrayList { new Parcel { Id = 41 } } };
            runner.PersistObject(fixture.Database, "Shipment", shipment);
            shipment.Parcels.Add(new Parcel { Id = 42 });
            runner.PersistObject(fixture.Database, "Shipment", shipment);
            Assert.Equal(2, fixture.Count("parcel"));
        }

        [Fact]
        public void PersistRollsBackWholeOnFailure()
        {
            // The second phone's number does not fit VARCHAR(20), so the write fails partway
            // through the graph. Zero rows in person, address and phone show that the writes done
            // before it were undone too.
            Person dup = DataFixture.NewPerson(6, "Dup", 20);
            ((Phone)dup.Phones[1]).Number = "a number too long for its column";

            Assert.ThrowsAny<Exception>(() => runner.PersistObject(fixture.Database, "Person", dup));
            Assert.Equal(0, fixture.Count("person"));
            Assert.Equal(0, fixture.Count("address"));
            Assert.Equal(0, fixture.Count("phone"));
        }

        [Fact]
        public void RemoveDeletesTheObjectGraph()
        {
            Person eve = DataFixture.NewPerson(7, "Eve", 50);
            runner.PersistObject(fixture.Database, "Person", eve);

            // Every table NewPerson fills must end up empty, so removal covers the detail row, the
            // address, both phones and the note.
            Assert.True(runner.RemoveObject(fixture.Database, "Person", eve) > 0);
            foreach (string table in new[] { "person", "person_detail", "address", "phone", "note" })
            {
                Assert.Equal(0, fixture.Count(table));
            }
        }

        [Fact]
        public void ManagersByNameTakeTheConfiguredDefaults()
        {
            // Reads the mapping file directly, without the storage file, to build each kind of
            // manager on its own.
            IConfigurationSource source = new FileConfigurationSource(fixture.MappingFile);

            // A null name yields the default query, and the query builder comes from the entry
            // marked default='true'.
            ObjectSqlQuery query = new ObjectSqlQueryManagerFactory(source).Create(null).Query;
            Assert.Equal("adults", query.Name);
            Assert.IsType<GenericSqlQueryBuilder>(query.QueryBuilder);

            ObjectStoredProcedure procedure = new ObjectStoredProcedureManagerFactory(source).Create("person_with_phones").StoredProcedure;
            // The cursor's single mapping takes its object id, 'Phone', as its name.
            Assert.Equal("Phone", Assert.Single(Assert.Single(procedure.Cursors).Mappings).Name);

            ObjectSqlMapping person = new ObjectSqlMappingManagerFactory(source).Create(null).GetMapping("Person");
            Assert.Equal("Tests.Data.Person", person.ObjectType);
            // A reference binding gets a sub-query over the referenced mapping, named after its
            // refType.
            Assert.Equal("Address", person.GetBinding("Address").SubQuery.Name);

            // With no primary table the first table listed is primary; a reference back to an
            // object being mapped takes its mapping.
            string file = System.IO.Path.Combine(fixture.Folder, "unmarked.config");
            // The edits drop primaryTable from Person and give Phone an Owner reference back to
            // Person. This forms the cycle Person, Phones, Owner, Person.
            System.IO.File.WriteAllText(file, DataFixture.Mapping.Replace(" primaryTable='person'", "")
                .Replace("outName='number' sqlType='String' />",
                         "outName='number' sqlType='String' /><add name='Owner' property='Owner' column='person_id' inName='owner' outName='owner' sqlType='Int32' refType='Person' />"));
            person = new ObjectSqlMappingManagerFactory(new FileConfigurationSource(file)).Create(null).GetMapping("Person");
            Assert.Equal("person", person.PrimaryTableName);
            Assert.Equal("person_id", person.GetTable("person_detail").JointColumn);
            // Assert.Same shows that the cycle closes on the mapping instance already being built.
            Assert.Same(person, person.GetBinding("Phones").SubQuery.GetBinding("Owner").SubQuery);
        }

        [Fact]
        public void OverwriteOfAnUnknownBindingIsRejected()
        {
            SeedAnnAndBob();
            string file = System.IO.Path.Combine(fixture.Folder, "bad.config");
            // The query's override now names Nickname, a binding the Person mapping does not have.
            System.IO.File.WriteAllText(file, DataFixture.Mapping.Replace("<add name='Email' ignore='true' />", "<add name='Nickname' ignore='true' />"));
            ObjectStorage storage = new ObjectStorage("bad");
            storage.AddQuery(new ObjectSqlQueryManagerFactory(new FileConfigurationSource(file)).Create("adults").Query);
            // The runner is cast to its concrete manager to reuse the 'main' mappings already
            // loaded, so only the query differs.
            foreach (ObjectSqlMapping mapping in ((ObjectQueryManager)runner).GetMappingSet("main").Mappings.Values)
            {
                storage.AddMapping(mapping);
            }

            // The bad override is only reported when the query runs, as
            // ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() => storage.GetQueryRunner().ExecuteQueryByName(fixture.Database, "adults", new Person()));
        }
    }
}
