/*
 * Reads an SMTP host and sender address from appSettings and sends one message through SmtpClient.
 * SmtpConfig.Create copies the SmtpServer and SmtpSender keys into an SmtpSetting. Send takes such
 * values as plain strings, splits an optional port off the server, and disposes the message and
 * the client after sending.
 */
using System;
using System.Configuration;
using System.Net.Mail;
using System.Text;

namespace CYREREL_Common
{
    /// <summary>
    /// 邮件服务器设置
    /// </summary>
    public class SmtpSetting
    {
        /// <summary>
        /// 服务器(主机或 主机:端口)
        /// </summary>
        public string Server { get; set; }
        /// <summary>
        /// 发件人地址
        /// </summary>
        public string Sender { get; set; }
    }

    /// <summary>
    /// 邮件配置：读取web.config的appSettings(SmtpServer,SmtpSender)
    /// </summary>
    public class SmtpConfig
    {
        public SmtpSetting SmtpSetting { get; private set; }

        public static SmtpConfig Create()
        {
            SmtpConfig config = new SmtpConfig();
            // A missing key leaves Server or Sender null, and nothing here checks for that. The
            // error only appears later, for example when Send calls Split on a null server.
            config.SmtpSetting = new SmtpSetting
            {
                Server = ConfigurationManager.AppSettings["SmtpServer"],
                Sender = ConfigurationManager.AppSettings["SmtpSender"]
            };
            return config;
        }
    }

    /// <summary>
    /// 发送邮件
    /// </summary>
    public static class MailSender
    {
        public static void Send(string server, string sender, string recipient, string subject, string body, bool isBodyHtml, Encoding encoding, bool isAuthentication)
        {
            using (MailMessage message = new MailMessage(sender, recipient, subject, body))
            {
                message.IsBodyHtml = isBodyHtml;
                message.BodyEncoding = encoding;
                message.SubjectEncoding = encoding;
                // "host:587" splits into the host and port 587, and a server with no colon uses
                // port 25. A non-numeric port makes int.Parse throw FormatException, and anything
                // after a second colon is ignored.
                string[] hostPort = server.Split(':');
                using (SmtpClient client = new SmtpClient(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 25))
                    client.Send(message);
            }
        }
    }
}
