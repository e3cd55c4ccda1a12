/*
 * Moves mail between a POP3 mailbox and the helpdesk_mail table, and sends outgoing mail over
 * SMTP. Server names and credentials come from appSettings through Helper.GetWebconfig.
 */
using System;
using System.Net.Mail;
using Book.DAL;
using Book.Model;
using MailKit.Net.Pop3;
using MailKit.Security;

namespace Book.BLL
{
    public static class MOService
    {
        public static void GetEmail(DateTime dt)
        {
            using (Pop3Client client = new Pop3Client())
            {
                client.Connect(Helper.GetWebconfig("pop3_server"), 110, SecureSocketOptions.None);
                client.Authenticate(Helper.GetWebconfig("pop3_user"), Helper.GetWebconfig("pop3_password"));
                // Indices stay valid while deleting, because POP3 only marks messages during the
                // session.
                for (int i = 0; i < client.Count; i++)
                {
                    var msg = client.GetMessage(i);
                    // Prefers the plain-text body and falls back to HTML. The stored time is the
                    // caller's dt, not the message's own date.
                    MailDAL.Add(new Mail { mailfrom = msg.From.ToString(), subject = msg.Subject, body = msg.TextBody ?? msg.HtmlBody, receivetime = dt });
                    client.DeleteMessage(i);
                }
                // Passing true sends QUIT, which is when the server actually removes the marked
                // messages.
                client.Disconnect(true);
            }
        }

        public static void Sendmail(string sendto, string subject, string cc, string bcc, string body)
        {
            MailMessage msg = new MailMessage(Helper.GetWebconfig("mail_from"), sendto, subject, body);
            // Only a non-empty string adds a CC or BCC recipient.
            if (cc != "") msg.CC.Add(cc);
            if (bcc != "") msg.Bcc.Add(bcc);
            new SmtpClient(Helper.GetWebconfig("smtp_server")).Send(msg);
        }
    }
}
