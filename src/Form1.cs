/*
 * Runs one unattended pass when the form loads: fetches email through MOService, then sends at
 * most one disk-space alert per day, and closes itself. The once-a-day check keeps its state on
 * disk as a folder named by date under C:\helpdesk_service; yesterday's folder is removed and
 * today's is created only after the alert step finishes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Book.BLL;
using Book.DAL;
using Book.Model;

namespace MonitorEmail_PopSmtp
{
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {                
                // One timestamp feeds both calls, so mail fetching and the date-folder names agree
                // even if the run crosses midnight.
                DateTime timenow = DateTime.Now;
                MOService.GetEmail(timenow);
                ChkDisk(timenow);
            }
            catch (Exception ex)
            { 
                 Helper.WriteLog(ex.ToString()); 
            }
            finally
            {
                // Closing in finally ends the form after every run, including one where either
                // step threw.
                this.Close();
            }
        }

        public void ChkDisk(DateTime dt) {
            //已过日期文件夹是否在硬盘中，在则清掉
            string lastday = dt.AddDays(-1).ToString("yyyy-MM-dd");
            string today = dt.ToString("yyyy-MM-dd");

            string lastfolder = @"C:\helpdesk_service\" + lastday;
            string thisfolder = @"C:\helpdesk_service\" + today;

            if (System.IO.Directory.Exists(lastfolder))
            {
                try
                {
                    System.IO.Directory.Delete(lastfolder);
                }
                catch (Exception ex)
                {
                    Helper.WriteLog(ex.ToString());
                }
            }

            // Today's folder acts as the marker; if anything before its creation throws, it stays
            // absent and the check repeats on the next launch.
            if (System.IO.Directory.Exists(thisfolder) == false)//今天还未查询过磁盘空间
            { 
                try
                {
                    string cnstr = Helper.GetConn(Helper.GetWebconfig("helpdesk_webconfig"));
                    string sql = "select  friendname,ip from helpdesk_svr where isalert=1";

                    string path_senddisk = Helper.GetWebconfig("helpdesk_webconfig").Replace("web.config", "App_Data\\diskalert_sendto.txt");
                    string disksendto = System.IO.File.ReadAllText(path_senddisk);
                    // Returning here skips creating today's folder, so the recipient file is
                    // re-read on every later run.
                    if (disksendto == "") return;//不需要发邮件

                    SqlDataAdapter da = new SqlDataAdapter(sql, cnstr);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    StringBuilder str_body = new StringBuilder();
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Each alerting server adds one sentence with no separator, so two rows
                        // give one unbroken line.
                        str_body.Append("机器名为" + dr["friendname"] + "(ip为" + dr["ip"] + ")的磁盘空间不足，请及时清理");

                    }
                    // With no rows flagged isalert=1, no mail is sent, but today's folder is still
                    // created.
                    if (str_body.ToString() != "") {
                        MOService.Sendmail(disksendto, "磁盘空间不足", "", "", str_body.ToString());
                    }
                    System.IO.Directory.CreateDirectory(thisfolder);
                }
                catch (Exception ex) {
                    Helper.WriteLog(ex.ToString()); 
                }
            }
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }
    }
}
