#!/usr/bin/env python3
"""Stand-in for a type-2 USPD controller's HTTP API (the device itself cannot be had here).

Implements the protocol of src/Pulsar/UspdClientV2.cs on 127.0.0.1:
  POST /session  {"login":..,"password":..} -> 200 {"token":..}; 401 on a wrong login
  PUT|POST /struct  "Authorization: Bearer <token>", JSON body -> 200 and stored in --store;
                 401 without a valid token, 400 if the body is not JSON
  GET  /struct   "Authorization: Bearer <token>" -> 200 with the stored JSON; 401 without a token
Start: python3 stubs/uspd_stub.py --port 4000 --store /tmp/uspd.json [--login root --password root]
"""
import argparse
import json
import secrets
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
ap.add_argument("--port", type=int, default=4000)
ap.add_argument("--store", default="uspd_struct.json", help="file the uploaded structure is kept in")
ap.add_argument("--login", default="root")
ap.add_argument("--password", default="root")
args = ap.parse_args()
tokens = set()


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body=b""):
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def authorized(self):
        auth = self.headers.get("Authorization", "")
        return auth.startswith("Bearer ") and auth[7:] in tokens

    def do_POST(self):
        if self.path == "/session":
            try:
                req = json.loads(self.body())
            except ValueError:
                return self.answer(400)
            if req.get("login") != args.login or req.get("password") != args.password:
                return self.answer(401)
            token = secrets.token_hex(16)
            tokens.add(token)
            return self.answer(200, json.dumps({"token": token}).encode())
        if self.path == "/struct":
            return self.do_PUT()
        self.answer(404)

    def do_PUT(self):
        if self.path != "/struct":
            return self.answer(404)
        data = self.body()
        if not self.authorized():
            return self.answer(401)
        try:
            json.loads(data)
        except ValueError:
            return self.answer(400)
        with open(args.store, "wb") as f:
            f.write(data)
        self.answer(200)

    def do_GET(self):
        if self.path != "/struct":
            return self.answer(404)
        if not self.authorized():
            return self.answer(401)
        try:
            with open(args.store, "rb") as f:
                return self.answer(200, f.read())
        except FileNotFoundError:
            return self.answer(404)


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
