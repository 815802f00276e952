// Stand-in for Dapper.SqlBuilder (package Dapper.SqlBuilder), whose served versions need Dapper 2.1.66 while the
// project builds on Dapper 2.0.123: only what the project uses, AddTemplate with a /**where**/ slot, and Where.
// Compiled into the Repository project (002_Repository/Repository.csproj).
using System.Collections.Generic;

namespace Dapper
{
    public class SqlBuilder
    {
        private readonly List<string> _where = new List<string>();
        private readonly DynamicParameters _parameters = new DynamicParameters();

        public Template AddTemplate(string sql)
        {
            return new Template(this, sql);
        }

        public SqlBuilder Where(string sql, object parameters = null)
        {
            _where.Add(sql);
            if (parameters != null)
            {
                _parameters.AddDynamicParams(parameters);
            }
            return this;
        }

        public class Template
        {
            private readonly SqlBuilder _builder;
            private readonly string _sql;

            public Template(SqlBuilder builder, string sql)
            {
                _builder = builder;
                _sql = sql;
            }

            public string RawSql
            {
                get { return _sql.Replace("/**where**/", _builder._where.Count == 0 ? "" : "WHERE " + string.Join(" AND ", _builder._where)); }
            }

            public object Parameters
            {
                get { return _builder._parameters; }
            }
        }
    }
}
