# Stand-in for the sign-in service that WordsController.CreateQuavomexToken posts to: POST /api/auth/build
# with JSON {"user", "idUser", "company", "system", "key"} answers, as plain text, an unsigned token
# (JWT layout, alg "none") whose payload holds the posted user, idUser, company and system and the time
# it was built; a post missing one of those four answers 400.  Run: auth.py [port]  (default 8092)
import base64, json, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

def b64(obj):
    return base64.urlsafe_b64encode(json.dumps(obj, ensure_ascii=False).encode('utf-8')).rstrip(b'=').decode()

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path.rstrip('/') != '/api/auth/build':
            return self.answer(404, '')
        try:
            posted = json.loads(self.rfile.read(int(self.headers.get('Content-Length') or 0)) or b'{}')
        except ValueError:
            posted = {}
        fields = ('user', 'idUser', 'company', 'system')
        if not isinstance(posted, dict) or not all(posted.get(k) for k in fields):
            return self.answer(400, 'user, idUser, company and system are required')
        payload = {k: posted[k] for k in fields}
        payload['iat'] = int(time.time())
        self.answer(200, b64({'alg': 'none', 'typ': 'JWT'}) + '.' + b64(payload) + '.')

    def answer(self, status, text):
        body = text.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/plain; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8092), Handler).serve_forever()
