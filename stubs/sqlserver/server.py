#!/usr/bin/env python3
# A plain stand-in for SQL Server for this project's runs and tests; databases kept as SQLite files
# (DIR/<name>.db). It speaks the TDS 7.4 (and MARS) that Mono's SqlClient uses, translates the
# service's T-SQL to SQLite with a few regexes, and runs control-flow batches with a tiny interpreter.
# Procedures: table sys_procedures(name, params '@A,@B', body: SQLite SQL using @A/@B) in their
# database; a call answers with the rows of its last select.
# Usage: python3 server.py --port PORT --data DIR --user USER --password PASS
import argparse, calendar, datetime as dt, os, queue, re, socket, sqlite3, struct, threading, uuid

DIR = USER = PASS = None
COLL = bytes.fromhex('0904d00034')  # SQL_Latin1_General_CP1_CI_AS


class SqlErr(Exception):
    def __init__(s, num, msg, cls=16):
        super().__init__(msg)
        s.num, s.cls = num, cls


class Ret(Exception):
    pass


def nodb(d):
    return SqlErr(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % d)


def syntax(near):
    return SqlErr(102, "Incorrect syntax near '%s'." % near)


# ---- dates and SQL functions
DTRE = re.compile(r'(\d{4})-(\d{1,2})-(\d{1,2})(?:[ T](\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:\.(\d{1,7}))?)?)?$')
STORED = re.compile(r'\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d{1,3})?$')


def pdate(s):
    m = DTRE.match(s.strip()) if isinstance(s, str) else None
    try:
        y, mo, d, h, mi, se, fr = m.groups()
        return dt.datetime(int(y), int(mo), int(d), int(h or 0), int(mi or 0), int(se or 0),
                           int((fr or '0')[:6].ljust(6, '0')))
    except (AttributeError, ValueError): return None


def fdate(d, ms=True):  # the stored form, as SQLite's datetime() gives it
    s = '%04d-%02d-%02d %02d:%02d:%02d' % (d.year, d.month, d.day, d.hour, d.minute, d.second)
    return s + '.%03d' % (d.microsecond // 1000) if ms and d.microsecond >= 1000 else s


UNITS = dict(year=12, yy=12, yyyy=12, quarter=3, qq=3, q=3, month=1, mm=1, m=1,  # months
             week=-604800, wk=-604800, ww=-604800, hour=-3600, hh=-3600, minute=-60, mi=-60, n=-60,
             second=-1, ss=-1, s=-1, millisecond=-0.001, ms=-0.001)  # -seconds; anything else: day


def f_dateadd(part, n, d):
    d, u = pdate(d), UNITS.get(str(part).lower(), -86400)
    if d is None or n is None: return None
    if u > 0:
        y, m = divmod(d.year * 12 + d.month - 1 + int(n) * u, 12)
        return fdate(d.replace(year=y, month=m + 1, day=min(d.day, calendar.monthrange(y, m + 1)[1])))
    return fdate(d + dt.timedelta(seconds=-int(n) * u))


FUNCS = [('getdate', 0, lambda: fdate(dt.datetime.now(), False)), ('newid', 0, lambda: str(uuid.uuid4()).upper()),
         ('dateadd', 3, f_dateadd)]


# ---- database files
def unq(s):
    s = s.strip()
    return s[1:-1] if s[:1] in '["' else s


def dbnames():
    return sorted(f[:-3] for f in os.listdir(DIR) if f.endswith('.db'))


def dbname(name):  # the file's spelling of a database name, matched case-insensitively
    n = unq(str(name)).lower()
    return next((d for d in dbnames() if d.lower() == n), None)


def dbpath(name):
    return os.path.join(DIR, name + '.db')


def opendb(name):  # autocommit; writers wait up to 30 s for each other
    c = sqlite3.connect(dbpath(name), timeout=30, isolation_level=None, check_same_thread=False)
    c.execute('pragma journal_mode=wal')
    for f in FUNCS: c.create_function(*f)
    return c


def split_sql(sql):  # SQLite text -> statements (a ';' inside a literal stays)
    out, acc = [], ''
    for part in sql.split(';'):
        acc += part + ';'
        if sqlite3.complete_statement(acc): out, acc = out + [acc], ''
    return [x.strip().rstrip(';').strip() for x in out + [acc] if x.strip(' \t\r\n;')]


# ---- T-SQL -> SQLite translator
LIT = re.compile(r"(?:(?<!\w)[Nn])?'(?:[^']|'')*'")
ID = r'(?:"[^"]*"|[^\W\d][\w$#]*)'
REF3 = re.compile(r'(?<![\w."@$#])(%s)\.(%s)?\.(%s)' % (ID, ID, ID))  # db.dbo.name, db..name
SPECIAL = ('sysdatabases', 'sys_objects', 'sysfiles')  # temp tables that Session.fill fills


def close_paren(s, i):
    d = 1
    for j in range(i, len(s)):
        d += {'(': 1, ')': -1}.get(s[j], 0)
        if d == 0: return j
    return len(s)


def casts(s):  # CAST(x AS type)
    out = ''
    while True:
        m = re.search(r'(?i)\bcast\s*\(', s)
        if not m: return out + s
        j = close_paren(s, m.end())
        a = list(re.finditer(r'(?i)\s+as\s+', s[m.end():j]))
        e, t = (s[m.end():m.end() + a[-1].start()], s[m.end() + a[-1].end():j].strip().lower()) if a else (s[m.end():j], '')
        f = ("dateadd('d', 0, %s)" if re.match(r'(small)?date', t) else 'cast(%s as integer)'
             if re.match(r'(big|small|tiny)?int|bit', t) else 'cast(%s as real)'
             if re.match(r'float|real|dec|num|money', t) else 'cast(%s as text)')
        out, s = out + s[:m.start()] + f % casts(e), s[j + 1:]


def tops(s):  # select top N ... -> select ... limit N (at the end of the enclosing parentheses)
    for m in reversed(list(re.finditer(r'(?i)\bselect\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?\s', s))):
        j = close_paren(s, m.end()) if s.count('(', 0, m.start()) > s.count(')', 0, m.start()) else len(s)
        s = '%sselect %s%s limit %s%s' % (s[:m.start()], m.group(1) or '', s[m.end():j].rstrip().rstrip(';'),
                                          m.group(2), s[j:])
    return s


def translate(sql, db):
    """One T-SQL statement -> (SQLite text, databases to attach, special tables to fill)."""
    lits, dbs, spec = [], set(), set()

    def keep(m):  # string literals are set aside; date-looking ones get the stored form
        s = m.group()[1:] if m.group()[0] in 'Nn' else m.group()
        d = pdate(s[1:-1])
        lits.append("'%s'" % fdate(d) if d else s)
        return '\x01%d\x02' % (len(lits) - 1)

    def ref(m):  # db.dbo.name: the same database, or one attached under its name
        d, name = unq(m.group(1)), unq(m.group(3))
        if name.lower() in SPECIAL:
            spec.add((name.lower(), d))
            return name
        real = dbname(d)
        if real is None: raise nodb(d)
        if real.lower() == db.lower(): return '"%s"' % name
        dbs.add(real)
        return '"%s"."%s"' % (real.lower(), name)

    s = LIT.sub(keep, sql)
    s = re.sub(r'(?i)(\bwith\s*)?\(\s*nolock\s*\)', '', s)
    s = re.sub(r'@(@?\w+)', lambda m: '@' + m.group(1).lower().replace('@', '__'), s)
    s = re.sub(r'(?i)\bsys\.objects\b', 'dbo.sys_objects', re.sub(r'\[([^\]]*)\]', r'"\1"', s))
    s = re.sub(r'(?i)(?<![\w."])(?:dbo|"dbo")\.', '', REF3.sub(ref, s))
    for k in SPECIAL:  # unqualified: the current database's
        if re.search(r'(?i)(?<![\w."])%s\b' % k, s) and k not in {x[0] for x in spec}: spec.add((k, db))
    s = re.sub(r'(?i)\bdateadd\s*\(\s*(\w+)\s*,', r"dateadd('\1',", s)
    s = re.sub(r'(?i)\bisnull\s*\(', 'ifnull(', s)
    return re.sub('\x01(\\d+)\x02', lambda m: lits[int(m.group(1))], tops(casts(s))), dbs, spec


# ---- tokenizer/parser for control flow
TOKRE = re.compile(r"\s+|--[^\n]*|/\*.*?\*/|((?:[Nn](?='))?'(?:[^']|'')*')|(@@?\w+)|"
                   r"(\[[^\]]*\]|\"[^\"]*\"|[^\W\d][\w$#]*|#[\w$#]+)|(\d+(?:\.\d*)?)|(<>|!=|<=|>=|\S)", re.S)
KW = set('select insert update delete declare set if else while begin end exec execute print open close '
         'fetch deallocate use alter dbcc return create drop'.split())
CTRL = set('declare if while exec execute print open fetch deallocate use dbcc return begin alter'.split())


def tokenize(sql):  # (kind, text, start, end); kinds: s string, v @var, w word, n number, o other
    return [next((k, g, m.start(), m.end()) for k, g in zip('svwno', m.groups()) if g is not None)
            for m in TOKRE.finditer(sql) if m.lastindex]


def vkey(v):  # @Name -> 'name', @@FETCH_STATUS -> '__fetch_status'
    return '__' + v[2:].lower() if v.startswith('@@') else v[1:].lower()


class Parser:
    """Turns a batch into nodes: ('sql', text) for plain statements, control flow for the rest."""

    def __init__(p, sql):
        p.sql, p.t, p.i = sql, tokenize(sql), 0

    def peek(p, k=0):
        return p.t[p.i + k] if p.i + k < len(p.t) else ('e', '', len(p.sql), len(p.sql))

    def w(p, k=0):  # the lower-case word at offset k, else None
        t = p.peek(k)
        return t[1].lower() if t[0] == 'w' else None

    def nxt(p):
        p.i += 1
        return p.peek(-1)[1]

    def eat(p, s):
        if p.peek()[1].lower() == s:
            p.i += 1
            return True

    def need(p, s):
        if not p.eat(s): raise syntax(p.peek()[1] or s)

    def seq(p, f):  # f, f, ... separated by commas
        out = [f()]
        while p.eat(','): out.append(f())
        return out

    def text(p, i0):
        return p.sql[p.t[i0][2]:p.t[p.i - 1][3]] if p.i > i0 else ''

    def block(p, inner):  # statements up to the end (or, inner, up to 'end')
        out = []
        while True:
            while p.eat(';'): pass
            if p.peek()[0] == 'e' or inner and p.w() == 'end': return out
            out.append(p.stmt())

    def scan(p):
        """Skip one plain statement (or condition) up to the next statement keyword; return its text."""
        i0, lead, depth, case, prev, body, seen_set = p.i, p.w(), 0, 0, None, False, False
        while p.peek()[0] != 'e':
            k, s = p.peek()[:2]
            lw = s.lower() if k == 'w' else None
            if s == '(': depth += 1
            elif s == ')':
                if not depth: break
                depth -= 1
            elif depth == 0 and s == ';': break
            elif depth == 0 and lw and p.i > i0:
                if lw == 'case': case += 1
                elif lw in ('end', 'else') and case: case -= lw == 'end'
                elif lw == 'set' and lead in ('update', 'alter') and not seen_set: seen_set = True
                elif lw == 'select' and (prev in ('union', 'all', 'except', 'intersect') or lead == 'insert' and not body):
                    body = True
                elif lw in KW: break
                body = body or lw == 'values'
            prev = lw
            p.i += 1
        return p.text(i0)

    def group(p):  # at '(': skip to after the matching ')', return the text
        i0, d = p.i, 0
        while p.peek()[0] != 'e':
            d += {'(': 1, ')': -1}.get(p.nxt(), 0)
            if d == 0: break
        return p.text(i0)

    def expr(p):  # operands joined by + - * / % (left to right)
        e = p.operand()
        while p.peek()[1] in ('+', '-', '*', '/', '%'): e = ('op', p.nxt(), e, p.operand())
        return e

    def operand(p):  # ('c', constant) | ('v', variable) | ('q', text SQLite evaluates) | ('op', ...)
        i0, k = p.i, p.peek()[0]
        if p.peek()[1] == '(' and p.w(1) == 'select': return ('q', p.group())
        s = p.nxt()
        if s == '(':
            e = p.expr()
            p.need(')')
            return e
        if s == '-': return ('op', '-', ('c', 0), p.operand())
        if k == 's': return ('c', s[s.index("'") + 1:-1].replace("''", "'"))
        if k in 'nv': return ('c', float(s) if '.' in s else int(s)) if k == 'n' else ('v', vkey(s))
        if s.lower() == 'null': return ('c', None)
        if k == 'w' and p.peek()[1] == '(':  # a function call
            p.group()
            return ('q', p.text(i0))
        raise syntax(s)

    def stmt(p):
        while p.eat(';'): pass
        w = p.w()
        if p.peek()[0] == 'e': return ('nop',)
        if w in ('else', 'end'): raise SqlErr(156, "Incorrect syntax near the keyword '%s'." % w)
        if not (w in CTRL | {'set', 'close'} or w == 'select' and p.assign_at()) or \
                w == 'alter' and p.w(1) != 'database':
            i0, text = p.i, p.scan()
            if p.i == i0: raise syntax(p.peek()[1])
            return ('sql', text)
        p.i += 1
        if w in ('print', 'use', 'return'):
            return ('print', p.expr()) if w == 'print' else ('use', unq(p.nxt())) if w == 'use' else ('ret',)
        if w in ('open', 'close', 'deallocate'):
            p.eat('global')
            return (w, unq(p.nxt()).lower())
        return getattr(p, 's_' + w.replace('execute', 'exec'))()

    def s_begin(p):
        if p.eat('tran') or p.eat('transaction'): return ('sql', 'begin')
        b = p.block(True)
        p.need('end')
        return ('blk', b)

    def s_if(p):
        c, b = p.scan(), p.stmt()
        while p.eat(';'): pass
        return ('if', c, b, p.stmt() if p.eat('else') else None)

    def s_while(p):
        return ('while', p.scan(), p.stmt())

    def s_declare(p):  # declare @a type[(n)] [= expr], ...  |  declare c cursor for select ...
        if p.w(1) == 'cursor':
            name = unq(p.nxt()).lower()
            while p.peek()[0] != 'e' and not p.eat('for'): p.i += 1
            return ('cur', name, p.scan())

        def one():
            v = vkey(p.nxt())
            p.eat('as')
            p.nxt()
            if p.peek()[1] == '(': p.group()
            return v, p.expr() if p.eat('=') else None
        return ('decl', p.seq(one))

    def s_set(p):
        if p.peek()[0] != 'v':  # set nocount on, ...
            return ('nop', p.scan())
        v, op = vkey(p.nxt()), p.nxt()
        if op != '=': raise syntax(op)
        return ('set', v, p.expr())

    def assign_at(p):  # 'select [top n] @v =' -> offset of @v, else None
        j = 1 if p.w(1) != 'top' else 3 if p.peek(2)[1] != '(' else 5
        return j if p.peek(j)[0] == 'v' and p.peek(j + 1)[1] == '=' else None

    def s_select(p):  # select [top n] @a = expr, ... [from ...]: assign from the last row
        p.i -= 1
        head, rest = re.match(r'(?is)(.*?)(\bfrom\b.*)?$', p.scan()).groups()
        return ('sel', [vkey(v) for v in re.findall(r'(@\w+)\s*=', head)], re.sub(r'@\w+\s*=', '', head) + (rest or ''))

    def s_exec(p):  # exec (@sql) | exec name [[@p =] value [output], ...]
        if p.eat('('):
            e = p.expr()
            p.need(')')
            return ('dyn', e)
        name = ''
        while p.peek()[1] == '.' or p.peek()[0] == 'w' and (not name or name.endswith('.')): name += p.nxt()

        def one():
            n = p.peek()[1] if p.peek()[0] == 'v' and p.peek(1)[1] == '=' else None
            p.i += 2 if n else 0
            e = p.expr()
            p.eat('output') or p.eat('out')
            return n, e
        end = p.peek()[0] == 'e' or p.peek()[1] in (';', ')') or p.w() in KW
        return ('exec', name, [] if end else p.seq(one))

    def s_fetch(p):  # fetch [next] [from] c [into @a, ...]
        while p.w() in ('next', 'prior', 'first', 'last', 'from', 'global'): p.i += 1
        name = unq(p.nxt()).lower()
        return ('fetch', name, p.seq(lambda: vkey(p.nxt())) if p.eat('into') else [])

    def s_alter(p):  # alter database name set ...
        p.i += 1
        return ('alterdb', unq(p.nxt()), p.scan())

    def s_dbcc(p):  # dbcc name [(args)] [with ...]
        name, args = p.nxt().lower(), []
        if p.eat('('):
            args = [] if p.eat(')') else p.seq(p.expr)
            p.eat(')')
        if p.eat('with'): p.scan()
        return ('dbcc', name, args)


# ---- TDS tokens
def bvar(s, f='<B'):  # B_VARCHAR (US_VARCHAR with f '<H')
    b = s.encode('utf-16le')
    return struct.pack(f, len(b) // 2) + b


def tok_msg(num, msg, cls=16, info=False, proc=''):  # ERROR (or INFO) token
    b = struct.pack('<iBB', num, 1, cls) + bvar(msg[:4000], '<H') + bvar('SQLSTUB') + bvar(proc[:128]) + b'\1\0\0\0'
    return bytes([0xAB if info else 0xAA]) + struct.pack('<H', len(b)) + b


def tok_env(t, new, old=''):
    b = bytes([t]) + bvar(new) + bvar(old)
    return b'\xe3' + struct.pack('<H', len(b)) + b


DONEPROC = [b'\x79\0\0\0\0', ['D', 0xFE, 0, 0, 0]]  # RETURNSTATUS 0, DONEPROC
TYPEINFO = {'i': b'\x26\x08', 'f': b'\x6d\x08', 'd': b'\x6f\x08', 'n': b'\xe7\x40\x1f' + COLL,
            'N': b'\xe7\xff\xff' + COLL, 'b': b'\xa5\x40\x1f', 'B': b'\xa5\xff\xff'}


def colkind(vs):  # bigint, float, datetime, nvarchar(4000|max), varbinary(8000|max)
    ts = set(map(type, vs))
    if not vs: return 'n'
    if ts <= {int, float}: return 'i' if ts == {int} else 'f'
    if ts == {bytes}: return 'B' if max(map(len, vs)) > 8000 else 'b'
    if ts == {str} and all(STORED.match(v) and v >= '1753' and pdate(v) for v in vs): return 'd'
    return 'N' if max(len(str(v).encode('utf-16le')) for v in vs) > 8000 else 'n'


def encval(v, k):
    if k in 'NB':  # PLP: total length, one chunk, terminator
        if v is None: return b'\xff' * 8
        b = v if k == 'B' else str(v).encode('utf-16le')
        return struct.pack('<Q', len(b)) + (struct.pack('<I', len(b)) + b if b else b'') + b'\0\0\0\0'
    if v is None: return b'\0' if k in 'ifd' else b'\xff\xff'
    if k == 'd':  # days since 1900-01-01, 1/300 s since midnight
        d = pdate(v)
        t = round((d.hour * 3600 + d.minute * 60 + d.second + d.microsecond / 1e6) * 300)
        return b'\x08' + struct.pack('<iI', (d.date() - dt.date(1900, 1, 1)).days + (t >= 25920000), t % 25920000)
    if k in 'if': return b'\x08' + struct.pack('<q' if k == 'i' else '<d', v)
    b = v if k == 'b' else str(v).encode('utf-16le')
    return struct.pack('<H', len(b)) + b


def resultset(cols, rows):  # COLMETADATA + ROWs
    kinds = [colkind([r[j] for r in rows if r[j] is not None]) for j in range(len(cols))]
    out = [b'\x81', struct.pack('<H', len(cols))]
    for name, k in zip(cols, kinds): out += [struct.pack('<IH', 0, 1), TYPEINFO[k], bvar(name[:128])]
    for r in rows: out += [b'\xd1'] + [encval(v, k) for v, k in zip(r, kinds)]
    return b''.join(out)


def finalize(out):
    """Serialize tokens; ['D', token, status, curcmd, count] are DONE tokens, all but the last get MORE."""
    if not out or type(out[-1]) is not list: out.append(['D', 0xFD, 0, 0, 0])
    return b''.join(struct.pack('<BHHQ', x[1], x[2] | (i < len(out) - 1), x[3], x[4]) if type(x) is list else x
                    for i, x in enumerate(out))


# ---- RPC parameter values
FIXED = {0x1F: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3D: 8, 0x3E: 8, 0x7F: 8}


def conv(t, b, scale=0):  # datetimes -> 'YYYY-MM-DD HH:MM:SS', guids -> upper-case text
    if t in (0xE7, 0xEF, 0x63): return b.decode('utf-16le')
    if t in (0xA5, 0xAD, 0x22): return bytes(b)
    if t == 0x24: return str(uuid.UUID(bytes_le=bytes(b))).upper()
    if t in (0x32, 0x68): return int(b[0] != 0)
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26): return int.from_bytes(b, 'little', signed=len(b) > 1)
    if t in (0x3B, 0x3E, 0x6D): return struct.unpack('<f' if len(b) == 4 else '<d', b)[0]
    if t in (0x3D, 0x3A, 0x6F):
        days, n = struct.unpack('<iI' if len(b) == 8 else '<HH', b)
        return fdate(dt.datetime(1900, 1, 1) + dt.timedelta(days=days, seconds=n / 300 if len(b) == 8 else n * 60), False)
    if t in (0x37, 0x3F, 0x6A, 0x6C):
        v = int.from_bytes(b[1:], 'little') * (1 if b[0] else -1)
        return v / 10 ** scale if scale else v
    raise SqlErr(8009, 'Parameter type 0x%02X is not supported by this stand-in.' % t)


def rdval(d, p):  # TYPE_INFO + value at d[p:] -> (python value, next offset)
    t, p, scale = d[p], p + 1, 0
    num = lambda f: struct.unpack_from(f, d, p)[0]
    if t in FIXED: return (conv(t, d[p:p + FIXED[t]]) if FIXED[t] else None), p + FIXED[t]
    if t in (0x24, 0x26, 0x68, 0x6D, 0x6F): p += 1
    elif t in (0x37, 0x3F, 0x6A, 0x6C): scale, p = d[p + 2], p + 3
    elif t in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF):
        mx, p = num('<H'), p + 2 + 5 * (t in (0xA7, 0xAF, 0xE7, 0xEF))
        if mx != 0xFFFF:
            n = num('<H')
            return (None, p + 2) if n == 0xFFFF else (conv(t, d[p + 2:p + 2 + n]), p + 2 + n)
        if num('<Q') == 0xFFFFFFFFFFFFFFFF:  # PLP: total length, then chunks up to a zero length
            return None, p + 8
        p, b = p + 8, b''
        while num('<I'): b, p = b + d[p + 4:p + 4 + num('<I')], p + 4 + num('<I')
        return conv(t, b), p + 4
    elif t in (0x22, 0x23, 0x63):
        p += 4 + 5 * (t != 0x22)
        n = num('<I')
        return (None, p + 4) if n == 0xFFFFFFFF else (conv(t, d[p + 4:p + 4 + n]), p + 4 + n)
    else: raise SqlErr(8009, 'Parameter type 0x%02X is not supported by this stand-in.' % t)
    return (conv(t, d[p + 1:p + 1 + d[p]], scale) if d[p] else None), p + 1 + d[p]


def allhdr(d):  # length of the ALL_HEADERS block that starts batches and RPCs
    n = struct.unpack_from('<I', d)[0] if len(d) >= 4 else 0
    return n if 4 <= n <= len(d) else 0


# ---- one session: state + execution
CMDS = {'insert': 0xC3, 'replace': 0xC3, 'delete': 0xC4, 'update': 0xC5}
ERRNUMS = (('no such table', 208), ('no such column', 207), ('syntax error', 102), ('locked', 1222))


class Session:
    """One TDS session (a connection, or a MARS session): current database, SQLite connections, cursors."""

    def __init__(s, db):
        s.login_db = s.db = db
        s.conns, s.curs, s.fs, s.out, s.dtt, s.attn = {}, {}, -1, [], 0xFD, False

    def conn(s, db):
        if db.lower() not in s.conns: s.conns[db.lower()] = opendb(db)
        return s.conns[db.lower()]

    def cancel(s):  # attention or lost connection: stop what runs now
        s.attn = True
        for c in list(s.conns.values()):
            try:
                c.interrupt()
            except sqlite3.Error: pass

    def request(s, typ, data, reset):  # one TDS message -> the whole answer
        s.out, s.dtt = [], 0xFD
        if reset: s.db, s.curs, s.fs = s.login_db, {}, -1
        try:
            if typ == 1: s.batch(data[allhdr(data):].decode('utf-16le'), {})
            elif typ == 3: s.rpc(data)
            elif typ == 6:
                s.attn = False
                return finalize([['D', 0xFD, 0x20, 0, 0]])
            else: raise SqlErr(50000, 'TDS packet type %d is not supported by this stand-in.' % typ)
        except Ret:
            pass
        except Exception as e:
            for c in s.conns.values():
                if c.in_transaction: c.rollback()
            num = getattr(e, 'num', None) or next((n for k, n in ERRNUMS if k in str(e)), 50000)
            if not s.attn:
                s.out += [tok_msg(num, str(e), getattr(e, 'cls', 16), proc=getattr(e, 'proc', '')),
                          ['D', 0xFE if typ == 3 else 0xFD, 2, 0, 0]]
        return finalize(s.out)

    def rpc(s, d):
        p = allhdr(d)
        while p < len(d):
            n = struct.unpack_from('<H', d, p)[0]
            if n == 0xFFFF:  # by id: only 10, sp_executesql
                if struct.unpack_from('<H', d, p + 2)[0] != 10:
                    raise SqlErr(2812, 'Only sp_executesql may be called by id here.')
                name, p = 'sp_executesql', p + 6
            else: name, p = d[p + 2:p + 2 + 2 * n].decode('utf-16le'), p + 4 + 2 * n
            args = []
            while p < len(d) and d[p] not in (0x80, 0xFE, 0xFF):
                nm = d[p + 1:p + 1 + 2 * d[p]].decode('utf-16le')
                v, p = rdval(d, p + 2 + 2 * d[p])
                args.append((nm or None, v))
            s.dtt = 0xFF
            s.call(name, args)
            p += 1

    def batch(s, sql, env):
        if any(t[0] == 'w' and t[1].lower() in CTRL for t in tokenize(sql)):
            for n in Parser(sql).block(False): s.run(n, env)
        else:  # plain batch: SQLite statements one by one
            for st in split_sql(sql): s.emit(st, *s.query(st, env))

    def query(s, sql, env, db=None):
        """Run one statement on SQLite: (column names or None, rows, rowcount)."""
        if s.attn: raise SqlErr(0, 'cancelled')
        db = db or s.db
        text, dbs, spec = translate(sql, db)
        c, att = s.conn(db), []
        for k, d in spec: s.fill(c, k, d)
        try:
            for d in dbs:
                c.execute('attach database ? as "%s"' % d.lower(), (dbpath(d),))
                att.append(d)
            cur = c.execute(text, dict(env, __fetch_status=s.fs))
            res = ([x[0] for x in cur.description], cur.fetchall()) if cur.description else (None, [])
            cur.close()
            return res + (cur.rowcount,)
        finally:
            for d in att: c.execute('detach database "%s"' % d.lower())

    def fill(s, c, k, d):
        """Fill the temp table standing in for SysDatabases, sys.objects or sysfiles."""
        if k == 'sysdatabases':
            cols, rows = 'name text collate nocase, dbid int, filename text', \
                [(n, i + 1, dbpath(n)) for i, n in enumerate(dbnames())]
        elif dbname(d) is None: raise nodb(d)
        elif k == 'sysfiles':  # the data file and a '<db>_log' file
            real = dbname(d)
            cols, p = 'fileid int, name text collate nocase, filename text', dbpath(real)
            rows = [(1, real, p), (2, real + '_log', p + '-wal')]
        else:  # tables 'U', views 'V', procedures 'P'
            cols, oc = 'name text collate nocase, type text collate nocase', s.conn(dbname(d))
            rows = oc.execute("select name, case type when 'table' then 'U' else 'V' end from main.sqlite_master "
                              "where type in ('table','view')").fetchall()
            try:
                rows += [(n, 'P') for n, in oc.execute('select name from main.sys_procedures')]
            except sqlite3.Error: pass
        c.execute('create temp table if not exists %s(%s)' % (k, cols))
        c.execute('delete from temp.%s' % k)
        c.executemany('insert into temp.%s values(%s)' % (k, ','.join('?' * (cols.count(',') + 1))), rows)

    def emit(s, sql, cols, rows, n):  # a result set and/or its DONE with the row count
        w = (sql.split(None, 1) or [''])[0].lower()
        if cols is not None: s.out += [resultset(cols, rows), ['D', s.dtt, 0x10, 0xC1, len(rows)]]
        else: s.out.append(['D', s.dtt, 0x10, CMDS[w], max(n, 0)] if w in CMDS else ['D', s.dtt, 0, 0, 0])

    def call(s, name, args):  # args: (name, or None when positional; value)
        pn = unq(name.split('.')[-1])
        dtt, s.dtt = s.dtt, 0xFF
        try:
            if pn.lower() == 'sp_executesql':  # @stmt, @params declaration, then the values
                s.batch(args[0][1] or '' if args else '', {vkey(n): v for n, v in args[2:] if n})
            else:
                s.proc(name, pn, args)
        finally: s.dtt = dtt
        s.out += DONEPROC

    def proc(s, name, pn, args):  # run the body in the procedure's own database
        parts = name.split('.')
        real = dbname(unq(parts[0]) if len(parts) >= 3 and parts[0] else s.db)
        if real is None: raise nodb(parts[0])
        try:
            row = s.conn(real).execute('select params, body from sys_procedures where name = ? collate nocase', (pn,)).fetchone()
        except sqlite3.Error: row = None
        if not row: raise SqlErr(2812, "Could not find stored procedure '%s'." % name)
        names = [vkey(x.strip()) for x in (row[0] or '').split(',') if x.strip()]
        bind, pos = dict.fromkeys(names), 0
        for n, v in args:
            if n and vkey(n) not in bind:
                raise SqlErr(8145, '%s is not a parameter for procedure %s.' % (n, pn))
            if not n and pos >= len(names):
                raise SqlErr(8144, 'Procedure or function %s has too many arguments specified.' % pn)
            bind[vkey(n) if n else names[pos]] = v
            pos += not n
        try:
            res = [(st, s.query(st, bind, real)) for st in split_sql(row[1] or '')]
        except Exception as e:
            e.proc = getattr(e, 'proc', None) or pn
            raise
        last = max([i for i, r in enumerate(res) if r[1][0] is not None] or [-1])
        for i, (st, r) in enumerate(res):
            if r[0] is None or i == last: s.emit(st, *r)

    def use(s, name):
        real = dbname(name)
        if real is None: raise nodb(name)
        if real != s.db:
            s.out.append(tok_env(1, real, s.db))
            s.db = real

    def ev(s, e, env):  # evaluate a Parser expression
        if e[0] == 'c': return e[1]
        if e[0] == 'v':
            if e[1] not in env and e[1] != '__fetch_status':
                raise SqlErr(137, 'Must declare the scalar variable "@%s".' % e[1])
            return s.fs if e[1] == '__fetch_status' else env[e[1]]
        if e[0] == 'q': return s.query('select ' + e[1], env)[1][0][0]
        op, a, b = e[1], s.ev(e[2], env), s.ev(e[3], env)
        if a is None or b is None: return None
        if op == '+' and str in (type(a), type(b)): return str(a) + str(b)
        return {'+': a.__add__, '-': a.__sub__, '*': a.__mul__, '/': a.__truediv__, '%': a.__mod__}[op](b)

    def cursor(s, name):
        if name not in s.curs: raise SqlErr(16916, "A cursor with the name '%s' does not exist." % name)
        return s.curs[name]

    def run(s, n, env):  # execute one Parser node
        k = n[0]
        if k in ('if', 'while'):
            while s.query('select case when %s then 1 else 0 end' % n[1], env)[1][0][0]:
                s.run(n[2], env)
                if k == 'if': return
            if k == 'if' and n[3]: s.run(n[3], env)
        elif k == 'sql': s.emit(n[1], *s.query(n[1], env))
        elif k == 'blk':
            for x in n[1]: s.run(x, env)
        elif k == 'decl': env.update((v, s.ev(e, env) if e else None) for v, e in n[1])
        elif k == 'set': env[n[1]] = s.ev(n[2], env)
        elif k == 'sel':
            rows = s.query(n[2], env)[1]
            env.update(zip(n[1], rows[-1] if rows else ()))
        elif k == 'cur': s.curs[n[1]] = [n[2], None]
        elif k == 'open': s.cursor(n[1])[1] = s.query(s.cursor(n[1])[0], env)[1]
        elif k == 'fetch':
            rows = s.cursor(n[1])[1]
            if rows is None: raise SqlErr(16917, 'Cursor is not open.')
            s.fs = 0 if rows else -1
            env.update(zip(n[2], rows.pop(0) if rows else ()))
        elif k == 'close': s.cursor(n[1])[1] = None
        elif k == 'deallocate': s.curs.pop(n[1], None)
        elif k == 'print':
            v = s.ev(n[1], env)
            s.out.append(tok_msg(0, '' if v is None else str(v), 0, info=True))
        elif k == 'use': s.use(n[1])
        elif k == 'dyn':  # exec(@sql): own variables; a 'use' inside lasts until it ends
            saved = s.db
            try:
                s.batch(str(s.ev(n[1], env) or ''), {})
            finally: s.use(saved)
        elif k == 'exec': s.call(n[1], [(a, s.ev(e, env)) for a, e in n[2]])
        elif k == 'alterdb':  # recorded in master's sys_database_options
            real, m = dbname(n[1]), re.match(r'(?is)\s*set\s+(\w+)\s*(.*)', n[2])
            if real is None or not m: raise SqlErr(5011, "Cannot alter database '%s' this way here." % n[1])
            c = s.conn(dbname('master'))
            c.execute('create table if not exists sys_database_options(name text collate nocase, option text '
                      'collate nocase, value text, primary key(name, option))')
            c.execute('insert or replace into sys_database_options values(?,?,?)',
                      (real, m.group(1).upper(), m.group(2).strip().upper()))
        elif k == 'dbcc' and n[1] in ('shrinkfile', 'shrinkdatabase'):  # a VACUUM of that database
            v = s.ev(n[2][0], env) if n[1] == 'shrinkdatabase' and n[2] else 0
            real = s.db if v in (0, None, '') else dbname(v)
            if real is None: raise nodb(v)
            c = sqlite3.connect(dbpath(real), timeout=30, isolation_level=None)
            try:
                c.execute('vacuum')
                c.execute('pragma wal_checkpoint(truncate)')
            finally: c.close()
        elif k == 'ret': raise Ret()


# ---- connections: TDS and MARS (SMP)
class Worker:
    """One session's requests, in order, on its own thread; sid None: plain TDS, else a MARS session."""

    def __init__(w, conn, sid, db):
        w.conn, w.sid, w.q, w.cv, w.s = conn, sid, queue.Queue(), threading.Condition(), Session(db)
        w.wnd, w.sseq, w.rseq, w.closed, w.buf, w.msg = 4, 0, 0, False, b'', None
        threading.Thread(target=w.work, daemon=True).start()

    def put(w, msg):  # (type, status, data) of a whole TDS message; None ends the worker
        if msg is None or msg[0] == 6: w.s.cancel()
        w.q.put(msg)

    def feed(w, b):  # MARS: payload bytes -> TDS packets -> whole messages
        w.buf += b
        while len(w.buf) >= 8 and len(w.buf) >= struct.unpack_from('>H', w.buf, 2)[0]:
            n = struct.unpack_from('>H', w.buf, 2)[0]
            pk, w.buf = w.buf[:n], w.buf[n:]
            w.msg = w.msg or [pk[0], pk[1], b'']
            w.msg[2] += pk[8:]
            if pk[1] & 1:
                w.put(tuple(w.msg))
                w.msg = None

    def send(w, payload):  # MARS: DATA packets only up to the client's window (wnd)
        c = w.conn
        if w.sid is None: return c.send(payload)
        for pk in c.packets(payload):
            with w.cv:
                while w.sseq + 1 > w.wnd and not (w.closed or c.dead): w.cv.wait(1)
                if w.closed or c.dead: return
                w.sseq += 1
                h = struct.pack('<BBHIII', 0x53, 0x08, w.sid, 16 + len(pk), w.sseq, w.rseq + 4)
            c.write(h + pk)

    def work(w):
        try:
            for msg in iter(w.q.get, None):
                w.send(w.s.request(msg[0], msg[2], msg[1] & 0x18))  # status 0x08/0x10: reset connection
        except OSError:
            pass
        finally:
            for c in w.s.conns.values(): c.close()


class Conn:
    def __init__(c, sock, cid):
        c.sock, c.cid, c.wl, c.psize, c.dead = sock, cid, threading.Lock(), 4096, False

    def recvn(c, n):
        b = c.sock.recv(n, socket.MSG_WAITALL) if n else b''
        if len(b) < n: raise EOFError
        return b

    def write(c, b):
        with c.wl:
            c.sock.sendall(b)

    def read_msg(c):  # plain TDS: packets up to the one with EOM -> (type, status, data)
        typ, data = None, b''
        while True:
            h = c.recvn(8)
            typ, st = (h[0], h[1]) if typ is None else (typ, st)
            data += c.recvn(struct.unpack('>H', h[2:4])[0] - 8)
            if h[1] & 1: return typ, st, data

    def packets(c, payload):  # response packets (type 4) of the negotiated size
        n = c.psize - 8
        chunks = [payload[i:i + n] for i in range(0, len(payload), n)] or [b'']
        return [struct.pack('>BBHHBB', 4, int(k == len(chunks) - 1), len(ch) + 8, c.cid, (k + 1) & 255, 0) + ch
                for k, ch in enumerate(chunks)]

    def send(c, payload):
        c.write(b''.join(c.packets(payload)))

    def run(c):
        ws = {}
        try:
            typ, st, data = c.read_msg()
            if typ == 0x12:
                c.send(prelogin(data))
                typ, st, data = c.read_msg()
            db = c.login(data) if typ == 0x10 else None
            if db: ws[None] = Worker(c, None, db)
            while db:
                first = c.sock.recv(1, socket.MSG_PEEK)
                if first == b'\x53':  # an SMP header: the client switched MARS on after the login
                    ws.pop(None).put(None)
                    return c.mars(db, ws)
                if not first: break
                ws[None].put(c.read_msg())
        except (EOFError, OSError):
            pass
        finally:
            c.dead = True
            for w in ws.values():
                w.put(None)
                with w.cv:
                    w.cv.notify_all()
            c.sock.close()

    def login(c, d):  # LOGIN7 -> LOGINACK etc., or error 18456 / 4060; returns the database
        ver, psize = struct.unpack_from('<II', d, 4)
        c.psize = min(max(psize, 512), 32767)
        fld = lambda i: d[struct.unpack_from('<H', d, 36 + 4 * i)[0]:][:2 * struct.unpack_from('<H', d, 38 + 4 * i)[0]]
        user, db = fld(1).decode('utf-16le'), fld(8).decode('utf-16le') or 'master'
        pw = bytes((((b ^ 0xA5) & 15) << 4) | ((b ^ 0xA5) >> 4) for b in fld(2)).decode('utf-16le')
        ok = user.lower() == USER.lower() and pw == PASS
        real = dbname(db) if ok else None
        out = [tok_msg(18456, "Login failed for user '%s'." % user, 14), ['D', 0xFD, 2, 0, 0]]
        if ok and not real:
            out[:0] = [tok_msg(4060, 'Cannot open database "%s" requested by the login. The login failed.' % db, 11)]
        if real:
            ack = b'\x01' + struct.pack('>I', ver) + bvar('Microsoft SQL Server') + bytes([11, 0, 0x0B, 0xB8])
            out = [tok_env(1, real, 'master'), b'\xe3\x08\x00\x07\x05' + COLL + b'\x00',
                   b'\xad' + struct.pack('<H', len(ack)) + ack, tok_env(4, str(c.psize), str(c.psize))]
        c.send(finalize(out))
        return real

    def mars(c, db, ws):
        """Read SMP packets: SYN opens a session, DATA is ACKed at once (window = its seq + 4), every
        packet carries the client's window, FIN ends a session."""
        while True:
            _, fl, sid, ln, seq, wnd = struct.unpack('<BBHIII', c.recvn(16))
            body = c.recvn(ln - 16) if ln > 16 else b''
            if fl & 0x01: ws[sid] = Worker(c, sid, db)
            w = ws.get(sid)
            if not w: continue
            with w.cv:
                w.wnd, w.closed = wnd, w.closed or bool(fl & 0x04)
                w.cv.notify_all()
            if fl & 0x08:
                w.rseq = seq
                c.write(struct.pack('<BBHIII', 0x53, 0x02, sid, 16, w.sseq, seq + 4))
                w.feed(body)
            if fl & 0x04: ws.pop(sid).put(None)


def prelogin(d):  # answer: version 11.0, encryption not supported, MARS as the client asked
    p, mars = 0, 0
    while p < len(d) and d[p] != 0xFF:
        t, off, ln = struct.unpack_from('>BHH', d, p)
        mars, p = d[off] if t == 4 and ln else mars, p + 5
    opts, head, body = [(0, bytes([11, 0, 0x0B, 0xB8, 0, 0])), (1, b'\x02'), (2, b'\x00'), (4, bytes([mars]))], b'', b''
    for t, v in opts:
        head, body = head + struct.pack('>BHH', t, 5 * len(opts) + 1 + len(body), len(v)), body + v
    return head + b'\xff' + body


def main():
    global DIR, USER, PASS
    ap = argparse.ArgumentParser(description='Plain SQL Server stand-in on SQLite files')
    for a in ('--port', '--data', '--user', '--password'):
        ap.add_argument(a, required=True, type=int if a == '--port' else str)
    a = ap.parse_args()
    DIR, USER, PASS = os.path.abspath(a.data), a.user, a.password
    os.makedirs(DIR, exist_ok=True)
    for n in ('master', 'tempdb', 'model', 'msdb'):
        if not dbname(n): opendb(n).close()
    ls = socket.socket()
    ls.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    ls.bind(('127.0.0.1', a.port))
    ls.listen(64)
    print('sqlserver stand-in listening on 127.0.0.1:%d, databases in %s' % (a.port, DIR), flush=True)
    cid = 0
    while True:
        sock = ls.accept()[0]
        sock.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        cid = cid % 30000 + 1
        threading.Thread(target=Conn(sock, 50 + cid).run, daemon=True).start()


if __name__ == '__main__': main()
