/*
 * Decides whether this machine is licensed by decrypting a stored license key and comparing the
 * result with the Windows product id. SetKey writes the key to two registry locations.
 * IsRegistered reads them back in the same order, preferring the per-user software key and falling
 * back to the application's user data registry. Any failure while reading, decoding or decrypting
 * shows a message box and yields false.
 */
using System;
using Microsoft.Win32;

using System.Windows.Forms;
using System.Text;
using Blowfish_NET;


namespace DorriLix
{
    class License
    {
        /// <summary>
        /// Reads the Windows ProductId from the local machine registry; when that value is absent,
        /// the given default string is returned instead.
        /// </summary>
        public static string WinSerial
        {
            get
            {
                return (string)Microsoft.Win32.Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                "ProductId",
                "08642-ALX-135796-00000");
            }
        }


        public static bool IsRegistered
        {
            get
            {
                try
                {
                    string key = "";
                    RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\FenneRexSTA\\FenneRexCAD Stand alone version\\4.0.3");
                    if (reg != null)
                        key = (string)reg.GetValue("LicKey", "");
                    // An empty or missing value in the per-user key falls through to the
                    // application store.
                    if (key == "")
                        key = (string)Application.UserAppDataRegistry.GetValue("LicKey", "");
                    byte[] encryptMessage = Convert.FromBase64String(key);
                    String s = "LICENSE_CIPHER_KEY_PLACEHOLDER";
                    byte[] b = Encoding.ASCII.GetBytes(s);
                    BlowfishECB cipher = new BlowfishECB(b, 0, b.Length);
                    byte[] buffer = new byte[1024];
                    int decryptByteLength = cipher.Decrypt(encryptMessage, 0, buffer, 0, encryptMessage.Length);
                    string decryptedMessage = Encoding.ASCII.GetString(buffer, 0, decryptByteLength);
                    // Trailing zero bytes left over from block padding are stripped before the
                    // exact, case-sensitive comparison.
                    decryptedMessage = decryptedMessage.TrimEnd('\0');

                    bool b1 = ( decryptedMessage == WinSerial) ;
                    return b1;
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.ToString());
                    return false;
                }
            }
        }

        public static void SetKey(string key)
        {
            // The per-user key is written only when it already exists, since OpenSubKey does not
            // create it; the application store is always written.
            RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\FenneRexSTA\\FenneRexCAD Stand alone version\\4.0.3", true);
            if (reg != null)
                reg.SetValue("LicKey", key);
            Application.UserAppDataRegistry.SetValue("LicKey", key);
        }

    }
}
