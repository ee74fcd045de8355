// Stand-in for UT.Mail (UTMail's message and Send calls), written from the scripts' calls; mail goes out through
// .NET's System.Net.Mail.SmtpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace UT
{
    /// <summary>A message to send: subject, body, recipients and attachments (file paths). Disposing it changes nothing.</summary>
    public class MailMessage : IDisposable
    {
        public string Subject { get; private set; } = "";
        internal string Body { get; private set; } = "";
        internal bool IsBodyHtml { get; private set; }
        internal readonly List<string> To = new List<string>(), Bcc = new List<string>(), Attachments = new List<string>();

        public MailMessage SetSubject(string subject) { Subject = subject ?? ""; return this; }
        public MailMessage SetBody(string body) { Body = body ?? ""; return this; }
        public MailMessage SetBodyHtml(bool isHtml) { IsBodyHtml = isHtml; return this; }
        public MailMessage AddTo(string address) { To.Add(address); return this; }
        public MailMessage AddBcc(string address) { Bcc.Add(address); return this; }
        public MailMessage AddAttachment(string filePath) { Attachments.Add(filePath); return this; }
        public void Dispose() { }
    }

    /// <summary>
    /// Sends a message in the background. The handler is called once, on the thread that called Send when it has a
    /// synchronization context (the player loop's), else on a worker thread. Without a port, the usual SMTP ports are
    /// tried in turn (587 then 25 with SSL, 25 then 587 without).
    /// </summary>
    public static class Mail
    {
        public delegate void ResultHandler(MailMessage message, bool success, string errorMessage);

        public static void Send(MailMessage message, string server, int port, string from, string account, string password, bool ssl, ResultHandler handler)
        {
            Start(message, server, new[] { port }, from, account, password, ssl, handler);
        }
        public static void Send(MailMessage message, string server, int port, string from, string password, bool ssl, ResultHandler handler)
        {
            Start(message, server, new[] { port }, from, from, password, ssl, handler);
        }
        public static void Send(MailMessage message, string server, string from, string account, string password, bool ssl, ResultHandler handler)
        {
            Start(message, server, ssl ? new[] { 587, 25 } : new[] { 25, 587 }, from, account, password, ssl, handler);
        }
        public static void Send(MailMessage message, string server, string from, string password, bool ssl, ResultHandler handler)
        {
            Send(message, server, from, from, password, ssl, handler);
        }

        static void Start(MailMessage message, string server, int[] ports, string from, string account, string password, bool ssl, ResultHandler handler)
        {
            var context = SynchronizationContext.Current;
            void Report(bool ok, string error)
            {
                if (handler == null) return;
                if (context != null) context.Post(_ => handler(message, ok, error), null);
                else handler(message, ok, error);
            }
            System.Net.Mail.MailMessage mail;
            try { mail = Build(message, from); }
            catch (Exception e) { Report(false, e.Message); return; }
            Task.Run(async () =>
            {
                string error = null;
                foreach (int port in ports)
                {
                    try
                    {
                        using (var client = new System.Net.Mail.SmtpClient(server, port) { EnableSsl = ssl, Credentials = new NetworkCredential(account, password) })
                            await client.SendMailAsync(mail).ConfigureAwait(false);
                        error = null;
                        break;
                    }
                    catch (Exception e) { error = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message; }
                }
                mail.Dispose();
                Report(error == null, error);
            });
        }

        /// <summary>Builds the .NET message now, so the caller may dispose its message at once; attachments are opened here.</summary>
        static System.Net.Mail.MailMessage Build(MailMessage message, string from)
        {
            var mail = new System.Net.Mail.MailMessage { From = new System.Net.Mail.MailAddress(from), Subject = message.Subject, Body = message.Body, IsBodyHtml = message.IsBodyHtml };
            try
            {
                foreach (var to in message.To.Where(a => !string.IsNullOrWhiteSpace(a))) mail.To.Add(to);
                foreach (var bcc in message.Bcc.Where(a => !string.IsNullOrWhiteSpace(a))) mail.Bcc.Add(bcc);
                foreach (var path in message.Attachments) mail.Attachments.Add(new System.Net.Mail.Attachment(path));
                return mail;
            }
            catch { mail.Dispose(); throw; }
        }
    }
}
