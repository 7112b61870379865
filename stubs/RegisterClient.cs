// Stand-in for the licence client (namespace regsiter): its licence server cannot be had, so
// every check refuses. Nothing here can make it accept.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace regsiter
{
    /// <summary>
    /// Licence client: always answers unlicensed.
    /// </summary>
    public class RegisterClient
    {
        private const string Refusal = "软件未授权：无法连接授权服务器，请先注册授权。";
        private readonly string product;

        public RegisterClient(string product)
        {
            this.product = product;
        }

        /// <summary>
        /// Online licence check: always false.
        /// </summary>
        public bool CheckKeyOnline(out string msg)
        {
            msg = Refusal + "(" + product + ")";
            return false;
        }

        /// <summary>
        /// Licence state: 2 (unlicensed, with its message), never 3 (registered).
        /// </summary>
        public int CheckState(out string msg)
        {
            msg = Refusal + "(" + product + ")";
            return 2;
        }

        /// <summary>
        /// Registration request: always refused.
        /// </summary>
        public bool RegisterServer(string machineCode, string mac, string userName, string url, string contact, string qq, string phone, string mail, out string msg)
        {
            msg = "申请授权失败：" + Refusal;
            return false;
        }
    }

    /// <summary>
    /// Machine information for the licence request.
    /// </summary>
    public class ClientFunction
    {
        /// <summary>
        /// "mac|code": this machine's first MAC address and a machine code made from it.
        /// </summary>
        public string GetMAC()
        {
            string mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault(a => a.Length > 0) ?? string.Empty;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(mac + Environment.MachineName));
                return mac + "|" + BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
            }
        }
    }
}
