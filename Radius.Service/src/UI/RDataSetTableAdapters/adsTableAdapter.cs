using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Radius.Service.UI.RDataSetTableAdapters {
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), DesignerCategory("code"), ToolboxItem(true), DataObjectAttribute(true), HelpKeywordAttribute("vs.data.TableAdapter")]
    public class adsTableAdapter : Component {
        private SQLiteDataAdapter _adapter;
        private SQLiteConnection _connection;
        private SQLiteTransaction _transaction;
        private SQLiteCommand[] _commandCollection;
        private Boolean _clearBeforeFill;

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        public adsTableAdapter() {
            ClearBeforeFill = true;
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        protected internal SQLiteDataAdapter Adapter {
            get {
                if ((_adapter == null)) {
                    InitAdapter();
                }
                return _adapter;
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        public SQLiteConnection Connection {
            get {
                if ((_connection == null)) {
                    InitConnection();
                }
                return _connection;
            }
            set {
                _connection = value;
                if ((Adapter.InsertCommand != null)) {
                    Adapter.InsertCommand.Connection = value;
                }
                if ((Adapter.DeleteCommand != null)) {
                    Adapter.DeleteCommand.Connection = value;
                }
                if ((Adapter.UpdateCommand != null)) {
                    Adapter.UpdateCommand.Connection = value;
                }

                for (int i = 0; (i < CommandCollection.Length); i = (i + 1)) {
                    if ((CommandCollection[i] != null)) {
                        CommandCollection[i].Connection = value;
                    }
                }
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        internal SQLiteTransaction Transaction {
            get {
                return _transaction;
            }
            set {
                _transaction = value;
                for (int i = 0; ((CommandCollection != null)
                                && (i < CommandCollection.Length)); i = (i + 1)) {
                    CommandCollection[i].Transaction = _transaction;
                }
                if (((Adapter != null)
                            && (Adapter.DeleteCommand != null))) {
                    Adapter.DeleteCommand.Transaction = _transaction;
                }
                if (((Adapter != null)
                            && (Adapter.InsertCommand != null))) {
                    Adapter.InsertCommand.Transaction = _transaction;
                }
                if (((Adapter != null)
                            && (Adapter.UpdateCommand != null))) {
                    Adapter.UpdateCommand.Transaction = _transaction;
                }
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        protected SQLiteCommand[] CommandCollection {
            get {
                if ((_commandCollection == null)) {
                    InitCommandCollection();
                }
                return _commandCollection;
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        public Boolean ClearBeforeFill {
            get {
                return _clearBeforeFill;
            }
            set {
                _clearBeforeFill = value;
            }
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        private void InitAdapter() {
            _adapter = new SQLiteDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "ads";
            tableMapping.ColumnMappings.Add("id", "id");
            tableMapping.ColumnMappings.Add("password", "password");
            tableMapping.ColumnMappings.Add("comment", "comment");
            ((DataAdapter)(_adapter)).TableMappings.Add(tableMapping);
            _adapter.DeleteCommand = new SQLiteCommand();
            _adapter.DeleteCommand.Connection = Connection;
            ((DbCommand)(_adapter.DeleteCommand)).CommandText = "DELETE FROM [main].[sqlite_default_schema].[ads] WHERE (([id] = @Original_id) AND ((@Is" +
                "Null_comment = 1 AND [comment] IS NULL) OR ([comment] = @Original_comment)) AND " +
                "([password] = @Original_password))";
            ((DbCommand)(_adapter.DeleteCommand)).CommandType = CommandType.Text;
            SQLiteParameter param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_id";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "id";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.DeleteCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@IsNull_comment";
            ((DbParameter)(param)).DbType = DbType.Int32;
            ((DbParameter)(param)).DbType = DbType.Int32;
            ((DbParameter)(param)).SourceColumn = "comment";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            ((DbParameter)(param)).SourceColumnNullMapping = true;
            _adapter.DeleteCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_comment";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "comment";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.DeleteCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_password";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "password";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.DeleteCommand.Parameters.Add(param);
            _adapter.InsertCommand = new SQLiteCommand();
            _adapter.InsertCommand.Connection = Connection;
            ((DbCommand)(_adapter.InsertCommand)).CommandText = "INSERT INTO [main].[sqlite_default_schema].[ads] ([id], [comment], [password]) VALUES" +
                " (@id, @comment, @password)";
            ((DbCommand)(_adapter.InsertCommand)).CommandType = CommandType.Text;
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@id";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "id";
            _adapter.InsertCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@comment";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "comment";
            _adapter.InsertCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@password";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "password";
            _adapter.InsertCommand.Parameters.Add(param);
            _adapter.UpdateCommand = new SQLiteCommand();
            _adapter.UpdateCommand.Connection = Connection;
            ((DbCommand)(_adapter.UpdateCommand)).CommandText = @"UPDATE [main].[sqlite_default_schema].[ads] SET [id] = @id, [comment] = @comment, [password] = @password WHERE (([id] = @Original_id) AND ((@IsNull_comment = 1 AND [comment] IS NULL) OR ([comment] = @Original_comment)) AND ([password] = @Original_password))";
            ((DbCommand)(_adapter.UpdateCommand)).CommandType = CommandType.Text;
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@id";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "id";
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@comment";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "comment";
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@password";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "password";
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_id";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "id";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@IsNull_comment";
            ((DbParameter)(param)).DbType = DbType.Int32;
            ((DbParameter)(param)).DbType = DbType.Int32;
            ((DbParameter)(param)).SourceColumn = "comment";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            ((DbParameter)(param)).SourceColumnNullMapping = true;
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_comment";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "comment";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.UpdateCommand.Parameters.Add(param);
            param = new SQLiteParameter();
            ((DbParameter)(param)).ParameterName = "@Original_password";
            ((DbParameter)(param)).DbType = DbType.String;
            ((DbParameter)(param)).SourceColumn = "password";
            ((DbParameter)(param)).SourceVersion = DataRowVersion.Original;
            _adapter.UpdateCommand.Parameters.Add(param);
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        private void InitConnection() {
            _connection = new SQLiteConnection();
            ((DbConnection)(_connection)).ConnectionString = Properties.Settings.Default.radiusConnectionString;
        }
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
        private void InitCommandCollection() {
            _commandCollection = new SQLiteCommand[1];
            _commandCollection[0] = new SQLiteCommand();
            _commandCollection[0].Connection = Connection;
            ((DbCommand)(_commandCollection[0])).CommandText = "SELECT        id, comment, password\r\nFROM            ads";
            ((DbCommand)(_commandCollection[0])).CommandType = CommandType.Text;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDataSet.adsDataTable dataTable) {
            Adapter.SelectCommand = CommandCollection[0];
            if ((ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = Adapter.Fill(dataTable);
            return returnValue;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Select, true)]
        public virtual RDataSet.adsDataTable GetData() {
            Adapter.SelectCommand = CommandCollection[0];
            RDataSet.adsDataTable dataTable = new RDataSet.adsDataTable();
            Adapter.Fill(dataTable);
            return dataTable;
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(RDataSet.adsDataTable dataTable) {
            return Adapter.Update(dataTable);
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(RDataSet dataSet) {
            return Adapter.Update(dataSet, "ads");
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow) {
            return Adapter.Update(new[] { dataRow });
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows) {
            return Adapter.Update(dataRows);
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_id, string Original_comment, string Original_password) {
            if ((Original_id == null)) {
                throw new ArgumentNullException("Original_id");
            }
            ((DbParameter)(Adapter.DeleteCommand.Parameters[0])).Value = ((string)(Original_id));
            if ((Original_comment == null)) {
                ((DbParameter)(Adapter.DeleteCommand.Parameters[1])).Value = ((object)(1));
                ((DbParameter)(Adapter.DeleteCommand.Parameters[2])).Value = System.DBNull.Value;
            }
            else {
                ((DbParameter)(Adapter.DeleteCommand.Parameters[1])).Value = ((object)(0));
                ((DbParameter)(Adapter.DeleteCommand.Parameters[2])).Value = ((string)(Original_comment));
            }
            if ((Original_password == null)) {
                throw new ArgumentNullException("Original_password");
            }
            ((DbParameter)(Adapter.DeleteCommand.Parameters[3])).Value = ((string)(Original_password));
            ConnectionState previousConnectionState = Adapter.DeleteCommand.Connection.State;
            if (((Adapter.DeleteCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                Adapter.DeleteCommand.Connection.Open();
            }
            try {
                int returnValue = Adapter.DeleteCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.DeleteCommand.Connection.Close();
                }
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Insert, true)]
        public virtual int Insert(string id, string comment, string password) {
            if ((id == null)) {
                throw new ArgumentNullException("id");
            }
            else {
                ((DbParameter)(Adapter.InsertCommand.Parameters[0])).Value = ((string)(id));
            }
            if ((comment == null)) {
                ((DbParameter)(Adapter.InsertCommand.Parameters[1])).Value = System.DBNull.Value;
            }
            else {
                ((DbParameter)(Adapter.InsertCommand.Parameters[1])).Value = ((string)(comment));
            }
            if ((password == null)) {
                throw new ArgumentNullException("password");
            }
            else {
                ((DbParameter)(Adapter.InsertCommand.Parameters[2])).Value = ((string)(password));
            }
            ConnectionState previousConnectionState = Adapter.InsertCommand.Connection.State;
            if (((Adapter.InsertCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                Adapter.InsertCommand.Connection.Open();
            }
            try {
                int returnValue = Adapter.InsertCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.InsertCommand.Connection.Close();
                }
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Update, true)]
        public virtual int Update(string id, string comment, string password, string Original_id, string Original_comment, string Original_password) {
            if ((id == null)) {
                throw new ArgumentNullException("id");
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[0])).Value = ((string)(id));
            }
            if ((comment == null)) {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[1])).Value = System.DBNull.Value;
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[1])).Value = ((string)(comment));
            }
            if ((password == null)) {
                throw new ArgumentNullException("password");
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[2])).Value = ((string)(password));
            }
            if ((Original_id == null)) {
                throw new ArgumentNullException("Original_id");
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[3])).Value = ((string)(Original_id));
            }
            if ((Original_comment == null)) {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[4])).Value = ((object)(1));
                ((DbParameter)(Adapter.UpdateCommand.Parameters[5])).Value = System.DBNull.Value;
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[4])).Value = ((object)(0));
                ((DbParameter)(Adapter.UpdateCommand.Parameters[5])).Value = ((string)(Original_comment));
            }
            if ((Original_password == null)) {
                throw new ArgumentNullException("Original_password");
            }
            else {
                ((DbParameter)(Adapter.UpdateCommand.Parameters[6])).Value = ((string)(Original_password));
            }
            ConnectionState previousConnectionState = Adapter.UpdateCommand.Connection.State;
            if (((Adapter.UpdateCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                Adapter.UpdateCommand.Connection.Open();
            }
            try {
                int returnValue = Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    Adapter.UpdateCommand.Connection.Close();
                }
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, HelpKeywordAttribute("vs.data.TableAdapter"), DataObjectMethodAttribute(DataObjectMethodType.Update, true)]
        public virtual int Update(string comment, string password, string Original_id, string Original_comment, string Original_password) {
            return Update(Original_id, comment, password, Original_id, Original_comment, Original_password);
        }
    }
}
