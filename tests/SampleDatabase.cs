/*
 * Provides a fixture that builds a fresh sample database for one test class and deletes it
 * afterwards. The constructor runs the statements of the SQL script. Open gives each test its own
 * connection to the same file.
 */
using System;
using System.IO;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Tests
{
    /// <summary>
    /// A temporary stand-in database loaded from data/VALRILOR.sql through OleDbDatabase.
    /// </summary>
    public sealed class SampleDatabase : IDisposable
    {
        public string DataSource { get; private set; }

        public SampleDatabase()
        {
            // Naming the file by a new GUID keeps each fixture's database apart from the others.
            DataSource = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (IDatabase database = Open())
            {
                // Each line of the script is run as one statement, so a statement must not span
                // lines.
                foreach (string statement in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VALRILOR.sql")))
                {
                    // The reader is disposed at once; only running the statement matters.
                    database.ExecuteReader(statement).Dispose();
                }
            }
        }

        public IDatabase Open()
        {
            return new OleDbDatabase(DataSource);
        }

        public void Dispose()
        {
            // xUnit disposes the class fixture after all of its class's tests have run, so the
            // file lasts that long.
            File.Delete(DataSource);
        }
    }
}
