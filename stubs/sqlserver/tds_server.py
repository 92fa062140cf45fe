#!/usr/bin/env python3
"""Stand-in for SQL Server, which can't be had here (see README).

Speaks enough TDS (7.x) for Mono's System.Data.SqlClient: pre-login without encryption, login
(any user and password), SQL batches answered with result rows, and errors. Each statement is
handed to a SQLite file. Columns come back as int (INTN 4) when all their values are integers
that fit, bigint when they don't fit, float (FLTN 8) when any value is real, else nvarchar.

    python3 tds_server.py --port 14330 --db count.db
"""
import argparse
import socketserver
import sqlite3
import struct
import threading

PACKET_SIZE = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16-le")
    return struct.pack("<H", len(data) // 2) + data


def done(status, rowcount=0):
    return struct.pack("<BHHQ", 0xFD, status, 0xC1, rowcount)


def error(message, number=50000):
    body = (struct.pack("<iBB", number, 1, 16) + us_varchar(message) + b_varchar("sqlserver-stub")
            + b_varchar("") + struct.pack("<i", 1))
    return struct.pack("<BH", 0xAA, len(body)) + body


def column_type(values):
    present = [v for v in values if v is not None]
    if present and all(isinstance(v, int) for v in present):
        return "int" if all(-2**31 <= v < 2**31 for v in present) else "bigint"
    if present and all(isinstance(v, (int, float)) for v in present):
        return "float"
    return "nvarchar"


def result_set(names, rows):
    types = [column_type([r[i] for r in rows]) for i in range(len(names))]
    meta = bytearray(struct.pack("<BH", 0x81, len(names)))
    for name, kind in zip(names, types):
        meta += struct.pack("<IH", 0, 0x09)  # user type; flags: nullable, updatable unknown
        if kind == "int":
            meta += bytes([0x26, 4])
        elif kind == "bigint":
            meta += bytes([0x26, 8])
        elif kind == "float":
            meta += bytes([0x6D, 8])
        else:
            meta += bytes([0xE7]) + struct.pack("<H", 8000) + COLLATION
        meta += b_varchar(name)
    out = bytes(meta)
    for row in rows:
        data = bytearray([0xD1])
        for value, kind in zip(row, types):
            if value is None:
                data += b"\xff\xff" if kind == "nvarchar" else b"\x00"
            elif kind == "int":
                data += bytes([4]) + struct.pack("<i", value)
            elif kind == "bigint":
                data += bytes([8]) + struct.pack("<q", value)
            elif kind == "float":
                data += bytes([8]) + struct.pack("<d", float(value))
            else:
                text = str(value).encode("utf-16-le")
                data += struct.pack("<H", len(text)) + text
        out += bytes(data)
    return out + done(0x10, len(rows))


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        """One client message: the packets up to the one marked end-of-message."""
        kind, payload = None, b""
        while True:
            header = self.read_exact(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            payload += self.read_exact(length - 8) or b""
            if status & 0x01:
                return kind, payload

    def read_exact(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload, kind=0x04):
        chunks = [payload[i:i + PACKET_SIZE - 8] for i in range(0, len(payload), PACKET_SIZE - 8)] or [b""]
        for i, chunk in enumerate(chunks):
            status = 0x01 if i == len(chunks) - 1 else 0x00
            self.request.sendall(struct.pack(">BBHHBB", kind, status, len(chunk) + 8, 0, i + 1, 0) + chunk)

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])),  # version 15.0.2000
                   (0x01, bytes([0x02])),  # encryption not supported
                   (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for token, data in options:
            head += struct.pack(">BHH", token, offset + len(body), len(data))
            body += data
        self.send(head + b"\xff" + body)

    def login(self, payload):
        self.tds_version = struct.unpack("<I", payload[4:8])[0]
        ack = bytes([1]) + struct.pack(">I", self.tds_version) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0])
        env_db = bytes([1]) + b_varchar("tempdb") + b_varchar("master")
        env_size = bytes([4]) + b_varchar(str(PACKET_SIZE)) + b_varchar(str(PACKET_SIZE))
        env_coll = bytes([7, len(COLLATION)]) + COLLATION + bytes([0])
        tokens = b""
        for env in (env_db, env_coll, env_size):
            tokens += struct.pack("<BH", 0xE3, len(env)) + env
        tokens += struct.pack("<BH", 0xAD, len(ack)) + ack
        self.send(tokens + done(0))

    def batch(self, payload):
        headers = struct.unpack("<I", payload[:4])[0]  # ALL_HEADERS (TDS 7.2 and newer) before the text
        sql = payload[headers:].decode("utf-16-le")
        try:
            with self.server.lock:
                con = sqlite3.connect(self.server.db)
                try:
                    cur = con.execute(sql)
                    if cur.description:
                        out = result_set([d[0] for d in cur.description], cur.fetchall())
                    else:
                        out = done(0x10, max(cur.rowcount, 0))
                    con.commit()
                finally:
                    con.close()
        except sqlite3.Error as e:
            out = error(str(e)) + done(0x02)
        self.send(out)

    def handle(self):
        while True:
            kind, payload = self.read_message()
            if kind is None:
                return
            if kind == 0x12:
                self.prelogin()
            elif kind == 0x10:
                self.login(payload)
            elif kind == 0x01:
                self.batch(payload)
            else:
                self.send(error("TDS message type %d is not supported" % kind) + done(0x02))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=14330)
    parser.add_argument("--db", default="sqlserver.db")
    args = parser.parse_args()
    server = Server((args.host, args.port), Handler)
    server.db, server.lock = args.db, threading.Lock()
    print("listening on %s:%d, database %s" % (args.host, args.port, args.db), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
