"""Part of the SQL Server stand-in (stubs/tds): one client's session, run on its own MariaDB connection
(127.0.0.1:3307, sql_mode=MSSQL, CLIENT_FOUND_ROWS so UPDATE counts matched rows as SQL Server does).
Runs a T-SQL batch statement by statement: the few T-SQL statements the project sends that have no MariaDB
counterpart are carried out here (USE, SET NOCOUNT, DECLARE @v ... = expr, IF <cond> <statement>,
EXEC sp_executesql @sql, ALTER INDEX ... REBUILD/REORGANIZE as OPTIMIZE/ANALYZE TABLE); everything else goes to
MariaDB after tsql.translate. Results go to a reply object (tds.Reply)."""
import pymysql
from pymysql.constants import CLIENT

import tsql

PORT = 3307
MODE = 'MSSQL,NO_BACKSLASH_ESCAPES,PAD_CHAR_TO_FULL_LENGTH'   # T-SQL literals (only '' escapes), CHAR(n) padded
CMD = {'SELECT': 0xC1, 'INSERT': 0xC3, 'DELETE': 0xC4, 'UPDATE': 0xC5}   # DONE CurCmd
ERRORS = {1062: 2627, 1146: 208, 1054: 207, 1064: 102, 1048: 515, 1451: 547, 1452: 547, 1049: 911}


def connect(database=None):
    db = pymysql.connect(host='127.0.0.1', port=PORT, user='backend', password='backend', database=database,
                         charset='utf8mb4', autocommit=True, client_flag=CLIENT.FOUND_ROWS)
    db.cursor().execute("SET SESSION sql_mode = '%s'" % MODE)
    return db


class Session:
    def __init__(self, database):
        self.db = connect(database)
        self.login_db = self.database = database
        self.nocount, self.rowcount, self.xact, self.open, self.params, self.cols = False, 0, 0, False, {}, {}

    # What tsql.translate asks of its context.
    def value(self, v):
        return self.params.get(v.lower())

    def var(self, v):
        n = v.lower()
        if n in ('@@rowcount', '@@error', '@@trancount'):
            return str({'@@rowcount': self.rowcount, '@@error': 0, '@@trancount': int(self.open)}[n])
        if n == '@@identity':
            return 'LAST_INSERT_ID()'
        if n in self.params:
            return tsql.literal(self.params[n])
        raise tsql.TSQLError(137, 'Must declare the scalar variable "%s".' % v)

    def columns(self, db, table):
        """The columns of a table that has an identity column, without it (for INSERT ... VALUES); else None."""
        key = ((db or self.database or '').lower(), table.lower())
        if key not in self.cols:
            rows = self.query("SELECT COLUMN_NAME, EXTRA FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = %s "
                              "AND TABLE_NAME = %s ORDER BY ORDINAL_POSITION" % tuple(map(tsql.literal, key)))
            ident = any('auto_increment' in r[1] for r in rows)
            self.cols[key] = [r[0] for r in rows if 'auto_increment' not in r[1]] if ident else None
        return self.cols[key]

    def query(self, sql):
        cur = self.db.cursor()
        cur.execute(sql)
        return cur.fetchall()

    def scalar(self, sql):
        rows = self.query(sql)
        return rows[0][0] if rows else None

    def run(self, text, params, reply):
        """A SQL batch or the statement of an sp_executesql RPC, with its parameters ({'@name': value})."""
        self.params = {k.lower(): v for k, v in params.items()}
        try:
            self.batch(text, reply)
        except pymysql.MySQLError as e:
            number = e.args[0] if e.args and isinstance(e.args[0], int) else 0
            reply.error(ERRORS.get(number, 50000), e.args[-1] if e.args else str(e))

    def batch(self, text, reply):
        for toks, body in tsql.split(tsql.tokenize(text)):
            self.statement(toks, body, reply)

    def statement(self, toks, body, reply):
        kw = tsql.up(toks[0])
        if kw == 'IF':
            if body is None:
                raise tsql.TSQLError(102, "Incorrect syntax near 'IF'.")
            if self.scalar('SELECT CASE WHEN %s THEN 1 ELSE 0 END' % tsql.translate(toks[1:body], self)):
                self.statement(toks[body:], None, reply)
        elif kw == 'USE':
            db, old = tsql.name(toks[1]), self.database
            self.query('USE `%s`' % db.replace('`', '``'))
            self.database = db
            reply.env(1, db, old or '')
        elif kw == 'SET':
            if tsql.up(toks[1]) == 'NOCOUNT':
                self.nocount = tsql.up(toks[2]) == 'ON'
            # SET IDENTITY_INSERT and session options need nothing here.
        elif kw == 'DECLARE':
            for part in tsql.args(toks[1:]):
                eq = part.index(('op', '=')) if ('op', '=') in part else None
                self.params[part[0][1].lower()] = self.scalar('SELECT ' + tsql.translate(part[eq + 1:], self)) \
                    if eq else None
        elif kw in ('EXEC', 'EXECUTE') and toks[1][1].lower() == 'sp_executesql':
            sql, saved = self.scalar('SELECT ' + tsql.translate(tsql.args(toks[2:])[0], self)), self.params
            self.params = {}
            try:
                self.batch(sql or '', reply)
            finally:
                self.params = saved
        elif kw == 'ALTER' and tsql.up(toks[1]) == 'INDEX':
            self.maintain(toks)
            reply.done(0, 0, False)
        else:
            cur = self.db.cursor()
            cur.execute(tsql.translate(toks, self))
            if cur.description:
                rows = cur.fetchall()
                self.rowcount = len(rows)
                reply.rows(cur._result.fields, rows)
                reply.done(len(rows), CMD['SELECT'], not self.nocount)
            else:
                self.rowcount = max(cur.rowcount, 0)
                reply.done(self.rowcount, CMD.get(kw, 0), kw in CMD and not self.nocount)

    def maintain(self, toks):
        """ALTER INDEX {name|ALL} ON t REBUILD ... -> OPTIMIZE TABLE t; REORGANIZE -> ANALYZE TABLE t."""
        on = [tsql.up(t) for t in toks].index('ON')
        act = next(i for i in range(on, len(toks)) if tsql.up(toks[i]) in ('REBUILD', 'REORGANIZE'))
        table = tsql.emit(tsql.names(toks[on + 1:act]), self)
        op = 'OPTIMIZE' if tsql.up(toks[act]) == 'REBUILD' else 'ANALYZE'
        for row in self.query('%s TABLE %s' % (op, table)):
            if row[2].lower() == 'error':
                raise tsql.TSQLError(1088, row[3])

    def begin(self):
        self.query('START TRANSACTION')
        self.xact, self.open = self.xact + 1, True
        return self.xact.to_bytes(8, 'little')

    def end(self, commit):
        self.query('COMMIT' if commit else 'ROLLBACK')
        self.open = False
        return self.xact.to_bytes(8, 'little')

    def reset(self, keep_transaction):
        """sp_reset_connection, asked by a pooled connection's next request: back to the login's state."""
        if self.open and not keep_transaction:
            self.end(False)
        if self.database != self.login_db:
            self.query('USE `%s`' % self.login_db)
            self.database = self.login_db
        self.nocount = False
