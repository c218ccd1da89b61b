/*
 * Prepares the setting the object storage tests run against. It defines model classes that the
 * mapping binds to. It also defines a fixture that writes a mapping file, and a storage
 * configuration that points at it, into a fresh temporary folder. The fixture then drops and
 * recreates the tables and stored procedure in the database named by the 'mariadb' connection
 * string. Tests load the storage through LoadStorage, which reads the storage file, which names
 * the mapping file by its absolute path. Execute and Count each open their own short-lived
 * connection, apart from the Database the tests give the runner, and Dispose removes only the
 * folder.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using BRAMEDEX.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MySqlConnector;

namespace Tests.Data
{
    /// <summary>
    /// Referenced by Person.Address and by Parcel.Destination; the address mapping binds Id as the
    /// key under the in/out names addressIdKey and address_key.
    /// </summary>
    public class Address
    {
        public int Id { get; set; }
        public string Street { get; set; }
    }

    /// <summary>
    /// Has no owner property: the phone table's person_id column is filled and matched through the
    /// jointColumn of the Phones binding on Person.
    /// </summary>
    public class Phone
    {
        public int Id { get; set; }
        public string Number { get; set; }
    }

    /// <summary>
    /// Unlike Phone, carries its owner's key as a property, and the Notes binding links to it by
    /// jointBinding='PersonId' instead of naming a column.
    /// </summary>
    public class Note
    {
        public int Id { get; set; }
        public int PersonId { get; set; }
        public string Text { get; set; }
    }

    public class Parcel
    {
        public int Id { get; set; }
        public Address Destination { get; set; }
    }

    /// <summary>
    /// The key property is ShipmentId, not Id; the mapping binds it under the binding name 'Id' to
    /// the column id.
    /// </summary>
    public class Shipment
    {
        public int ShipmentId { get; set; }
        public ArrayList Parcels { get; set; }
    }

    /// <summary>
    /// Spans two tables, person and person_detail (which holds Email), and owns one reference and
    /// two collections. Age is an int, so a NULL age column reaches it as -1 through the binding's
    /// nullableValue.
    /// </summary>
    public class Person
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public int Age { get; set; }
        public Address Address { get; set; }
        public ArrayList Phones { get; set; }
        public ArrayList Notes { get; set; }
    }

    /// <summary>
    /// Writes an objectStorage configuration and its objectSqlMapping file to a temporary folder,
    /// as an application ships them, and creates the tables in the local MariaDB.
    /// </summary>
    public class DataFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps folders from separate fixtures or runs apart; the "N"
        /// format writes 32 hex digits with no dashes.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "backend-data-" + Guid.NewGuid().ToString("N"));
        public readonly string StorageFile;
        public readonly string MappingFile;
        /// <summary>
        /// Built over MySqlConnector's factory so the generic Enterprise Library database creates
        /// MySQL connections and commands for the runner.
        /// </summary>
        public readonly Database Database;

        /// <summary>
        /// Public and constant so tests can write edited copies with string.Replace; those edits
        /// match exact fragments of this text, so changing them here breaks those tests. The
        /// defaults are query 'adults' and mapping 'main'. The 'adults' query overrides Name to
        /// read person_name and ignores Email, since its SELECT never touches person_detail. The
        /// stored procedure binds Name to the parameter p_name and maps its second result set to
        /// Phone through the 'phones' cursor.
        /// </summary>
        public const string Mapping = @"<?xml version='1.0' encoding='utf-8'?>
<configuration>
  <configSections>
    <section name='objectSqlMapping' type='BRAMEDEX.EnterpriseLibrary.Data.Configuration.ObjectMappingSettings, BRAMEDEX.EnterpriseLibrary' />
  </configSections>
  <objectSqlMapping defaultQuery='adults' defaultMapping='main'>
    <queryBuilders>
      <add name='generic' type='BRAMEDEX.EnterpriseLibrary.Data.GenericSqlQueryBuilder, BRAMEDEX.EnterpriseLibrary' default='true' />
    </queryBuilders>
    <objects>
      <assemblies><add name='tests' value='Tests' /></assemblies>
      <types>
        <add name='Person' type='Tests.Data.Person' assembly='tests' />
        <add name='Address' type='Tests.Data.Address' assembly='tests' />
        <add name='Phone' type='Tests.Data.Phone' assembly='tests' />
        <add name='Note' type='Tests.Data.Note' assembly='tests' />
        <add name='Shipment' type='Tests.Data.Shipment' assembly='tests' />
        <add name='Parcel' type='Tests.Data.Parcel' assembly='tests' />
      </types>
    </objects>
    <mappings>
      <add name='main'>
        <objects>
          <add name='Person' primaryTable='person'>
            <tables>
              <add name='person'>
                <bindings>
                  <add name='Id' property='Id' column='id' inName='id' outName='id' sqlType='Int32' primaryKey='true' />
                  <add name='Name' property='Name' column='name' inName='name' outName='name' sqlType='String' />
                  <add name='Age' property='Age' column='age' inName='age' outName='age' sqlType='Int32' nullableValue='-1' />
                  <add name='Address' property='Address' column='address_id' inName='addressId' outName='address_id' sqlType='Int32' refType='Address' />
                  <add name='Phones' property='Phones' inName='personId' collection='true' jointColumn='person_id' refType='Phone' />
                  <add name='Notes' property='Notes' collection='true' jointBinding='PersonId' refType='Note' />
                </bindings>
              </add>
              <add name='person_detail' jointColumn='person_id'>
                <bindings>
                  <add name='Email' property='Email' column='email' inName='email' outName='email' sqlType='VarChar' />
                </bindings>
              </add>
            </tables>
          </add>
          <add name='Address' primaryTable='address'>
            <tables><add name='address'><bindings>
              <add name='Id' property='Id' column='id' inName='addressIdKey' outName='address_key' sqlType='Int32' primaryKey='true' />
              <add name='Street' property='Street' column='street' inName='street' outName='street' sqlType='String' />
            </bindings></add></tables>
          </add>
          <add name='Phone' primaryTable='phone'>
            <tables><add name='phone'><bindings>
              <add name='Id' property='Id' column='id' inName='phoneId' outName='phone_id' sqlType='Int32' primaryKey='true' />
              <add name='Number' property='Number' column='number' inName='number' outName='number' sqlType='String' />
            </bindings></add></tables>
          </add>
          <add name='Note' primaryTable='note'>
            <tables><add name='note'><bindings>
              <add name='Id' property='Id' column='id' inName='noteId' outName='note_id' sqlType='Int32' primaryKey='true' />
              <add name='PersonId' property='PersonId' column='person_id' inName='notePerson' outName='note_person' sqlType='Int32' />
              <add name='Text' property='Text' column='text' inName='text' outName='text' sqlType='String' />
            </bindings></add></tables>
          </add>
          <add name='Shipment' primaryTable='shipment'>
            <tables><add name='shipment'><bindings>
              <add name='Id' property='ShipmentId' column='id' inName='shipId' outName='ship_id' sqlType='Int32' primaryKey='true' />
              <add name='Parcels' property='Parcels' inName='parcelShip' collection='true' jointColumn='shipment_id' refType='Parcel' />
            </bindings></add></tables>
          </add>
          <add name='Parcel' primaryTable='parcel'>
            <tables><add name='parcel'><bindings>
              <add name='Id' property='Id' column='id' inName='parcelId' outName='parcel_id' sqlType='Int32' primaryKey='true' />
              <add name='Destination' property='Destination' column='address_id' inName='destination' outName='destination' sqlType='Int32' refType='Address' />
            </bindings></add></tables>
          </add>
        </objects>
      </add>
    </mappings>
    <queries>
      <add name='adults' sql='SELECT p.id, p.name AS person_name, p.age, p.address_id FROM person p WHERE p.age &gt;= @age ORDER BY p.id'>
        <mappings>
          <add name='main' objectId='Person'>
            <bindings>
              <add name='Name' outName='person_name' />
              <add name='Email' ignore='true' />
            </bindings>
          </add>
        </mappings>
      </add>
    </queries>
    <storedProcedures>
      <add name='person_with_phones'>
        <mappings>
          <add name='main' objectId='Person'>
            <bindings>
              <add name='Name' inName='p_name' direction='in' />
            </bindings>
          </add>
        </mappings>
        <cursors>
          <add name='phones'>
            <mappings><add name='main' objectId='Phone' /></mappings>
          </add>
        </cursors>
      </add>
    </storedProcedures>
  </objectSqlMapping>
</configuration>";

        /// <summary>
        /// The mapping file is written first because its full path goes into the storage file's
        /// filePath attribute. Each construction drops and recreates all seven tables and the
        /// procedure, so rows left from earlier runs are gone.
        /// </summary>
        public DataFixture()
        {
            Directory.CreateDirectory(Folder);
            MappingFile = Path.Combine(Folder, "mapping.config");
            File.WriteAllText(MappingFile, Mapping);
            StorageFile = Path.Combine(Folder, "app.config");
            File.WriteAllText(StorageFile, @"<?xml version='1.0' encoding='utf-8'?>
<configuration>
  <configSections>
    <section name='objectStorage' type='BRAMEDEX.EnterpriseLibrary.Data.Configuration.ObjectStorageSettings, BRAMEDEX.EnterpriseLibrary' />
  </configSections>
  <objectStorage defaultStorage='people'>
    <storage><add name='people' filePath='" + MappingFile + @"' /></storage>
  </objectStorage>
</configuration>");

            // ConnectionStrings returns null for a missing 'mariadb' entry, so reading
            // ConnectionString then throws NullReferenceException.
            Database = new GenericDatabase(ConfigurationManager.ConnectionStrings["mariadb"].ConnectionString, MySqlConnectorFactory.Instance);
            // Runs as one multi-statement command through Execute. The procedure returns two
            // result sets. The first is the person left-joined to person_detail, so Email is
            // present. The second is that person's phones ordered by id, aliased to phone_id to
            // match the Phone mapping's outName.
            Execute(@"DROP TABLE IF EXISTS person, person_detail, address, phone, note, shipment, parcel;
                CREATE TABLE person (id INT PRIMARY KEY, name VARCHAR(50), age INT NULL, address_id INT NULL);
                CREATE TABLE person_detail (person_id INT PRIMARY KEY, email VARCHAR(80));
                CREATE TABLE address (id INT PRIMARY KEY, street VARCHAR(80));
                CREATE TABLE phone (id INT PRIMARY KEY, number VARCHAR(20), person_id INT);
                CREATE TABLE note (id INT PRIMARY KEY, person_id INT, text VARCHAR(80));
                CREATE TABLE shipment (id INT PRIMARY KEY);
                CREATE TABLE parcel (id INT PRIMARY KEY, shipment_id INT, address_id INT NULL);
                DROP PROCEDURE IF EXISTS person_with_phones;
                CREATE PROCEDURE person_with_phones(IN p_name VARCHAR(50))
                BEGIN
                  SELECT p.id, p.name, p.age, p.address_id, d.email FROM person p LEFT JOIN person_detail d ON d.person_id = p.id WHERE p.name = p_name;
                  SELECT ph.id AS phone_id, ph.number FROM phone ph JOIN person p ON p.id = ph.person_id WHERE p.name = p_name ORDER BY ph.id;
                END");
        }

        /// <summary>
        /// Opens and disposes a connection per call, so statements here share no session or
        /// transaction with the runner's Database; the text may hold several statements separated
        /// by semicolons.
        /// </summary>
        public void Execute(string sql)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["mariadb"].ConnectionString))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Convert.ToInt64 accepts whatever numeric type the driver returns for COUNT(*).
        /// </summary>
        public long Count(string table)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["mariadb"].ConnectionString))
            {
                connection.Open();
                using (var command = new MySqlCommand("SELECT COUNT(*) FROM " + table, connection))
                    return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        /// <summary>The storage as an application loads it: by name, from its configuration file.</summary>
        public ObjectStorage LoadStorage()
        {
            // Passing null as the name asks the factory for the default storage, which the storage
            // file sets to 'people'.
            ObjectStorageManager manager = new ObjectStorageManagerFactory(new FileConfigurationSource(StorageFile)).Create(null);
            return manager.Storage;
        }

        /// <summary>
        /// Derives every child key from id, so people with different ids get distinct keys. For id
        /// 5 and name "Cat", the address id is 50 and the phones are 501 ("555-51") and 502
        /// ("555-52"). The single note is 5000, with PersonId 5, and the email is the lower-cased
        /// name before the domain.
        /// </summary>
        public static Person NewPerson(int id, string name, int age)
        {
            return new Person
            {
                Id = id, Name = name, Age = age, Email = name.ToLower() + "@example.org",
                Address = new Address { Id = id * 10, Street = name + " street" },
                Phones = new ArrayList { new Phone { Id = id * 100 + 1, Number = "555-" + id + "1" }, new Phone { Id = id * 100 + 2, Number = "555-" + id + "2" } },
                Notes = new ArrayList { new Note { Id = id * 1000, PersonId = id, Text = "note of " + name } }
            };
        }

        /// <summary>
        /// Deletes the folder recursively, including the extra config files tests write there; the
        /// database tables stay.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
