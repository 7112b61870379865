/*
 * Data access for the N25175_User table: each method builds SQL text from the static column-name
 * fields, binds typed SqlParameters and runs the statement through SQLServerHelper. Statements run
 * on WebConnection.ConnectionString, or on a caller's SqlTransaction when one is given, so several
 * calls can share one unit of work. The instance columns array sets the column list for insert,
 * update and select; u_id is added on its own as the key, and u_index is only read. Passwords pass
 * through EncryptString.Encrypt with passKey before Add stores them and before Login compares
 * them. Paging is handed to the SqlPagingHandler base class.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DravaLor;
using ZenraTro;
using CYREREL_Common;

namespace MITAVIA
{
    public class N25175_User_DAL : SqlPagingHandler
    {
        /// <summary>
        /// Holds the data columns that Add and Update write, in SQL order, leaving out the key u_id
        /// and u_index. The static name fields it reads are set before any instance exists, so this
        /// initializer never sees them unset.
        /// </summary>
        public string[] columns = { u_name, u_user, u_pass, u_islogin, u_note, u_cdate, u_udate, u_email };

        #region ColumnName
        /// <summary>
        /// The static fields hold the table name and the column names. Every SQL string in the
        /// class is built from them, so renaming a column here changes all statements.
        /// </summary>
        public static string TableName = "N25175_User";
        public static string u_id = "u_id";
        public static string u_name = "u_name";
        public static string u_user = "u_user";
        public static string u_pass = "u_pass";
        public static string u_index = "u_index";
        public static string u_islogin = "u_islogin";
        public static string u_note = "u_note";
        public static string u_cdate = "u_cdate";
        public static string u_udate = "u_udate";
        public static string u_email = "u_email";
        #endregion
        /// <summary>
        /// Maps a column name to the builder that types and sizes its parameter, for callers
        /// building their own where clauses. The match uses C# string ==, which compares values and
        /// is case-sensitive, so "U_NAME" finds nothing and throws.
        /// </summary>
        public SqlParameter GetParam(string columnName, object value)
        {
            SqlParameter param = null;
            if (u_id == columnName)
                param = this.u_idParam(value);
            else if (u_name == columnName)
                param = u_nameParam(value);
            else if (u_user == columnName)
                param = u_userParam(value);
            else if (u_pass == columnName)
                param = this.u_passParam(value);
            else if (u_index == columnName)
                param = this.u_indexParam(value);
            else if (u_islogin == columnName)
                param = this.u_isloginParam(value);
            else if (u_note == columnName)
                param = this.u_noteParam(value);
            else if (u_cdate == columnName)
                param = this.u_cdateParam(value);
            else if (u_udate == columnName)
                param = this.u_udateParam(value);
            else if (u_email == columnName)
                param = this.u_emailParam(value);
            else
                throw new Exception("列名无法找到对应的参数构造方法！");
            return param;
        }
        #region PrivateMethod
        #region ColumnMethod
        /// <summary>
        /// The key parameter is a 16-byte UniqueIdentifier. Each builder sets SourceColumn to the
        /// column name and uses the value as given, DBNull included.
        /// </summary>
        private SqlParameter u_idParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_id", SqlDbType.UniqueIdentifier, 16);
            param.SourceColumn = "u_id";
            param.Value = value;
            return param;
        }
        /// <summary>
        /// This builder and u_userParam are public static, so outside code can build these two
        /// parameters without an instance. The other builders are private.
        /// </summary>
        public static SqlParameter u_nameParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_name", SqlDbType.NVarChar, 50);
            param.SourceColumn = "u_name";
            param.Value = value;
            return param;
        }
        public static SqlParameter u_userParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_user", SqlDbType.NVarChar, 50);
            param.SourceColumn = "u_user";
            param.Value = value;
            return param;
        }
        private SqlParameter u_passParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_pass", SqlDbType.NVarChar, 50);
            param.SourceColumn = "u_pass";
            param.Value = value;
            return param;
        }
        private SqlParameter u_indexParam(object value)
        {
            // u_index is only ever bound through GetParam. Add and Update never write it.
            SqlParameter param = new SqlParameter("@u_index", SqlDbType.Int, 4);
            param.SourceColumn = "u_index";
            param.Value = value;
            return param;
        }
        private SqlParameter u_isloginParam(object value)
        {
            // u_islogin is a Bit. GetAllUserEmial filters on it being 1.
            SqlParameter param = new SqlParameter("@u_islogin", SqlDbType.Bit, 1);
            param.SourceColumn = "u_islogin";
            param.Value = value;
            return param;
        }
        private SqlParameter u_noteParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_note", SqlDbType.NVarChar, 100);
            param.SourceColumn = "u_note";
            param.Value = value;
            return param;
        }
        private SqlParameter u_cdateParam(object value)
        {
            // Neither DateTime builder gives a size, since DateTime has a fixed width.
            SqlParameter param = new SqlParameter("@u_cdate", SqlDbType.DateTime);
            param.SourceColumn = "u_cdate";
            param.Value = value;
            return param;
        }
        private SqlParameter u_udateParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_udate", SqlDbType.DateTime);
            param.SourceColumn = "u_udate";
            param.Value = value;
            return param;
        }
        private SqlParameter u_emailParam(object value)
        {
            SqlParameter param = new SqlParameter("@u_email", SqlDbType.NVarChar, 100);
            param.SourceColumn = "u_email";
            param.Value = value;
            return param;
        }
        #endregion
        #endregion
        #region PublicMethod
        #region Add,Update,Delete
        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(ZenraTro.N25175_User_Model model) { return Add(model, null); }
        /// <summary>
        /// add one record
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public bool Add(ZenraTro.N25175_User_Model model,SqlTransaction tran)
        {
            // For the current columns the SQL is "insert into
            // N25175_User(u_id,u_name,u_user,u_pass,u_islogin,u_note,u_cdate,u_udate,u_email)
            // values (@u_id,@u_name,...,@u_email) ". The parameters are bound by name, so their
            // order in the array does not need to match.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("insert into {0}(", TableName));
            strSql.Append(string.Format("{0},", u_id));
            strSql.Append(string.Join(",",columns));
            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},",u_id));
            for(int i=0;i<columns.Length;i++)
            {
                strSql.Append(string.Format("@{0}",columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");
            // Guid.Empty and DateTime.MinValue are sent as NULL. SQL Server's datetime type starts
            // at 1753, so DateTime.MinValue (year 1) could not be stored. The password is stored
            // in encrypted form, which is the form Login compares against.
            SqlParameter[] param = new SqlParameter[]{
            this.u_idParam(model.u_id==Guid.Empty?DBNull.Value:((object)model.u_id)),
            u_nameParam(model.u_name),
            u_userParam(model.u_user),
            this.u_passParam(EncryptString.Encrypt(model.u_pass, EncryptString.passKey)),
            this.u_isloginParam(model.u_islogin),
            this.u_noteParam(model.u_note),
            this.u_cdateParam(model.u_cdate==DateTime.MinValue?DBNull.Value:((object)model.u_cdate)),
            this.u_udateParam(model.u_udate==DateTime.MinValue?DBNull.Value:((object)model.u_udate)),
            this.u_emailParam(model.u_email)};
            int result = 0;
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            // True only when at least one row was inserted.
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 功能描述：修改一条记录(不使用事务)
        /// </summary>
        public bool Update(ZenraTro.N25175_User_Model model) { return Update(model, null); }
        /// <summary>
        /// Update one record
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public bool Update(ZenraTro.N25175_User_Model model,SqlTransaction tran)
        {
            // For the current columns this builds "update N25175_User set  u_name = @u_name ,
            // u_user = @u_user ,... u_email = @u_email  where u_id=@u_id". The second format
            // argument is never used, because {0} appears twice.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0} set ",TableName));
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ",columns[i],columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(" where u_id=@u_id  ");
            // The model's u_pass is bound as given here, without the EncryptString step that Add
            // applies.
            SqlParameter[] param = new SqlParameter[]{
            this.u_idParam(model.u_id==Guid.Empty?DBNull.Value:((object)model.u_id)),
            u_nameParam(model.u_name),
            u_userParam(model.u_user),
            this.u_passParam(model.u_pass),
            this.u_isloginParam(model.u_islogin),
            this.u_noteParam(model.u_note),
            this.u_cdateParam(model.u_cdate==DateTime.MinValue?DBNull.Value:((object)model.u_cdate)),
            this.u_udateParam(model.u_udate==DateTime.MinValue?DBNull.Value:((object)model.u_udate)),
            this.u_emailParam(model.u_email)};
             int result = 0;
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            // False when no row has the model's u_id, for example when u_id is Guid.Empty and so
            // is bound as NULL, which matches no row.
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs without a transaction, on its own connection from WebConnection.ConnectionString.
        /// </summary>
        public bool DeleteItem(Guid key)
        {
            return DeleteItem(key, null);
        }

        /// <summary>
        /// delete one record by key
        /// </summary>
        /// <param name="key"></param>
        public bool DeleteItem(Guid key,SqlTransaction tran)
        {
            //delete
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ",TableName));
            strSql.Append(string.Format(" where {0}=@{0} ",u_id));
            // True only when a row with this key existed and was deleted.
            SqlParameter parm = this.u_idParam(key);
            int result = 0;
            if(tran!=null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), parm);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), parm);
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every key inside one transaction on a new connection, so either all deletes
        /// commit or none do. It returns how many keys actually removed a row: a repeated key
        /// matches nothing the second time and is not counted. An empty array commits nothing and
        /// returns 0.
        /// </summary>
        public int DeleteList(string[] keys)
        {
            int c = 0;
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (string key in keys)
                        {
                            // new Guid throws FormatException on a malformed key string. The catch
                            // below then rolls back every delete done so far.
                            if (DeleteItem(new Guid(key), tran))
                                c++;
                        }
                        tran.Commit();
                    }
                    catch (Exception exp)
                    {
                        // A failed rollback is swallowed so that the original exception is the one
                        // rethrown.
                        try
                        {
                            tran.Rollback();
                        }
                        catch { }
                        throw exp;
                    }
                }
            }
            return c;
        }

        public int DeleteWhereData(string where, SqlTransaction tran,params SqlParameter[] param)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ",TableName));
            strSql.Append(string.Format(" where {0} ",where));
            int i=0;
            if(tran==null)
            {
                                    i = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
                                }
            else
                                {
                                i = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
                                }
            return i;
        }

        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            return DeleteWhereData(where,null,param);
        }
        #endregion
        #region ExecuteData
        /// <summary>
        /// Get First Data in First Row first Column
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="tran"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public new object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            if (tran != null)
            {
                return SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, commandParameters);
            }
            else
            {
                return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, commandParameters);
            }
        }

        /// <summary>
        /// Set connectionString
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="sql"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public new object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }
        #endregion
        #region GetData
        /// <summary>
        /// Passes string.Empty as the order, which leaves out the Order by clause.
        /// </summary>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null,where, string.Empty, commandParameters);
        }
        public DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null,where, order, commandParameters);
        }

        /// <summary>
        /// Selects u_id, the data columns and u_index. An empty where or order (string.Empty)
        /// leaves out that clause, so GetWhereData(string.Empty, string.Empty) returns the whole
        /// table.
        /// </summary>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(" Select {0},{1}", u_id, string.Join(",", columns)));
            strSql.Append(string.Format(",{0}", u_index));
            strSql.Append(string.Format(" From {0} ", TableName));
            if (where != string.Empty)
                strSql.Append(string.Format(" Where {0} ", where));
            if (order != string.Empty)
                strSql.Append(string.Format(" Order by {0} ", order));
            DataTable dt = null;

            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
            return dt;
        }
        #endregion
        #region fastPageInfo
        /// <summary>
        /// Pages the whole table through the base class's FastPageInfo, with u_id as the key
        /// column, and sets count through the out parameter.
        /// </summary>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            return this.FastPageInfo(WebConnection.ConnectionString, u_id, TableName, pageindex, pagesize, query, out count);
        }
        #endregion
        #region cursorPageInfo
        /// <summary>
        /// Pages caller-supplied SQL through the base class's CursorPageInfo, which sets the page
        /// count and record count through the out parameters.
        /// </summary>
        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            return this.CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }
        #endregion

        public bool isExist(string where, params SqlParameter[] param)
        {
            // The outer select yields the single value 1 only when a row matches the where clause.
            // Otherwise it yields no row, so the scalar comes back null and the method returns
            // false.
            string strSql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})",TableName, where);
            object r = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, strSql, param);
            if (r != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Query dataset
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable QueryData(MyQuery query)
        {
            // The SQL text and its parameters both come from the MyQuery object. This class adds
            // nothing to them.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }

        public Object QueryScalarData(MyQuery query)
        {
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// fill a dropdownlist
        /// </summary>
        /// <returns></returns>
        public DataTable FillOption()
        {
            // Returns id/name pairs sorted by name, with no filter.
            string sql = string.Format("Select u_id,u_name From {0} Order by u_name ",TableName);
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql);
        }
        /// <summary>
        /// Encrypts the given password with the same EncryptString key as Add, so it matches the
        /// stored value. The helper's DataRow call returns the matching row for a good username and
        /// password pair.
        /// </summary>
        public DataRow Login(string username, string password)
        {
            string sql = string.Format("Select * From {0} where u_user=@u_user AND u_pass=@u_pass ",TableName);
            SqlParameter paramUserName = new SqlParameter("@u_user", SqlDbType.NVarChar);
            paramUserName.Value = username;
            SqlParameter paramPassword = new SqlParameter("@u_pass", SqlDbType.NVarChar);
            paramPassword.Value = EncryptString.Encrypt(password ,EncryptString.passKey);
            return SQLServerHelper.DataRow(WebConnection.ConnectionString, CommandType.Text, sql, paramUserName, paramPassword);
        }

        /// <summary>
        /// Returns u_email for every row whose u_islogin bit is 1.
        /// </summary>
        public DataTable GetAllUserEmial()
        {
            string sql = string.Format("Select u_email From {0} where u_islogin =1 ", TableName);
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql);
        }
        #endregion
    }
}
