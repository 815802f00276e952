"""Stand-in for SQL Server, for this project's statements only: a TDS 7.4 server on 127.0.0.1:1433 that Mono's
System.Data.SqlClient logs in to (no TLS: PRELOGIN answers "encryption not supported"), landing in the connection
string's database, and that hands each statement, rewritten by tsql.py, to MariaDB on 127.0.0.1:3307 (session.py).
It serves SQL batches, sp_executesql RPCs with typed parameters, several statements and result sets per request,
row counts, BeginTransaction's transaction-manager requests and errors as ERROR tokens (SqlException).
At start it (re)creates each database db/sqlserver/<name>.sql names and loads that file's DDL.
Run by stubs/tds/tds.sh:  /usr/bin/python3 tds.py SCHEMA_DIR"""
import datetime
import glob
import os
import socketserver
import struct
import sys
import traceback
import uuid
from decimal import Decimal

import pymysql
from pymysql.charset import charset_by_id
from pymysql.constants import FIELD_TYPE as F

import session
import tsql

COLLATION = bytes.fromhex('0904d00034')   # SQL_Latin1_General_CP1_CI_AS
VERSION = bytes([12, 0, 0x07, 0xD0])
FIXED = {0x1F: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4, 0x7F: 8}
DAY0, DATE1900 = datetime.datetime(1900, 1, 1), datetime.date(1900, 1, 1)


def bvarchar(s):
    b = s.encode('utf-16-le')
    return bytes([len(b) // 2]) + b


def token(kind, data):
    return bytes([kind]) + struct.pack('<H', len(data)) + data


def env(kind, new, old):
    """ENVCHANGE: strings as B_VARCHAR, bytes (collation, transaction descriptors) as B_VARBYTE."""
    bv = lambda x: bvarchar(x) if isinstance(x, str) else bytes([len(x)]) + x
    return token(0xE3, bytes([kind]) + bv(new) + bv(old))


def message(number, text, cls=16):
    m = text.encode('utf-16-le')
    return token(0xAA if cls > 10 else 0xAB, struct.pack('<iBBH', number, 1, cls, len(m) // 2) + m +
                 bvarchar('tds-stand-in') + bvarchar('') + struct.pack('<i', 1))


# --- result columns: MariaDB field -> TDS TYPE_INFO and a value encoder ---

def nullable(fn):
    return lambda v: b'\x00' if v is None else fn(v)


def intn(size):
    fmt = {1: '<B', 2: '<h', 4: '<i', 8: '<q'}[size]
    return bytes([0x26, size]), nullable(lambda v: bytes([size]) + struct.pack(fmt, int(v)))


def datetimn(v):
    ticks = (v.hour * 3600 + v.minute * 60 + v.second) * 300 + round(v.microsecond * 300 / 1e6)
    days = (v.date() - DATE1900).days + ticks // 25920000
    return b'\x08' + struct.pack('<iI', days, ticks % 25920000)


def time7(seconds, micro):
    return ((seconds * 1000000 + micro) * 10).to_bytes(5, 'little')


def strings(vals, maxlen, encode, typ, collation):
    data = [None if v is None else encode(v) for v in vals]
    longest = max([len(d) for d in data if d is not None] or [0])
    if 0 < maxlen <= 8000 and longest <= maxlen:
        return bytes([typ]) + struct.pack('<H', maxlen) + collation, data, \
            lambda d: b'\xff\xff' if d is None else struct.pack('<H', len(d)) + d
    return bytes([typ]) + b'\xff\xff' + collation, data, lambda d: b'\xff' * 8 if d is None else \
        struct.pack('<Q', len(d)) + (struct.pack('<I', len(d)) + d if d else b'') + b'\0\0\0\0'


def column(f, vals):
    """(TYPE_INFO, values already encoded) for one result column."""
    t, computed, unsigned = f.type_code, not f.org_table, f.flags & 32
    nn = [v for v in vals if v is not None]
    if t == F.BIT or t == F.TINY and f.length == 1:
        enc = nullable(lambda v: b'\x01' + bytes([int.from_bytes(v, 'big') != 0 if isinstance(v, bytes) else v != 0]))
        return b'\x68\x01', [enc(v) for v in vals]
    whole = t in (F.DECIMAL, F.NEWDECIMAL) and computed and f.scale == 0 and all(abs(v) < 2 ** 63 for v in nn)
    if t in (F.TINY, F.SHORT, F.INT24, F.LONG, F.LONGLONG, F.YEAR, F.NULL) or whole:
        size = {F.TINY: 1 if unsigned else 2, F.SHORT: 4 if unsigned else 2, F.LONG: 8 if unsigned else 4,
                F.INT24: 4, F.YEAR: 2, F.NULL: 4}.get(t, 8)
        if size == 8 and computed and all(-2 ** 31 <= v < 2 ** 31 for v in nn):
            size = 4   # COUNT(*), literals, int arithmetic: int, as SQL Server types them
        ti, enc = intn(size)
        return ti, [enc(v) for v in vals]
    if t in (F.DECIMAL, F.NEWDECIMAL):
        s = f.scale
        p = min(38, max([f.length - (1 if s else 0) - (0 if unsigned else 1), s, 1] +
                        [len(str(int(abs(v)))) + s for v in nn]))
        n = 4 if p <= 9 else 8 if p <= 19 else 12 if p <= 28 else 16
        enc = nullable(lambda v: bytes([n + 1, int(v >= 0)]) + abs(int(v.scaleb(s).to_integral_value()))
                       .to_bytes(n, 'little'))
        return bytes([0x6A, n + 1, p, s]), [enc(v) for v in vals]
    if t in (F.FLOAT, F.DOUBLE):
        fmt = '<f' if t == F.FLOAT else '<d'
        size = struct.calcsize(fmt)
        return bytes([0x6D, size]), [b'\x00' if v is None else bytes([size]) + struct.pack(fmt, v) for v in vals]
    if t in (F.DATE, F.NEWDATE):
        return b'\x28', [b'\x03' + (v.toordinal() - 1).to_bytes(3, 'little') if isinstance(v, datetime.date)
                         else b'\x00' for v in vals]
    if t in (F.DATETIME, F.TIMESTAMP):
        ok = lambda v: isinstance(v, datetime.datetime)
        if f.scale <= 3:
            return b'\x6f\x08', [datetimn(v) if ok(v) else b'\x00' for v in vals]
        return b'\x2a\x07', [b'\x08' + time7(v.hour * 3600 + v.minute * 60 + v.second, v.microsecond) +
                             (v.toordinal() - 1).to_bytes(3, 'little') if ok(v) else b'\x00' for v in vals]
    if t == F.TIME:
        return b'\x29\x07', [b'\x05' + time7(v.days * 86400 + v.seconds, v.microseconds)
                             if isinstance(v, datetime.timedelta) else b'\x00' for v in vals]
    if f.charsetnr == 63:
        ti, data, enc = strings(vals, f.length, bytes, 0xA5, b'')
    else:
        try:
            width = {'utf8mb4': 4, 'utf8mb3': 3, 'utf8': 3, 'ucs2': 2, 'utf16': 4, 'utf32': 4}.get(
                charset_by_id(f.charsetnr).name, 1)
        except KeyError:
            width = 4
        text = lambda v: (v.decode('utf-8', 'replace') if isinstance(v, bytes) else str(v)).encode('utf-16-le')
        ti, data, enc = strings(vals, max(2, -(-f.length // width) * 2), text, 0xE7, COLLATION)
    return ti, [enc(d) for d in data]


class Reply:
    """The tokens answering one request; DONE tokens are kept open until finish() settles their MORE bits."""
    def __init__(self, rpc):
        self.rpc, self.parts, self.failed = rpc, [], False

    def rows(self, fields, rows):
        cols = [column(f, [r[i] for r in rows]) for i, f in enumerate(fields)]
        self.parts.append(b'\x81' + struct.pack('<H', len(cols)) + b''.join(
            struct.pack('<IH', 0, 1) + ti + bvarchar(f.name) for (ti, _), f in zip(cols, fields)))
        self.parts += [b'\xd1' + b''.join(c[1][i] for c in cols) for i in range(len(rows))]

    def done(self, count, cmd, counted):
        self.parts.append([0xFF if self.rpc else 0xFD, 0x01 | (0x10 if counted else 0), cmd, count])

    def env(self, kind, new, old):
        self.parts.append(env(kind, new, old))

    def error(self, number, text):
        self.failed = True
        self.parts.append(message(number, text))

    def finish(self):
        if self.rpc:
            self.parts += [b'\x79\0\0\0\0', [0xFE, 0x02 if self.failed else 0, 0, 0]]
        elif self.parts and isinstance(self.parts[-1], list):
            self.parts[-1][1] &= ~1
        else:
            self.parts.append([0xFD, 0x02 if self.failed else 0, 0, 0])
        return b''.join(p if isinstance(p, bytes) else struct.pack('<BHHQ', *p) for p in self.parts)


# --- request decoding ---

class Buf:
    def __init__(self, data):
        self.d, self.p = data, 0

    def take(self, n):
        self.p += n
        return self.d[self.p - n:self.p]

    def u(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def plp(self):
        if self.u('<Q') == 0xFFFFFFFFFFFFFFFF:
            return None
        out = b''
        while True:
            n = self.u('<I')
            if not n:
                return out
            out += self.take(n)


def body(data):
    """A request without its ALL_HEADERS (transaction descriptor: the MariaDB session keeps its own)."""
    return data[struct.unpack_from('<I', data)[0]:]


def decode(t, d, scale):
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26):
        return int.from_bytes(d, 'little', signed=len(d) > 1)
    if t in (0x32, 0x68):
        return d[0] != 0
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if len(d) == 4 else '<d', d)[0]
    if t in (0x3C, 0x7A, 0x6E):
        return Decimal((struct.unpack('<i', d[:4])[0] << 32 | struct.unpack('<I', d[4:])[0]) if len(d) == 8
                       else struct.unpack('<i', d)[0]).scaleb(-4)
    if t in (0x3D, 0x3A, 0x6F):
        if len(d) == 4:
            days, minutes = struct.unpack('<HH', d)
            return DAY0 + datetime.timedelta(days=days, minutes=minutes)
        days, ticks = struct.unpack('<iI', d)
        return DAY0 + datetime.timedelta(days=days, microseconds=round(ticks * 10000 / 3))
    if t == 0x24:
        return uuid.UUID(bytes_le=d)
    if t == 0x6A:
        return Decimal(int.from_bytes(d[1:], 'little')).scaleb(-scale) * (1 if d[0] else -1)
    date = lambda b: datetime.date.fromordinal(int.from_bytes(b, 'little') + 1)
    time = lambda b: datetime.timedelta(microseconds=int.from_bytes(b, 'little') * 10 ** 6 // 10 ** scale)
    if t == 0x28:
        return date(d)
    if t == 0x29:
        return (datetime.datetime.min + time(d)).time()
    if t == 0x2A:
        return datetime.datetime.combine(date(d[-3:]), datetime.time()) + time(d[:-3])
    return datetime.datetime.combine(date(d[-5:-2]), datetime.time()) + time(d[:-5]) + \
        datetime.timedelta(minutes=struct.unpack('<h', d[-2:])[0])   # 0x2B datetimeoffset, as local time


def param(b):
    """One RPC parameter value (TYPE_INFO then value) as a Python value."""
    t = b.u('B')
    if t in FIXED:
        return decode(t, b.take(FIXED[t]), 0) if FIXED[t] else None
    if t in (0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x24, 0x6A, 0x6C, 0x37, 0x3F, 0x28, 0x29, 0x2A, 0x2B):
        scale = 0
        if t in (0x6A, 0x6C, 0x37, 0x3F):
            b.take(2)
            scale, t = b.u('B'), 0x6A
        elif t in (0x29, 0x2A, 0x2B):
            scale = b.u('B')
        elif t != 0x28:
            b.u('B')
        n = b.u('B')
        return decode(t, b.take(n), scale) if n else None
    if t in (0xA7, 0xAF, 0xE7, 0xEF, 0xA5, 0xAD, 0x23, 0x63, 0x22, 0xF1):
        if t == 0xF1:
            b.take(1)
            data = b.plp()
        elif t in (0x23, 0x63, 0x22):
            b.take(4 if t == 0x22 else 9)
            n = b.u('<I')
            data = None if n == 0xFFFFFFFF else b.take(n)
        else:
            maxlen = b.u('<H')
            b.take(0 if t in (0xA5, 0xAD) else 5)
            n = 0 if maxlen == 0xFFFF else b.u('<H')
            data = b.plp() if maxlen == 0xFFFF else None if n == 0xFFFF else b.take(n)
        if data is None or t in (0xA5, 0xAD, 0x22):
            return data
        return data.decode('utf-16-le' if t in (0xE7, 0xEF, 0x63, 0xF1) else 'cp1252')
    raise tsql.TSQLError(8016, 'Parameter type 0x%02X is not supported by this stand-in.' % t)


def rpc(data):
    """sp_executesql: (statement, {'@name': value})."""
    b = Buf(body(data))
    n = b.u('<H')
    proc = b.u('<H') if n == 0xFFFF else b.take(2 * n).decode('utf-16-le')
    b.take(2)
    values = []
    while b.p < len(b.d) and b.d[b.p] < 0x80:
        name = b.take(2 * b.u('B')).decode('utf-16-le')
        b.take(1)
        values.append((name, param(b)))
    if proc not in (10, 'sp_executesql') or not values:
        raise tsql.TSQLError(2812, "Could not find stored procedure '%s'." % proc)
    return values[0][1] or '', dict(values[2:])


class Handler(socketserver.BaseRequestHandler):
    def recv(self, n):
        out = b''
        while len(out) < n:
            chunk = self.request.recv(n - len(out))
            if not chunk:
                raise EOFError
            out += chunk
        return out

    def message(self):
        """(type, status of the first packet, data) of the next client message."""
        data, first = b'', None
        while True:
            typ, status, length = struct.unpack('>BBH', self.recv(4))
            self.recv(4)
            first = status if first is None else first
            data += self.recv(length - 8)
            if status & 1:
                return typ, first, data

    def send(self, data):
        size = self.packet_size - 8
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b'']
        for i, c in enumerate(chunks):
            self.request.sendall(struct.pack('>BBHHBB', 4, int(i == len(chunks) - 1), len(c) + 8, 0,
                                             (i + 1) % 256, 0) + c)

    def handle(self):
        self.packet_size, self.session = 4096, None
        try:
            while True:
                typ, status, data = self.message()
                if typ == 0x12:
                    opts = [(0, VERSION + b'\0\0'), (1, b'\x02'), (2, b'\0'), (3, b''), (4, b'\0')]
                    off, head, payload = 5 * len(opts) + 1, b'', b''
                    for kind, val in opts:
                        head += struct.pack('>BHH', kind, off + len(payload), len(val))
                        payload += val
                    self.send(head + b'\xff' + payload)
                elif typ == 0x10:
                    if not self.login(data):
                        return
                elif typ == 0x06:
                    self.send(struct.pack('<BHHQ', 0xFD, 0x20, 0, 0))
                elif self.session:
                    if status & 0x18:
                        self.session.reset(status & 0x10)
                    reply = Reply(typ == 0x03)
                    try:
                        if typ == 0x01:
                            self.session.run(body(data).decode('utf-16-le'), {}, reply)
                        elif typ == 0x03:
                            self.session.run(*rpc(data), reply)
                        elif typ == 0x0E:
                            self.transaction(Buf(body(data)), reply)
                    except Exception as e:   # T-SQL errors, and requests this stand-in can't read (logged)
                        if not isinstance(e, tsql.TSQLError):
                            traceback.print_exc()
                        reply.error(getattr(e, 'number', 50000), str(e))
                    self.send(reply.finish())
        except EOFError:
            pass
        except Exception:
            traceback.print_exc()
        finally:
            if self.session:
                self.session.db.close()

    def login(self, d):
        field = lambda off: d[struct.unpack_from('<H', d, off)[0]:][:2 * struct.unpack_from('<H', d, off + 2)[0]]
        user = field(40).decode('utf-16-le')
        password = bytes(((b ^ 0xA5) & 0x0F) << 4 | (b ^ 0xA5) >> 4 for b in field(44)).decode('utf-16-le')
        database = field(68).decode('utf-16-le') or None
        try:
            if (user, password) != ('backend', 'backend'):
                raise tsql.TSQLError(18456, "Login failed for user '%s'." % user)
            self.session = session.Session(database)
        except (tsql.TSQLError, pymysql.MySQLError) as e:
            number = 4060 if isinstance(e, pymysql.MySQLError) else e.number
            self.send(message(number, str(e) if number != 4060 else
                              'Cannot open database "%s" requested by the login. The login failed.' % database, 14) +
                      struct.pack('<BHHQ', 0xFD, 0x02, 0, 0))
            return False
        size = min(max(struct.unpack_from('<I', d, 8)[0] or 4096, 512), 32767)
        ack = token(0xAD, b'\x01' + bytes([0x74, 0, 0, 4]) + bvarchar('Microsoft SQL Server') + VERSION)
        self.send(env(1, database or 'master', 'master') + env(7, COLLATION, b'') + env(2, 'us_english', '') + ack +
                  env(4, str(size), str(self.packet_size)) + struct.pack('<BHHQ', 0xFD, 0, 0, 0))
        self.packet_size = size
        return True

    def transaction(self, b, reply):
        """Transaction-manager request: begin (5), commit (7), rollback (8); descriptors in ENVCHANGE 8/9/10."""
        kind = b.u('<H')
        if kind == 5:
            reply.env(8, self.session.begin(), b'')
        elif kind in (7, 8):
            reply.env(9 if kind == 7 else 10, b'', self.session.end(kind == 7))
            b.take(2 * b.u('B'))
            if b.p < len(b.d) and b.u('B') & 1:   # ... and begin a new one
                reply.env(8, self.session.begin(), b'')
        else:
            raise tsql.TSQLError(8016, 'Transaction request %d is not supported by this stand-in.' % kind)


def load(schemas):
    """(Re)creates each database a schema file names and runs its DDL."""
    cur = session.connect().cursor()
    cur.execute('DROP DATABASE IF EXISTS test')   # mariadb-install-db's own; the stand-in holds the project's only
    for path in sorted(glob.glob(os.path.join(schemas, '*.sql'))):
        db = os.path.basename(path)[:-4]
        cur.execute('DROP DATABASE IF EXISTS `%s`' % db)
        cur.execute('CREATE DATABASE `%s`' % db)
        cur.execute('USE `%s`' % db)
        with open(path, encoding='utf-8-sig') as f:
            for stmt in tsql.ddl(f.read()):
                try:
                    cur.execute(stmt)
                except pymysql.MySQLError as e:
                    sys.exit('%s: %s\n%s' % (path, e, stmt))
        print('loaded', path, flush=True)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True
    request_queue_size = 64


if __name__ == '__main__':
    load(sys.argv[1] if len(sys.argv) > 1 else 'db/sqlserver')
    with Server(('127.0.0.1', 1433), Handler) as server:
        print('listening on 127.0.0.1:1433', flush=True)
        server.serve_forever()
