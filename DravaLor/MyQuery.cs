/*
 * Assembles a SELECT statement from parts. MyFrom accumulates a table and its left outer joins,
 * and MyQuery collects columns, conditions, sort keys and SqlParameter objects. AddParam turns
 * each parameter into a condition on its SourceColumn and renames the parameter so names cannot
 * clash. ToSql joins the pieces, and ToParameter returns the live parameter list for running that
 * SQL. The internal Columns, From, Where and Order properties let SqlPagingHandler reuse the parts
 * in its own count and paging statements.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace DravaLor
{
    /// <summary>
    /// 查询的表(主表和左外连接的表)
    /// </summary>
    public class MyFrom
    {
        private readonly StringBuilder from = new StringBuilder();

        public MyFrom(string table)
        {
            from.Append(table);
        }

        /// <summary>
        /// 左外连接：table.column = joined.joinedColumn
        /// </summary>
        public void FastOutJoin(string table, string joined, string column, string joinedColumn)
        {
            // Names are inserted as given. ("A", "B", "x", "y") appends " left outer join B on A.x
            // = B.y", and repeated calls chain joins in call order.
            from.AppendFormat(" left outer join {1} on {0}.{2} = {1}.{3}", table, joined, column, joinedColumn);
        }

        public override string ToString()
        {
            return from.ToString();
        }
    }

    /// <summary>
    /// 查询构造：列、参数化条件、排序
    /// </summary>
    public class MyQuery
    {
        private readonly MyFrom from;
        private readonly List<string> columns = new List<string>();
        private readonly List<string> wheres = new List<string>();
        private readonly List<string> orders = new List<string>();
        private readonly List<SqlParameter> parameters = new List<SqlParameter>();

        public MyQuery(MyFrom from)
        {
            this.from = from;
        }

        public void AddColumn(string column)
        {
            columns.Add(column);
        }

        public void AddOrder(string column)
        {
            AddOrder(column, false);
        }

        public void AddOrder(string column, bool desc)
        {
            // Keys are joined in the order they were added, so the first key added has the highest
            // sort priority.
            orders.Add(desc ? column + " desc" : column);
        }

        /// <summary>
        /// 增加条件：参数的SourceColumn为列名，参数值为比较值
        /// </summary>
        public void AddParam(SqlParameter param, OperType type)
        {
            string column = param.SourceColumn;
            // The name includes the number of parameters already stored. Two conditions on a_user
            // therefore become @p0_a_user and @p1_a_user, and the same SourceColumn can be tested
            // more than once.
            string name = "@p" + parameters.Count + "_" + column;
            string text;
            switch (type)
            {
                case OperType.Equals: text = "{0} = {1}"; break;
                case OperType.NotEquals: text = "{0} <> {1}"; break;
                case OperType.GreaterThan: text = "{0} > {1}"; break;
                case OperType.LessThan: text = "{0} < {1}"; break;
                case OperType.GreaterThanAndEquals: text = "{0} >= {1}"; break;
                case OperType.LessThanAndEquals: text = "{0} <= {1}"; break;
                // The pattern cases overwrite param.Value in place. For example, Contains turns
                // "ab" into "%ab%", so the caller's parameter object keeps the wrapped value.
                case OperType.Contains: text = "{0} like {1}"; param.Value = "%" + param.Value + "%"; break;
                case OperType.NotContains: text = "{0} not like {1}"; param.Value = "%" + param.Value + "%"; break;
                case OperType.StartContains: text = "{0} like {1}"; param.Value = param.Value + "%"; break;
                case OperType.EndContains: text = "{0} like {1}"; param.Value = "%" + param.Value; break;
                case OperType.NotStartContains: text = "{0} not like {1}"; param.Value = param.Value + "%"; break;
                case OperType.NotEndContains: text = "{0} not like {1}"; param.Value = "%" + param.Value; break;
                // Null tests need no value, so they return before renaming or storing the
                // parameter and do not advance the numbering.
                case OperType.isNull: wheres.Add(column + " is null"); return;
                case OperType.isNotNull: wheres.Add(column + " is not null"); return;
                default: throw new ArgumentException("不支持的查询操作符：" + type);
            }
            // The added wildcards can make the value longer than a Size set earlier. For example,
            // size 50 with a 49-character value plus two % characters is raised to 51.
            if (param.Value is string && param.Size > 0 && ((string)param.Value).Length > param.Size)
                param.Size = ((string)param.Value).Length;
            param.ParameterName = name;
            wheres.Add(string.Format(text, column, name));
            parameters.Add(param);
        }

        internal string Columns
        {
            // When no columns were added, the query selects *.
            get { return columns.Count == 0 ? "*" : string.Join(",", columns.ToArray()); }
        }

        internal string From
        {
            get { return from.ToString(); }
        }

        internal string Where
        {
            // Conditions are joined only with and. A where clause that needs or cannot be built
            // from separate AddParam calls.
            get { return wheres.Count == 0 ? string.Empty : " where " + string.Join(" and ", wheres.ToArray()); }
        }

        internal string Order
        {
            get { return string.Join(",", orders.ToArray()); }
        }

        public string ToSql()
        {
            string sql = string.Format("select {0} from {1}{2}", Columns, From, Where);
            if (orders.Count > 0) sql += " order by " + Order;
            return sql;
        }

        public List<SqlParameter> ToParameter()
        {
            return parameters;
        }
    }
}
