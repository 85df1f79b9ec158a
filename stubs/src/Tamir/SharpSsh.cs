// Stand-in for Tamir.SharpSsh (not served): the members the SFTP upload job calls, handed on to
// SSH.NET's Renci.SshNet.SftpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Tamir.SharpSsh.jsch
{
    /// <summary>Settings shared by every session; a session's own setting wins over these.</summary>
    public class JSch
    {
        private static readonly Dictionary<string, string> s_config = new Dictionary<string, string>();

        public static void setConfig(string a_key, string a_value)
        {
            lock (s_config)
            {
                s_config[a_key] = a_value;
            }
        }

        internal static string getConfig(string a_key)
        {
            lock (s_config)
            {
                string l_value;
                return s_config.TryGetValue(a_key, out l_value) ? l_value : null;
            }
        }
    }

    /// <summary>One SSH connection to a host, carried by an SSH.NET SftpClient.</summary>
    public class Session
    {
        private readonly Dictionary<string, string> m_config = new Dictionary<string, string>();
        private readonly string m_host;
        private readonly string m_user;
        private readonly string m_password;
        private int m_port = 22;
        private SftpClient m_client;

        internal Session(string a_host, string a_user, string a_password)
        {
            m_host = a_host;
            m_user = a_user;
            m_password = a_password;
        }

        /// <summary>How long an SFTP operation may take, in milliseconds; 0 or less waits without limit.</summary>
        internal int OperationTimeout { get; set; }

        internal SftpClient Client
        {
            get { return m_client; }
        }

        internal bool IsConnected
        {
            get { return m_client != null && m_client.IsConnected; }
        }

        public void setConfig(string a_key, string a_value)
        {
            m_config[a_key] = a_value;
        }

        /// <summary>The port connect() uses (22 unless set).</summary>
        public void setPort(int a_port)
        {
            m_port = a_port;
        }

        /// <summary>
        /// Opens the connection. Authentication follows PreferredAuthentications (password and
        /// keyboard-interactive are offered, both answered with the password); the host key is
        /// taken without a check only when StrictHostKeyChecking is "no", as no known-hosts list is kept.
        /// </summary>
        public void connect()
        {
            if (IsConnected) return;
            disconnect();

            string l_preferred = getConfig("PreferredAuthentications") ?? "keyboard-interactive,password";
            List<AuthenticationMethod> l_methods = new List<AuthenticationMethod>();
            foreach (string l_name in l_preferred.Split(','))
            {
                string l_method = l_name.Trim().ToLowerInvariant();
                if (l_method == "password")
                {
                    l_methods.Add(new PasswordAuthenticationMethod(m_user, m_password ?? ""));
                }
                else if (l_method == "keyboard-interactive")
                {
                    KeyboardInteractiveAuthenticationMethod l_interactive = new KeyboardInteractiveAuthenticationMethod(m_user);
                    l_interactive.AuthenticationPrompt += (sender, e) =>
                    {
                        foreach (AuthenticationPrompt l_prompt in e.Prompts)
                        {
                            l_prompt.Response = m_password ?? "";
                        }
                    };
                    l_methods.Add(l_interactive);
                }
            }
            if (l_methods.Count == 0)
            {
                throw new InvalidOperationException("Auth fail: no supported method in PreferredAuthentications \"" + l_preferred + "\".");
            }

            bool l_trustAnyKey = string.Equals(getConfig("StrictHostKeyChecking"), "no", StringComparison.OrdinalIgnoreCase);
            SftpClient l_client = new SftpClient(new ConnectionInfo(m_host, m_port, m_user, l_methods.ToArray()));
            l_client.HostKeyReceived += (sender, e) => { e.CanTrust = l_trustAnyKey; };
            l_client.OperationTimeout = OperationTimeout <= 0 || OperationTimeout == int.MaxValue
                ? Timeout.InfiniteTimeSpan
                : TimeSpan.FromMilliseconds(OperationTimeout);
            try
            {
                l_client.Connect();
            }
            catch
            {
                l_client.Dispose();
                throw;
            }
            m_client = l_client;
        }

        public void disconnect()
        {
            if (m_client == null) return;
            try
            {
                if (m_client.IsConnected) m_client.Disconnect();
            }
            finally
            {
                m_client.Dispose();
                m_client = null;
            }
        }

        private string getConfig(string a_key)
        {
            string l_value;
            return m_config.TryGetValue(a_key, out l_value) ? l_value : JSch.getConfig(a_key);
        }
    }
}

namespace Tamir.SharpSsh
{
    using Tamir.SharpSsh.jsch;

    /// <summary>An SFTP transfer to one host (port 22, or its session's setPort) with a user name and password.</summary>
    public class Sftp
    {
        private readonly Session m_session;

        public Sftp(string a_host, string a_user, string a_password)
        {
            m_session = new Session(a_host, a_user, a_password);
        }

        /// <summary>Milliseconds an SFTP operation may take; 0 or less (and Int32.MaxValue) wait without limit.</summary>
        public int OperationTimeout
        {
            get { return m_session.OperationTimeout; }
            set
            {
                m_session.OperationTimeout = value;
                if (m_session.IsConnected)
                {
                    m_session.Client.OperationTimeout = value <= 0 || value == int.MaxValue
                        ? Timeout.InfiniteTimeSpan
                        : TimeSpan.FromMilliseconds(value);
                }
            }
        }

        /// <summary>The session this transfer runs on; connecting it connects the transfer.</summary>
        public Session GetSession()
        {
            return m_session;
        }

        public void Connect()
        {
            m_session.connect();
        }

        /// <summary>Uploads a local file, replacing the remote one; a remote directory receives the file under its own name.</summary>
        public void Put(string a_fromFilePath, string a_toFilePath)
        {
            if (!m_session.IsConnected)
            {
                throw new InvalidOperationException("Sftp is not connected.");
            }
            SftpClient l_client = m_session.Client;
            string l_target = a_toFilePath;
            if (string.IsNullOrEmpty(l_target) || l_target == ".")
            {
                l_target = Path.GetFileName(a_fromFilePath);
            }
            else if (l_client.Exists(l_target) && l_client.GetAttributes(l_target).IsDirectory)
            {
                l_target = l_target.TrimEnd('/') + "/" + Path.GetFileName(a_fromFilePath);
            }
            using (FileStream l_source = new FileStream(a_fromFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                l_client.UploadFile(l_source, l_target, true);
            }
        }

        public void Close()
        {
            m_session.disconnect();
        }
    }
}
