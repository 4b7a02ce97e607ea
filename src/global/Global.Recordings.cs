using System;
using System.IO;
using Renci.SshNet;

namespace @global
{
    public static partial class Global
    {
        /// <summary>Asterisk's folder of call recordings on the PBX, one folder a day as yyyy/MM/dd.</summary>
        public const string RecordingsFolder = "/var/spool/asterisk/monitor/";

        /// <summary>
        /// Copies a call's recording from the PBX over SSH into localDir (created when missing), under the name
        /// that the callers play: ".WAV" becomes ".wav" and "*" is removed. True when the file came;
        /// false for an empty name, a missing file or a PBX that cannot be reached.
        /// Each call has its own connection, so worker threads may call it at once.
        /// </summary>
        public static bool DownloadRecording(string ip, int port, string user, string password, string dayFolder, string recordingFile, string localDir)
        {
            if (string.IsNullOrEmpty(recordingFile))
                return false;
            string localFile = Path.Combine(localDir, recordingFile.Replace(".WAV", ".wav").Replace("*", ""));
            try
            {
                using (SftpClient client = new SftpClient(ip, port, user, password))
                {
                    client.Connect();
                    string remoteFile = RecordingsFolder + dayFolder + "/" + recordingFile;
                    if (!client.Exists(remoteFile))
                        return false;
                    Directory.CreateDirectory(localDir);
                    using (FileStream file = File.Create(localFile))
                        client.DownloadFile(remoteFile, file);
                }
                return true;
            }
            catch (Exception)
            {
                // The PBX could not be reached or refused: nothing half-written is left behind.
                if (File.Exists(localFile))
                    File.Delete(localFile);
                return false;
            }
        }
    }
}
