#!/usr/bin/env python3
"""Stand-in for the OpenStreetMap tile server (no outside map server is called here).

Serves GET /{z}/{x}/{y}.png on 127.0.0.1: a plain 256x256 PNG, a light fill tinted by z/x/y
with a darker one-pixel grid line on the top and left edges, so neighbouring tiles differ.
Start: python3 stubs/tile_stub.py --port 8090   (the viewer reads OSM_TILE_SERVER, default
http://127.0.0.1:8090)
"""
import argparse
import re
import struct
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
ap.add_argument("--port", type=int, default=8090)
args = ap.parse_args()
SIZE = 256


def chunk(kind, data):
    return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))


def tile_png(z, x, y):
    fill = bytes((200 + (x * 7) % 40, 200 + (y * 11) % 40, 200 + (z * 13) % 40))
    line = bytes((120, 120, 120))
    grid_row = b"\x00" + line * SIZE
    row = b"\x00" + line + fill * (SIZE - 1)
    raw = grid_row + row * (SIZE - 1)
    return (b"\x89PNG\r\n\x1a\n"
            + chunk(b"IHDR", struct.pack(">IIBBBBB", SIZE, SIZE, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw))
            + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        m = re.fullmatch(r"/(\d+)/(\d+)/(\d+)\.png", self.path)
        if not m:
            self.send_response(404)
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        body = tile_png(*map(int, m.groups()))
        self.send_response(200)
        self.send_header("Content-Type", "image/png")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
