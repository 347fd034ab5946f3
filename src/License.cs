using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Licensing
{
    /// <summary>
    /// The licence of this copy. An activation code is made for one machine code and carries its
    /// expiry date: "yyyyMMdd-" and the first twelve hex digits of SHA-256 over the machine code and
    /// that date. Only a code stored under HKEY_LOCAL_MACHINE\Software\LanteTix that checks against
    /// this machine makes the licence valid.
    /// </summary>
    public class License
    {
        private const string KeyPath = @"Software\LanteTix";
        private const string ValueName = "ActivationCode";
        private DateTime expireDate;

        public bool ValidLicense { get; private set; }

        public License()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath))
                ValidLicense = Check(key == null ? null : key.GetValue(ValueName) as string);
        }

        /// <summary>A short code of this computer's name, e.g. "3F2A-91C0", to send in for a code.</summary>
        public static string GetMachineCode()
        {
            string hex = Hash(Environment.MachineName);
            return hex.Substring(0, 4) + "-" + hex.Substring(4, 4);
        }

        public int RemainingDays()
        {
            return (expireDate - DateTime.Today).Days;
        }

        public string ExpireDateString()
        {
            return expireDate.ToShortDateString();
        }

        /// <summary>Stores the code under HKLM when it checks against this machine.</summary>
        public bool Activate(string code)
        {
            if (!Check(code))
                return false;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
                key.SetValue(ValueName, code.Trim());
            ValidLicense = true;
            return true;
        }

        private bool Check(string code)
        {
            string[] parts = (code ?? "").Trim().Split('-');
            DateTime date;
            if (parts.Length != 2 || !DateTime.TryParseExact(parts[0], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                || !string.Equals(parts[1], Hash(GetMachineCode() + parts[0]).Substring(0, 12), StringComparison.OrdinalIgnoreCase))
                return false;
            expireDate = date;
            return true;
        }

        private static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }
    }
}
