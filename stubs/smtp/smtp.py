# Stand-in for the mail server that EmailManager (MailKit) sends through: SMTP on 127.0.0.1:587,
# AUTH PLAIN/LOGIN without TLS, accepting only the logins that the config names (each FromEmail*
# key with its PasswordEmail* key), and keeping each message as a .eml file in the mail folder.
# Run with Debian's python3 and python3-aiosmtpd:  smtp.py <Web.config> <mail folder> [port]
import asyncio, logging, os, sys, time, warnings, xml.etree.ElementTree as ET
from aiosmtpd.smtp import SMTP, AuthResult

config, folder = sys.argv[1], sys.argv[2]
port = int(sys.argv[3]) if len(sys.argv) > 3 else 587
settings = {a.get('key'): a.get('value') for a in ET.parse(config).getroot().iter('add') if a.get('key')}
logins = {settings[k]: settings.get('PasswordEmail' + k[len('FromEmail'):])
          for k in settings if k.startswith('FromEmail')}

def authenticator(server, session, envelope, mechanism, auth_data):
    login, password = auth_data.login.decode(), auth_data.password.decode()
    return AuthResult(success=login in logins and logins[login] == password, handled=False, auth_data=auth_data)

class Keep:
    count = 0

    async def handle_DATA(self, server, session, envelope):
        Keep.count += 1
        name = os.path.join(folder, time.strftime('%Y%m%d-%H%M%S') + '-%d-%06d.eml' % (os.getpid(), Keep.count))
        head = 'X-Auth-Login: %s\r\nX-Envelope-From: %s\r\nX-Envelope-To: %s\r\n' % (
            session.auth_data.login.decode(), envelope.mail_from, ', '.join(envelope.rcpt_tos))
        with open(name + '.part', 'wb') as f:
            f.write(head.encode() + envelope.original_content)
        os.rename(name + '.part', name)
        return '250 OK'

async def main():
    # AUTH without TLS is what this stand-in is for: no warning about it on each connection.
    warnings.simplefilter('ignore')
    logging.getLogger('mail.log').setLevel(logging.ERROR)
    os.makedirs(folder, exist_ok=True)
    smtp = lambda: SMTP(Keep(), hostname='localhost', authenticator=authenticator,
                        auth_required=True, auth_require_tls=False)
    server = await asyncio.get_running_loop().create_server(smtp, '127.0.0.1', port)
    await server.serve_forever()

asyncio.run(main())
