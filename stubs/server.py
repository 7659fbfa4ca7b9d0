#!/usr/bin/env python3
"""Stand-in for the outside servers of both programs; not the real services.

One program, standard library only. HTTP on port 80 answers for update.example (update
server), tb.updates.example and localhost/tbbox (Tiebabox server: a sign-in service, plain
stand-in), tieba.baidu.com and tb.himg.baidu.com (Tieba server); the push socket of
ws.smartgslb.com listens on port 11233. State lives in memory, seeded from seed.json.

    python3 stubs/server.py --update-root DIR [--seed stubs/seed.json]
"""
import argparse, base64, hashlib, html, json, os, random, socket, string, struct, threading, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote, urlsplit

ap = argparse.ArgumentParser()
ap.add_argument("--update-root", required=True)
ap.add_argument("--seed", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "seed.json"))
ap.add_argument("--http-port", type=int, default=80)
ap.add_argument("--ws-port", type=int, default=11233)
args = ap.parse_args()
state = json.load(open(args.seed, encoding="utf-8"))
vcodes, sessions, sockets, lock = {}, {}, [], threading.Lock()


def png(w, h):
    """A blank white placeholder image."""
    rows = b"".join(b"\0" + b"\xff" * (w * 3) for _ in range(h))
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


def user_by(key, value):
    return next((u for u in state["users"] if u[key] == value), None)


def thread(tid):
    return next((t for t in state["threads"] if t["tid"] == tid), None)


def update_list():
    root, out = os.path.abspath(args.update_root), []
    for d, dirs, files in os.walk(root):
        for name in sorted(dirs) + sorted(files):
            full = os.path.join(d, name)
            rel = os.path.relpath(full, root).replace(os.sep, "/")
            item = {"type": 0, "uploadname": os.sep + rel.replace("/", os.sep), "md5": "", "dl": ""}
            if os.path.isfile(full):
                item.update(type=1, md5=hashlib.md5(open(full, "rb").read()).hexdigest(),
                            dl="http://update.example/client/dl/" + quote(rel))
            out.append(item)
    return out


def new_vcode():
    code = "".join(random.choice(string.ascii_lowercase) for _ in range(4))
    md5 = hashlib.md5((code + str(random.random())).encode()).hexdigest()
    vcodes[md5] = code
    print("vcode for login:", code, flush=True)
    return {"need_vcode": "1", "vcode_md5": md5, "vcode_pic_url": "http://tieba.baidu.com/c/s/vcode?md5=" + md5}


def right_vcode(q):
    return bool(q.get("vcode")) and vcodes.get(q.get("vcode_md5")) == q.get("vcode")


def tieba(path, q, u):
    if path == "/c/s/login":
        user = user_by("name", q.get("un"))
        if user and user["need_vcode"] and not right_vcode(q):
            return {"error_code": "5", "error_msg": "请输入验证码", "anti": new_vcode()}
        if not user or user["password"] != q.get("passwd"):
            return {"error_code": "1", "error_msg": "用户名或密码错误"}
        vcodes.pop(q.get("vcode_md5"), None)
        return {"error_code": "0", "user": {"BDUSS": user["bduss"], "name": user["name"]}}
    if path == "/c/s/checkvcode":
        return "0" if right_vcode(q) else "1"
    if u is None:
        return {"error_code": "1", "error_msg": "未登录"}
    if path == "/c/u/user/profile":
        n = u["name"]
        info = dict((k, u[k]) for k in ("name", "portrait", "phone", "email", "age", "sex", "concern",
                                         "birthplace", "place", "intro"))
        info["fans_num"] = str(len(u["fans"]))
        info["post_num"] = str(sum(p["author"] == n for p in state["posts"]))
        info["tb_num"] = str(len(set(t["fname"] for t in state["threads"] if t["author"] == n)))
        return {"error_code": "0", "user": info}
    if path == "/c/u/feed/atme":
        at = [p for p in state["posts"] if "@" + u["name"] in p["content"] and thread(p["tid"])]
        return {"error_code": "0", "at_list": [
            {"user": p["author"], "title": thread(p["tid"])["title"], "content": p["content"], "time": p["time"],
             "fname": thread(p["tid"])["fname"], "tid": p["tid"], "pid": p["pid"]} for p in reversed(at)]}
    if path == "/c/u/fans":
        fans = [user_by("name", n) for n in u["fans"]]
        return {"error_code": "0", "user_list": [
            {"name": f["name"], "portrait": f["portrait"], "tag": f["tag"]} for f in fans if f]}
    if path == "/c/u/feed/good":
        return {"error_code": "0", "thread_list": [t for t in state["threads"]
                                                   if t["author"] == u["name"] and t["good_by"]]}
    if path == "/c/u/feed/delete":
        return {"error_code": "0", "delete_list": [d for d in state["deleted"]
                                                   if d["user"] == u["name"] and d["type"] == q.get("type")]}
    if path == "/c/u/feed/mypost":
        if q.get("type") == "thread":
            items = [t for t in state["threads"] if t["author"] == u["name"]]
        else:
            items = [dict(thread(p["tid"]), pid=p["pid"], content=p["content"]) for p in state["posts"]
                     if p["author"] == u["name"] and thread(p["tid"])]
        return {"error_code": "0", "post_list": list(reversed(items))}
    if path == "/c/c/post/add":
        t = thread(int(q.get("tid") or 0))
        if not t or not q.get("content"):
            return {"error_code": "1", "error_msg": "贴子不存在或内容为空"}
        with lock:
            pid = max(p["pid"] for p in state["posts"]) + 1
            state["posts"].append({"pid": pid, "tid": t["tid"], "author": u["name"], "content": q["content"],
                                   "time": "刚刚", "quote_id": q.get("quote_id", "")})
        return {"error_code": "0", "pid": pid}
    return None


def ws_send(conn, text):
    data = text.encode()
    head = struct.pack(">BB", 0x81, len(data)) if len(data) < 126 else struct.pack(">BBH", 0x81, 126, len(data))
    conn.sendall(head + data)


def push(msg):
    with lock:
        for conn in list(sockets):
            try:
                ws_send(conn, json.dumps(msg, ensure_ascii=False))
            except OSError:
                sockets.remove(conn)
    return str(len(sockets))


def ws_client(conn):
    req = b""
    while b"\r\n\r\n" not in req:
        chunk = conn.recv(4096)
        if not chunk:
            return conn.close()
        req += chunk
    key = next(l.split(":", 1)[1].strip() for l in req.decode().split("\r\n") if l.lower().startswith("sec-websocket-key"))
    accept = base64.b64encode(hashlib.sha1((key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11").encode()).digest()).decode()
    conn.sendall(("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                  "Sec-WebSocket-Accept: " + accept + "\r\n\r\n").encode())
    with lock:
        sockets.append(conn)
    try:
        while True:
            head = conn.recv(2)
            if len(head) < 2 or head[0] & 0x0F == 8:
                break
            n = head[1] & 0x7F
            n = struct.unpack(">H", conn.recv(2))[0] if n == 126 else struct.unpack(">Q", conn.recv(8))[0] if n == 127 else n
            mask, body = conn.recv(4), b""
            while len(body) < n:
                body += conn.recv(n - len(body))
            if head[0] & 0x0F == 9:
                conn.sendall(bytes([0x8A, n]) + bytes(b ^ mask[i % 4] for i, b in enumerate(body)))
    except OSError:
        pass
    with lock:
        if conn in sockets:
            sockets.remove(conn)
    conn.close()


def ws_server():
    srv = socket.create_server(("0.0.0.0", args.ws_port), reuse_port=False)
    while True:
        conn, _ = srv.accept()
        threading.Thread(target=ws_client, args=(conn,), daemon=True).start()


LOGIN_PAGE = """<html><head><meta charset="utf-8"><title>登录贴吧盒子</title></head><body>
<form action="login.php" method="get">用户名 <input name="un"> 密码 <input name="pw" type="password">
<input type="submit" value="登录"></form>%s</body></html>"""


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, body, ctype="text/plain; charset=utf-8", code=200):
        if isinstance(body, (dict, list)):
            body, ctype = json.dumps(body, ensure_ascii=False), "application/json; charset=utf-8"
        body = body.encode() if isinstance(body, str) else body
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        n = int(self.headers.get("Content-Length") or 0)
        self.do_GET(self.rfile.read(n).decode())

    def do_GET(self, form=""):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query + "&" + form).items()}
        path = url.path
        if path == "/client/update.php":
            return self.reply(update_list())
        if path.startswith("/client/dl/"):
            full = os.path.join(os.path.abspath(args.update_root), unquote(path[len("/client/dl/"):]))
            if os.path.isfile(full) and os.path.abspath(full).startswith(os.path.abspath(args.update_root)):
                return self.reply(open(full, "rb").read(), "application/octet-stream")
            return self.reply("not found", code=404)
        if path == "/client/socketsend.php":
            if q.get("type") == "send":
                return self.reply(push({"title": q.get("title", ""), "content": q.get("content", ""),
                                        "link": q.get("link", "")}))
            return self.reply("tbpc")
        if path == "/tbbox/client/islogin.php":
            return self.reply(sessions.get(q.get("cs"), ""))
        if path == "/tbbox/client/login.php":
            if "un" not in q:
                return self.reply(LOGIN_PAGE % "", "text/html; charset=utf-8")
            if {"un": q["un"], "pw": q.get("pw")} not in state["tiebabox"]:
                return self.reply(LOGIN_PAGE % "<p>用户名或密码错误</p>", "text/html; charset=utf-8")
            cs = hashlib.md5((q["un"] + str(random.random())).encode()).hexdigest()
            sessions[cs] = q["un"]
            return self.reply("<html><body><script>window.external.web_tb_callback(%s, %s);</script></body></html>"
                              % (json.dumps(q["un"]), json.dumps(cs)), "text/html; charset=utf-8")
        if path.startswith("/sys/portraitn/item/") or path == "/c/s/vcode":
            return self.reply(png(80, 80) if path.startswith("/sys") else png(100, 40), "image/png")
        t = path.startswith("/p/") and path[3:].isdigit() and thread(int(path[3:]))
        if t:
            posts = "".join("<p>%s：%s</p>" % (html.escape(p["author"]), html.escape(p["content"]))
                            for p in state["posts"] if p["tid"] == t["tid"])
            return self.reply("<html><head><meta charset='utf-8'></head><body><h1>%s</h1>%s</body></html>"
                              % (html.escape(t["title"]), posts), "text/html; charset=utf-8")
        if path == "/home/main" and user_by("name", q.get("un")):
            return self.reply("<html><head><meta charset='utf-8'></head><body><h1>%s</h1></body></html>"
                              % html.escape(q["un"]), "text/html; charset=utf-8")
        answer = tieba(path, q, user_by("bduss", q.get("BDUSS")))
        if answer is None:
            return self.reply("not found", code=404)
        self.reply(answer)

    def log_message(self, fmt, *a):
        pass


threading.Thread(target=ws_server, daemon=True).start()
print("stand-in serving HTTP on %d, socket on %d, update root %s" % (args.http_port, args.ws_port, args.update_root),
      flush=True)
ThreadingHTTPServer(("0.0.0.0", args.http_port), Handler).serve_forever()
