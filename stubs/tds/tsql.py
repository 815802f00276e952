"""Part of the SQL Server stand-in (stubs/tds): turns the T-SQL that this project sends over its SQL Server
connections, and the T-SQL DDL of db/sqlserver, into MariaDB SQL (sessions in sql_mode=MSSQL).
It knows only what the project's statements use: names with dbo, TOP, ISNULL, GETDATE, LEN, IsNumeric, IIF,
SCOPE_IDENTITY, CONVERT/CAST types, string +, DELETE without FROM, positional INSERT into identity tables,
STUFF((SELECT ... FOR XML PATH('')),1,1,''), QUOTENAME/PARSENAME/OBJECT_SCHEMA_NAME and the sys.databases /
sys.tables catalog (answered from information_schema). It is not a general T-SQL translator."""
import datetime
import re
import uuid
from decimal import Decimal

TOKEN = re.compile(r"""(?P<ws>\s+|--[^\n]*|/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')|(?P<br>\[(?:[^\]]|\]\])*\])
    |(?P<dq>"(?:[^"]|"")*")|(?P<var>@@?\w+)|(?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)|(?P<word>[^\W\d]\w*|\#\w+)
    |(?P<op><>|!=|<=|>=|\S)""", re.S | re.X)
STARTERS = {'SELECT', 'INSERT', 'UPDATE', 'DELETE', 'IF', 'USE', 'DECLARE', 'EXEC', 'EXECUTE', 'SET', 'ALTER'}
FUNCS = {'ISNULL', 'GETDATE', 'LEN', 'ISNUMERIC', 'IIF', 'SCOPE_IDENTITY', 'CONVERT', 'CAST', 'QUOTENAME',
         'PARSENAME', 'OBJECT_SCHEMA_NAME', 'STUFF'}
# sys.databases: MariaDB's schemas, its own four system schemas taking the ids 1-4 of SQL Server's system databases.
SYS = {'databases': "(SELECT name, IF(f > 0, f, 4 + ROW_NUMBER() OVER (ORDER BY name)) AS database_id FROM "
                    "(SELECT SCHEMA_NAME AS name, FIELD(SCHEMA_NAME, 'information_schema', 'mysql', "
                    "'performance_schema', 'sys') AS f FROM information_schema.SCHEMATA) s)",
       'tables': "(SELECT TABLE_NAME AS name, CRC32(CONCAT(TABLE_SCHEMA, '.', TABLE_NAME)) AS object_id, "
                 "1 AS schema_id FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() "
                 "AND TABLE_TYPE = 'BASE TABLE')"}
# T-SQL type -> MariaDB type, for DDL (None: keeps its size, e.g. DECIMAL(18,2)) and for CAST/CONVERT targets.
DDLTYPES = {'INT': 'INT', 'BIGINT': 'BIGINT', 'SMALLINT': 'SMALLINT', 'TINYINT': 'TINYINT UNSIGNED',
            'BIT': 'TINYINT(1)', 'FLOAT': 'DOUBLE', 'REAL': 'FLOAT', 'MONEY': 'DECIMAL(19,4)',
            'SMALLMONEY': 'DECIMAL(10,4)', 'DATETIME': 'DATETIME(3)', 'DATETIME2': 'DATETIME(6)',
            'SMALLDATETIME': 'DATETIME', 'DATE': 'DATE', 'TIME': 'TIME(6)', 'UNIQUEIDENTIFIER': 'CHAR(36)',
            'TEXT': 'LONGTEXT', 'NTEXT': 'LONGTEXT', 'IMAGE': 'LONGBLOB', 'DECIMAL': None, 'NUMERIC': None,
            'NVARCHAR': 'VARCHAR', 'VARCHAR': 'VARCHAR', 'NCHAR': 'CHAR', 'CHAR': 'CHAR',
            'VARBINARY': 'VARBINARY', 'BINARY': 'BINARY'}
CASTTYPES = {'INT': 'INT', 'BIGINT': 'SIGNED', 'SMALLINT': 'SIGNED', 'TINYINT': 'UNSIGNED', 'BIT': 'UNSIGNED',
             'FLOAT': 'DOUBLE', 'REAL': 'FLOAT', 'MONEY': 'DECIMAL(19,4)', 'DATETIME': 'DATETIME(3)',
             'DATETIME2': 'DATETIME(6)', 'SMALLDATETIME': 'DATETIME', 'UNIQUEIDENTIFIER': 'CHAR(36)'}


class TSQLError(Exception):
    """An error to return to the client as a SQL Server error (number, message)."""
    def __init__(self, number, message):
        super().__init__(message)
        self.number = number


def tokenize(text):
    return [(m.lastgroup, m.group()) for m in TOKEN.finditer(text) if m.lastgroup != 'ws']


def up(t):
    return t[1].upper() if t[0] == 'word' else ''


def isname(t):
    return t[0] in ('word', 'br', 'dq')


def name(t):
    return t[1][1:-1].replace(']]', ']') if t[0] == 'br' else t[1][1:-1] if t[0] == 'dq' else t[1]


def match(toks, i):
    """Index of the ')' closing the '(' at i."""
    depth = 0
    for j in range(i, len(toks)):
        depth += {'(': 1, ')': -1}.get(toks[j][1], 0) if toks[j][0] == 'op' else 0
        if depth == 0:
            return j
    raise TSQLError(102, "Incorrect syntax near '('.")


def args(toks):
    """The comma-separated arguments of a call, as token lists."""
    out, cur, depth = [], [], 0
    for t in toks:
        if t[0] == 'op' and t[1] in '()':
            depth += 1 if t[1] == '(' else -1
        if depth == 0 and t == ('op', ','):
            out.append(cur)
            cur = []
        else:
            cur.append(t)
    return out + [cur] if cur or out else out


def split(toks):
    """The statements of a batch: at ';' and where a statement keyword starts a new one (T-SQL needs no ';').
    Yields (tokens, body) where body is the index of an IF's statement, else None."""
    cur, depth, head, body = [], 0, None, None
    for t in toks:
        kw = up(t)
        if depth == 0 and t == ('op', ';'):
            if cur:
                yield cur, body
            cur, head, body = [], None, None
            continue
        if depth == 0 and kw in STARTERS:
            if head == 'IF' and body is None and cur:
                body, head = len(cur), kw
            elif cur and not (kw == 'SELECT' and (up(cur[-1]) in ('UNION', 'ALL', 'EXCEPT', 'INTERSECT') or
                                                  head == 'INSERT' and 'VALUES' not in map(up, cur))
                              or kw == 'SET' and head == 'UPDATE'):
                yield cur, body
                cur, head, body = [], kw, None
            elif not cur:
                head = kw
        if t[0] == 'op' and t[1] in '()':
            depth += 1 if t[1] == '(' else -1
        cur.append(t)
    if cur:
        yield cur, body


def literal(v):
    """A parameter value as a MariaDB literal (sessions use NO_BACKSLASH_ESCAPES, so only quotes are doubled)."""
    if v is None:
        return 'NULL'
    if isinstance(v, bool):
        return '1' if v else '0'
    if isinstance(v, int):
        return str(v)
    if isinstance(v, Decimal):
        return format(v, 'f')
    if isinstance(v, float):
        return repr(v)
    if isinstance(v, (datetime.date, datetime.time)):
        return "'%s'" % v.isoformat(' ') if isinstance(v, datetime.datetime) else "'%s'" % v.isoformat()
    if isinstance(v, bytes):
        return "X'%s'" % v.hex()
    if isinstance(v, uuid.UUID):
        return "'%s'" % str(v).upper()
    return "'%s'" % str(v).replace("'", "''")


def sqltype(toks):
    """A CAST/CONVERT target type in MariaDB's words."""
    n, size = up(toks[0]), ''.join(t[1] for t in toks[1:])
    if n in ('NVARCHAR', 'VARCHAR', 'NCHAR', 'CHAR'):
        return 'CHAR' + ('' if 'MAX' in size.upper() else size)
    return CASTTYPES.get(n, n + size)


def call(fn, a, ctx):
    """A T-SQL function call as a MariaDB expression: ('raw' | 'rawstr' for strings, text)."""
    tr = [translate(x, ctx) for x in a]
    if fn == 'ISNULL':
        return 'raw', 'IFNULL(%s, %s)' % tuple(tr)
    if fn == 'GETDATE':
        return 'raw', 'NOW(3)'
    if fn == 'SCOPE_IDENTITY':
        return 'raw', 'LAST_INSERT_ID()'
    if fn == 'LEN':
        return 'raw', 'CHAR_LENGTH(RTRIM(%s))' % tr[0]
    if fn == 'ISNUMERIC':
        return 'raw', "COALESCE(TRIM(%s) REGEXP '^[-+]?([0-9]+[.]?[0-9]*|[.][0-9]+)([eE][-+]?[0-9]+)?$', 0)" % tr[0]
    if fn == 'IIF':
        return 'raw', 'IF(%s, %s, %s)' % tuple(tr)
    if fn == 'CONVERT':
        return 'raw', 'CAST(%s AS %s)' % (tr[1], sqltype(a[0]))
    if fn == 'CAST':
        i = max(k for k, t in enumerate(a[0]) if up(t) == 'AS')
        return 'raw', 'CAST(%s AS %s)' % (translate(a[0][:i], ctx), sqltype(a[0][i + 1:]))
    if fn == 'QUOTENAME':
        return 'rawstr', "CONCAT('[', REPLACE(%s, ']', ']]'), ']')" % tr[0]
    if fn == 'PARSENAME':
        s, n = "REPLACE(REPLACE(%s, '[', ''), ']', '')" % tr[0], int(tr[1])
        return 'rawstr', ("IF(CHAR_LENGTH({s}) - CHAR_LENGTH(REPLACE({s}, '.', '')) + 1 >= {n}, "
                          "NULLIF(SUBSTRING_INDEX(SUBSTRING_INDEX({s}, '.', -{n}), '.', 1), ''), NULL)"
                          .format(s=s, n=n))
    if fn == 'OBJECT_SCHEMA_NAME':
        return 'rawstr', "'dbo'"
    return 'rawstr', 'INSERT(%s, %s, %s, %s)' % tuple(tr)   # STUFF


def functions(toks, ctx):
    out, i = [], 0
    while i < len(toks):
        t = toks[i]
        if up(t) in FUNCS and i + 1 < len(toks) and toks[i + 1] == ('op', '(') and not (out and out[-1][1] == '.'):
            j = match(toks, i + 1)
            out.append(call(up(t), args(toks[i + 2:j]), ctx))
            i = j + 1
        else:
            out.append(t)
            i += 1
    return out


def names(toks):
    """[db].[dbo].[t] -> [db].[t], dbo.t -> t, sys.databases / sys.tables -> information_schema."""
    out, i = [], 0
    while i < len(toks):
        t = toks[i]
        nxt = toks[i + 2] if i + 2 < len(toks) and toks[i + 1][1] == '.' else None
        if isname(t) and name(t).lower() == 'dbo' and nxt and (isname(nxt) or nxt[1] == '.'):
            i += 2
        elif isname(t) and name(t).lower() == 'sys' and nxt and isname(nxt) and name(nxt).lower() in SYS:
            after = toks[i + 3] if i + 3 < len(toks) else ('op', ';')
            aliased = up(after) == 'AS' or isname(after) and up(after) not in (
                'WHERE', 'ORDER', 'GROUP', 'JOIN', 'INNER', 'LEFT', 'RIGHT', 'ON', 'UNION', 'HAVING')
            out.append(('raw', SYS[name(nxt).lower()] + ('' if aliased else ' AS `%s`' % name(nxt).lower())))
            i += 3
        else:
            out.append(t)
            i += 1
    return out


def operand_end(toks, i):
    """Where the operand of + starting at i ends (None: no operand there)."""
    t = toks[i] if i < len(toks) else ('op', ';')
    if t == ('op', '('):
        return match(toks, i) + 1
    if t[0] == 'word' and i + 1 < len(toks) and toks[i + 1] == ('op', '('):
        return match(toks, i + 1) + 1
    if isname(t):
        while i + 2 < len(toks) and toks[i + 1][1] == '.' and (isname(toks[i + 2]) or toks[i + 2][1] == '*'):
            i += 2
        return i + 1
    return i + 1 if t[0] in ('str', 'num', 'var', 'raw', 'rawstr') else None


def concat(toks, ctx):
    """a + b -> a || b in every chain of + where an operand is a string literal or a string parameter."""
    out = list(toks)
    for i in range(len(out)):
        j = operand_end(out, i)
        spans, plus = [(i, j)], []
        while j is not None and j < len(out) and out[j] == ('op', '+'):
            k = operand_end(out, j + 1)
            if k is None:
                break
            plus.append(j)
            spans.append((j + 1, k))
            j = k
        if plus and any(b - a == 1 and (out[a][0] in ('str', 'rawstr') or out[a][0] == 'var' and
                                        isinstance(ctx.value(out[a][1]), str)) for a, b in spans):
            for p in plus:
                out[p] = ('op', '||')
    return out


def depths(toks):
    d, out = 0, []
    for t in toks:
        if t == ('op', ')'):
            d -= 1
        out.append(d)
        if t == ('op', '('):
            d += 1
    return out


def for_xml(toks):
    """(SELECT x FROM ... [ORDER BY ...] FOR XML PATH('')) -> (SELECT GROUP_CONCAT(x ORDER BY ... SEPARATOR '') FROM ...)."""
    for i in range(len(toks) - 5):
        if [up(t) or t[1] for t in toks[i:i + 6]] == ['FOR', 'XML', 'PATH', '(', "''", ')']:
            d = depths(toks)
            s = max(k for k in range(i) if d[k] == d[i] and up(toks[k]) == 'SELECT')
            f = min(k for k in range(s, i) if d[k] == d[i] and up(toks[k]) == 'FROM')
            o = min([k for k in range(f, i) if d[k] == d[i] and up(toks[k]) == 'ORDER'] or [i])
            return for_xml(toks[:s + 1] + [('word', 'GROUP_CONCAT'), ('op', '(')] + toks[s + 1:f] + toks[o:i] +
                           [('word', 'SEPARATOR'), ('str', "''"), ('op', ')')] + toks[f:o] + toks[i + 6:])
    return toks


def top(toks):
    """SELECT TOP n / TOP (n) ... -> SELECT ... LIMIT n, at the end of the same query level."""
    for i in range(len(toks) - 1, 0, -1):
        if up(toks[i]) == 'TOP' and up(toks[i - 1]) in ('SELECT', 'DISTINCT', 'ALL'):
            if toks[i + 1] == ('op', '('):
                j = match(toks, i + 1)
                n, rest = toks[i + 2:j], j + 1
            else:
                n, rest = toks[i + 1:i + 2], i + 2
            e, level = rest, 0
            while e < len(toks) and not (level == 0 and toks[e] == ('op', ')')):
                level += {'(': 1, ')': -1}.get(toks[e][1], 0) if toks[e][0] == 'op' else 0
                e += 1
            toks = toks[:i] + toks[rest:e] + [('word', 'LIMIT')] + n + toks[e:]
    return toks


def dml(toks, ctx):
    """DELETE t WHERE -> DELETE FROM t WHERE; INSERT INTO t VALUES (...) gets t's columns but its identity."""
    d = depths(toks)
    if up(toks[0]) == 'DELETE' and up(toks[1]) != 'FROM' and not any(
            d[k] == 0 and up(toks[k]) == 'FROM' for k in range(len(toks))):
        return toks[:1] + [('word', 'FROM')] + toks[1:]
    if up(toks[0]) == 'INSERT':
        i = 2 if up(toks[1]) == 'INTO' else 1
        j = operand_end(toks, i)
        if j and j < len(toks) and up(toks[j]) in ('VALUES', 'SELECT'):
            parts = [name(t) for t in toks[i:j] if isname(t)]
            cols = ctx.columns(parts[-2] if len(parts) > 1 else None, parts[-1])
            if cols:
                return toks[:j] + [('raw', '(%s)' % ', '.join('`%s`' % c for c in cols))] + toks[j:]
    return toks


def emit(toks, ctx):
    out, prev = [], ('op', '(')
    for t in toks:
        k, s = t
        if k == 'br':
            s = '`%s`' % name(t).replace('`', '``')
        elif k == 'str' and s[0] in 'Nn':
            s = s[1:]
        elif k == 'var':
            s = ctx.var(s)
        elif k == 'word' and s.upper() == 'LONG' and up(prev) == 'AS':
            s = '`%s`' % s
        if out and not (prev[1] in ('.', '(') or s in ('.', ',', ')') or s == '(' and prev[0] == 'word' and up(prev) != 'DEFAULT'):
            out.append(' ')
        out.append(s)
        prev = t
    return ''.join(out)


def translate(toks, ctx):
    """One statement (tokens) as MariaDB SQL. ctx gives value(var) / var(var) -> literal / columns(db, table)."""
    toks = names(functions(toks, ctx))
    toks = top(for_xml(concat(toks, ctx)))
    return emit(dml(toks, ctx) if toks else toks, ctx)


class NoParams:
    def value(self, v):
        return None

    def var(self, v):
        raise TSQLError(137, 'Must declare the scalar variable "%s".' % v)


def ddl(text):
    """The statements of a schema file (CREATE TABLE / CREATE [UNIQUE] INDEX, ';'-separated) in MariaDB's words:
    types mapped, IDENTITY -> AUTO_INCREMENT (keyed), DEFAULT GETDATE() -> NOW(3)."""
    for stmt, _ in split(tokenize(text)):
        toks = names(functions(stmt, NoParams()))
        out, i, col, ident, pk = [], 0, None, None, []
        while i < len(toks):
            t, u = toks[i], up(toks[i])
            if u in DDLTYPES and i >= 2 and isname(toks[i - 1]) and toks[i - 2][1] in '(,':
                col, size = name(toks[i - 1]), ''
                if i + 1 < len(toks) and toks[i + 1] == ('op', '('):
                    j = match(toks, i + 1)
                    size, i = '(%s)' % ''.join(x[1] for x in toks[i + 2:j]), j
                if size.upper() == '(MAX)':
                    out.append(('raw', 'LONGBLOB' if 'BIN' in u else 'LONGTEXT'))
                elif u in ('TIME', 'DATETIME2') and size:
                    out.append(('raw', '%s(%d)' % (u[:8], min(int(size[1:-1]), 6))))
                else:
                    m = DDLTYPES[u]
                    out.append(('raw', (m or u) + size if m in (None, 'VARCHAR', 'CHAR', 'VARBINARY', 'BINARY') else m))
            elif u == 'IDENTITY':
                ident = col
                i = match(toks, i + 1) if i + 1 < len(toks) and toks[i + 1] == ('op', '(') else i
                out.append(('raw', 'AUTO_INCREMENT'))
            elif u == 'KEY' and out and up(out[-1]) == 'PRIMARY':
                if i + 1 < len(toks) and toks[i + 1] == ('op', '('):
                    pk = [name(x) for x in toks[i + 2:match(toks, i + 1)] if isname(x)]
                else:
                    pk = [col]
                out.append(t)
            else:
                out.append(t)
            i += 1
        if ident and (not pk or pk[0] != ident):
            out.insert(len(out) - 1, ('raw', ', KEY (`%s`)' % ident))
        yield emit(out, NoParams())
