# SQL Server stand-in: answers Mono SqlClient's TDS on 127.0.0.1:1433 from the SQLite file given.
import datetime, socketserver, sqlite3, struct, sys

COLLATION = b'\t\x04\xd0\x004'

def done(n):
	return struct.pack('<BHHQ', 0xFD, 0x10, 0, n)

def nvarchar(v):
	b = str(v).encode('utf-16le')
	return b'\xff\xff' if v is None else struct.pack('<H', len(b)) + b

def params(d, p):
	a = {}
	while p < len(d):
		n = d[p]
		k = d[p + 1:p + 1 + 2 * n].decode('utf-16le')[1:] or len(a)
		p += 2 + 2 * n
		if d[p] == 0x6F:
			days, ticks = struct.unpack_from('<ii', d, p + 3)
			a[k] = str(datetime.datetime(1900, 1, 1) + datetime.timedelta(days, ticks / 300))
			p += 11
			continue
		size, n = struct.unpack_from('<H5xH', d, p + 1)
		v, p = None, p + 10
		if size == 0xFFFF:
			v, p = b'', p + 6
			while n := struct.unpack_from('<I', d, p)[0]:
				v, p = v + d[p + 4:p + 4 + n], p + 4 + n
			p += 4
		elif n < 0xFFFF:
			v, p = d[p:p + n], p + n
		a[k] = v if v is None else v.decode('utf-16le')
	return a

def answer(db, t, d):
	if t == 0x12:
		return b'\1\0\6\0\1\xff\2'
	if t == 0x10:
		return b'\xe3\x08\0\7\5' + COLLATION + b'\0\xad\x0a\0\1t\0\0\4' + bytes(5) + done(0)
	h = struct.unpack_from('<I', d)[0]
	a = params(d, h + 6) if t == 3 else {0: d[h:].decode('utf-16le')}
	cur = db.execute(a.pop(0), a)
	if not cur.description:
		return done(cur.rowcount)
	rows = cur.fetchall()
	r = b'\x81' + struct.pack('<H', len(cur.description))
	for c in cur.description:
		r += b'\0\0\0\0\1\0\xe7@\x1f' + COLLATION + bytes([len(c[0])]) + c[0].encode('utf-16le')
	return r + b''.join(b'\xd1' + b''.join(map(nvarchar, row)) for row in rows) + done(len(rows))

class Handler(socketserver.StreamRequestHandler):
	def handle(self):
		db = sqlite3.connect(sys.argv[1], isolation_level=None)
		while True:
			d, status = b'', 0
			while not status & 1:
				t, status, n = struct.unpack('>BBH4x', self.rfile.read(8))
				d += self.rfile.read(n - 8)
			r = answer(db, t, d)
			self.request.sendall(struct.pack('>BBHI', 4, 1, len(r) + 8, 0) + r)

socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler).serve_forever()
