/*
 * Sends a file to an SFTP server after keeping a time-stamped copy in the backup folder.
 * processFile records the arguments and calls process, which makes the backup, reads host, user,
 * password and port from the parameter row, and calls uploadFiletoSFTP with the remote name.
 */
using System;
using System.IO;

using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Authentication;
using Tamir.SharpSsh.jsch;
using System.Windows.Forms;
#pragma warning disable IDE1006
namespace lib.interfaceFile
{
    public class UploadFileToSFTPYINS : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        string processfile;
        string currentLogonUser;
        ParameterRow importInfo;
        DateTime sysdate;

        public FileInfo fileInfo { get; set; }

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processfile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
            // process works from fileInfo, so this must be set before it runs.
            fileInfo = new FileInfo(a_file);
            process();
        }

        public void process()
        {
            //Add your code here
            string destinationfilepath = System.IO.Path.Combine(importInfo.backup_path, System.IO.Path.GetFileNameWithoutExtension(fileInfo.FullName) + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + System.IO.Path.GetExtension(fileInfo.FullName));
            // The backup name adds the clock time to the second before the extension; File.Copy
            // does not overwrite, so a second copy of the same file within that second throws
            // IOException and the upload does not start.
            System.IO.File.Copy(fileInfo.FullName, destinationfilepath);

            string host = importInfo.get("host");
            string username = importInfo.get("username");
            string password = importInfo.get("password");
            int port = Convert.ToInt32(importInfo["port"]);

            string sourcefile = fileInfo.FullName;
            string destinationpath = System.IO.Path.GetFileName(sourcefile);
            // The remote name is the file name without the prefix epcloud_inst_header_, so
            // epcloud_inst_header_abc.csv is sent as abc.csv.
            destinationpath = destinationpath.Replace("epcloud_inst_header_", "");
            uploadFiletoSFTP(host, username, password, port, destinationpath, sourcefile);
        }

        private void uploadFiletoSFTP(string host, string username, string password, int port, string destinationpath, string sourcefile)
        {
            var SftpClient = new Tamir.SharpSsh.Sftp(host, username, password);
            Tamir.SharpSsh.jsch.Session session = SftpClient.GetSession();
            try
            {
                // Need to set this else you will get an error "timeout while waiting for a channel"
                SftpClient.OperationTimeout = Int32.MaxValue;
                // JSch.setConfig is static, so this setting applies to every session opened
                // afterwards in the process, not only this one.
                JSch.setConfig("StrictHostKeyChecking", "no");
                session.setConfig("PreferredAuthentications", "password");
                // The port is set on the session before it connects, and the session connects
                // before SftpClient.Connect.
                session.setPort(port);
                session.connect();
                SftpClient.Connect();
                var filesToUpload = new[] { sourcefile };
                foreach (var srcFile in filesToUpload)
                {
                    destinationpath = Path.GetFileName(srcFile).Replace("epcloud_inst_header_", "");
                    SftpClient.Put(srcFile, destinationpath);
                }
            }
            catch (Exception ex)
            {
                // The error is written to the console and rethrown, so the caller still sees the
                // failure; the finally block closes the client and disconnects the session either
                // way.
                Console.WriteLine(ex.ToString());
                throw;
            }
            finally
            {
                SftpClient.Close();
                session.disconnect();
            }
        }
    }
}
