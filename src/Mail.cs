/*
 * Field-only record for one received message, matching a helpdesk_mail row.
 */
using System;

namespace Book.Model
{
    public class Mail
    {
        public string mailfrom, subject, body;
        public DateTime receivetime;
    }
}
