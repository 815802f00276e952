# Stand-in for the ViaCEP service that BuscaCEPController calls: GET /ws/{cep}/json/ answers the CEP's
# address in ViaCEP's shape from ceps.tsv beside this file, {"erro": true} for a CEP it doesn't hold,
# and 400 for a CEP that isn't 8 digits, as ViaCEP does.  Run: viacep.py [port]  (default 8091)
import csv, json, os, re, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'ceps.tsv'), encoding='utf-8') as f:
    ceps = {r['cep']: r for r in csv.DictReader(f, delimiter='\t')}

class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        m = re.fullmatch(r'/ws/([^/]*)/json/?', self.path)
        if not m:
            return self.answer(404, b'')
        if not re.fullmatch(r'\d{8}', m.group(1)):
            return self.answer(400, b'')
        r = ceps.get(m.group(1))
        body = dict(r, cep=r['cep'][:5] + '-' + r['cep'][5:], complemento='') if r else {'erro': True}
        self.answer(200, json.dumps(body, ensure_ascii=False).encode('utf-8'))

    def answer(self, status, body):
        self.send_response(status)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8091), Handler).serve_forever()
