#!/usr/bin/env python3
# Usage: makedb.py DIR NAME [extra.sql ...] - makes DIR/NAME.db afresh from schema.sql beside this
# file, then runs each extra SQLite script (rows, insert into sys_procedures ...).
import os, sqlite3, sys

d, name, extras = sys.argv[1], sys.argv[2], sys.argv[3:]
os.makedirs(d, exist_ok=True)
path = os.path.join(d, name + '.db')
for f in (path, path + '-wal', path + '-shm'):
    if os.path.exists(f):
        os.remove(f)
db = sqlite3.connect(path)
for script in [os.path.join(os.path.dirname(os.path.abspath(__file__)), 'schema.sql')] + extras:
    with open(script, encoding='utf-8') as f:
        db.executescript(f.read())
db.commit()
db.execute('pragma journal_mode=wal')
db.close()
