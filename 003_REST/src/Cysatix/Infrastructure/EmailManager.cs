/*
 * Sends mail over SMTP with MailKit through three overloads that share one flow: build a
 * MimeMessage, split recipient strings into addresses, set the body, then connect, authenticate,
 * send and disconnect. The host always comes from the HostEmail app setting and the port is fixed
 * at 587. The sender and password come from app settings, except in the overload that takes them
 * as arguments. No exception leaves any overload: each returns a Retorno with resultado true and a
 * fixed confirmation text, or false and the exception's message.
 */
using Entities.Email;
using MailKit.Net.Smtp;
using MimeKit;
using System.Configuration;
using System.Linq;

namespace REST.Cysatix.Infrastructure
{
    public static class EmailManager
    {
        /// <summary>
        /// Sends to the to list and an optional cc list from the configured sender account, with a
        /// text or HTML body.
        /// </summary>
        public static Retorno Send(string to, string cc, string subject, string body, bool isHtml = false)
        {
            Retorno retorno = new Retorno();

            try
            {
                MimeMessage mensagem = new MimeMessage();
                mensagem.Subject = subject;
                mensagem.From.Add(new MailboxAddress("Central de Midia", ConfigurationManager.AppSettings["FromEmail"]));

                var tipoCaracter = ',';
                if (to.Contains(';'))
                {
                    tipoCaracter = ';';
                }

                // Every piece becomes a mailbox whose display name equals its address, and empty
                // pieces are not filtered here. A null to throws at the Contains check above and
                // ends in the catch as a failed Retorno.
                foreach (var tos in to.Split(tipoCaracter))
                {
                    mensagem.To.Add(new MailboxAddress(tos.Trim(), tos.Trim()));
                }

                // Cc is optional. Null skips it, and empty pieces, such as the one after a
                // trailing separator, are dropped.
                if (cc != null)
                {
                    tipoCaracter = ',';
                    if (cc.Contains(';'))
                    {
                        tipoCaracter = ';';
                    }
                    foreach (var ccs in cc.Split(tipoCaracter))
                    {
                        if (!string.IsNullOrEmpty(ccs))
                        {
                            mensagem.Cc.Add(new MailboxAddress(ccs.Trim(), ccs.Trim()));
                        }
                    }
                }

                var corpoEmail = new BodyBuilder();
                // Only one body part is set; the other stays empty.
                if (isHtml)
                {
                    corpoEmail.HtmlBody = body;
                }
                else
                {
                    corpoEmail.TextBody = body;
                }

                mensagem.Body = corpoEmail.ToMessageBody();
                using (var smtpClient = new SmtpClient())
                {
                    // Connects without implicit TLS, on the submission port 587.
                    smtpClient.Connect(ConfigurationManager.AppSettings["HostEmail"], 587, false);

                    // This must run after Connect, once the server's mechanisms are known, and
                    // before Authenticate. It keeps Authenticate from choosing OAuth2 and treating
                    // the password as a token.
                    smtpClient.AuthenticationMechanisms.Remove("XOAUTH2");

                    smtpClient.Authenticate(ConfigurationManager.AppSettings["FromEmail"], ConfigurationManager.AppSettings["PasswordEmail"]);

                    smtpClient.Send(mensagem);
                    // Sends QUIT before the using block disposes the client.
                    smtpClient.Disconnect(true);
                }

                retorno.resultado = true;
                retorno.mensagem = "Solicitação Enviada!";

                return retorno;
            }
            catch (System.Exception erro)
            {
                // Any failure, from address parsing to SMTP, is reported through mensagem rather
                // than thrown, so callers must check resultado.
                retorno.resultado = false;
                retorno.mensagem = erro.Message;

                return retorno;
            }
        }

        /// <summary>
        /// Follows the same flow, but the caller's from and password serve as both the sender
        /// address and the SMTP login, and a bcc list is also accepted. The host is still read from
        /// HostEmail.
        /// </summary>
        public static Retorno Send(string from, string password, string to, string cc, string bcc, string subject, string body, bool isHtml = false)
        {
            Retorno retorno = new Retorno();

            try
            {
                MimeMessage mensagem = new MimeMessage();
                mensagem.Subject = subject;
                mensagem.From.Add(new MailboxAddress("Central de Midia", from));

                var tipoCaracter = ',';
                if (to.Contains(';'))
                {
                    tipoCaracter = ';';
                }

                foreach (var tos in to.Split(tipoCaracter))
                {
                    mensagem.To.Add(new MailboxAddress(tos.Trim(), tos.Trim()));
                }

                if (cc != null)
                {
                    tipoCaracter = ',';
                    if (cc.Contains(';'))
                    {
                        tipoCaracter = ';';
                    }
                    foreach (var ccs in cc.Split(tipoCaracter))
                    {
                        if (!string.IsNullOrEmpty(ccs))
                        {
                            mensagem.Cc.Add(new MailboxAddress(ccs.Trim(), ccs.Trim()));
                        }
                    }
                }

                // Bcc follows the cc rules: null skips it and empty pieces are dropped.
                if (bcc != null)
                {
                    tipoCaracter = ',';
                    if (bcc.Contains(';'))
                    {
                        tipoCaracter = ';';
                    }
                    foreach (var bccs in bcc.Split(tipoCaracter))
                    {
                        if (!string.IsNullOrEmpty(bccs))
                        {
                            mensagem.Bcc.Add(new MailboxAddress(bccs.Trim(), bccs.Trim()));
                        }
                    }
                }

                var corpoEmail = new BodyBuilder();
                if (isHtml)
                {
                    corpoEmail.HtmlBody = body;
                }
                else
                {
                    corpoEmail.TextBody = body;
                }

                mensagem.Body = corpoEmail.ToMessageBody();
                using (var smtpClient = new SmtpClient())
                {
                    smtpClient.Connect(ConfigurationManager.AppSettings["HostEmail"], 587, false);

                    smtpClient.AuthenticationMechanisms.Remove("XOAUTH2");

                    smtpClient.Authenticate(from, password);

                    smtpClient.Send(mensagem);
                    smtpClient.Disconnect(true);
                }

                retorno.resultado = true;
                retorno.mensagem = "Solicitação Enviada!";

                return retorno;
            }
            catch (System.Exception erro)
            {
                retorno.resultado = false;
                retorno.mensagem = erro.Message;

                return retorno;
            }
        }

        /// <summary>
        /// Sends a plain-text message with byte-array attachments to the to list only, from the
        /// configured account, with no cc and no HTML option.
        /// </summary>
        public static Retorno Send(string to, string subject, string body, System.Collections.Generic.IEnumerable<byte[]> attachment)
        {
            Retorno retorno = new Retorno();

            try
            {
                MimeMessage mensagem = new MimeMessage();
                mensagem.Subject = subject;
                mensagem.From.Add(new MailboxAddress("Central de Midia", ConfigurationManager.AppSettings["FromEmail"]));

                var tipoCaracter = ',';
                if (to.Contains(';'))
                {
                    tipoCaracter = ';';
                }

                foreach (var tos in to.Split(tipoCaracter))
                {
                    mensagem.To.Add(new MailboxAddress(tos.Trim(), tos.Trim()));
                }

                var corpoEmail = new BodyBuilder();
                corpoEmail.TextBody = body;
                // Attachments are named by position: Anexo_1, Anexo_2 and so on. A null sequence
                // throws in the loop and is reported as a failure; an empty one sends the message
                // without attachments.
                var cont = 0;
                foreach (var doc in attachment)
                {
                    cont++;
                    corpoEmail.Attachments.Add($"Anexo_{cont}", doc);
                }

                mensagem.Body = corpoEmail.ToMessageBody();
                using (var smtpClient = new SmtpClient())
                {
                    smtpClient.Connect(ConfigurationManager.AppSettings["HostEmail"], 587, false);

                    smtpClient.AuthenticationMechanisms.Remove("XOAUTH2");

                    smtpClient.Authenticate(ConfigurationManager.AppSettings["FromEmail"], ConfigurationManager.AppSettings["PasswordEmail"]);

                    smtpClient.Send(mensagem);
                    smtpClient.Disconnect(true);
                }

                retorno.resultado = true;
                retorno.mensagem = "Solicitação Enviada!";

                return retorno;
            }
            catch (System.Exception erro)
            {
                retorno.resultado = false;
                retorno.mensagem = erro.Message;

                return retorno;
            }
        }
    }
}
