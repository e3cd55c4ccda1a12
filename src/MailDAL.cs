/*
 * Writes one Mail object into the helpdesk_mail table.
 */
using System.Data.SqlClient;
using Book.Model;

namespace Book.DAL
{
    public static class MailDAL
    {
        public static void Add(Mail mail)
        {
            // The connection string is read from another config file whose path is stored under
            // helpdesk_webconfig. A new connection is opened and disposed on each call.
            using (SqlConnection cn = new SqlConnection(Helper.GetConn(Helper.GetWebconfig("helpdesk_webconfig"))))
            {
                // Named parameters carry the values, so the text of the message is never spliced
                // into the SQL.
                SqlCommand cmd = new SqlCommand("insert into helpdesk_mail(mailfrom,subject,body,receivetime) values(@mailfrom,@subject,@body,@receivetime)", cn);
                cmd.Parameters.AddWithValue("@mailfrom", mail.mailfrom);
                cmd.Parameters.AddWithValue("@subject", mail.subject);
                cmd.Parameters.AddWithValue("@body", mail.body);
                cmd.Parameters.AddWithValue("@receivetime", mail.receivetime);
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
