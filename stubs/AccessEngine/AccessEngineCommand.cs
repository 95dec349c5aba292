// Stand-in for the Access database engine: a SQLite command that first translates the one piece
// of Access SQL this project writes and SQLite lacks, SELECT TOP n.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.AccessEngine
{
    public class AccessEngineCommand : DbCommand
    {
        /// <summary>
        /// SELECT TOP n rest becomes SELECT rest LIMIT n.
        /// </summary>
        private static readonly Regex _selectTop = new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly SqliteCommand _command;

        public AccessEngineCommand(SqliteCommand command)
        {
            _command = command;
        }

        public override string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = _selectTop.Replace(value, "SELECT $2 LIMIT $1"); }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _command.Parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return _command.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return _command.ExecuteReader(behavior);
        }

        /// <summary>
        /// These members throw here, where an OLE DB command has working defaults: CommandTimeout
        /// is 30 seconds and CommandType is Text.
        /// </summary>
        public override int CommandTimeout { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override CommandType CommandType { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override bool DesignTimeVisible { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override UpdateRowSource UpdatedRowSource { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        protected override DbConnection DbConnection { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        protected override DbTransaction DbTransaction { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

        public override void Cancel()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ExecuteNonQuery throws here, where an OLE DB command runs the statement and returns the
        /// rows it affected; statements here go through ExecuteReader.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        public override object ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
            throw new NotSupportedException();
        }
    }
}
