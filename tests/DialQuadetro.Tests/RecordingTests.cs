/*
 * Checks Global.DownloadRecording against the SSH server on loopback. A file placed under
 * RecordingsFolder in a day folder is fetched into a local folder that did not exist yet. A
 * missing or empty file name returns false and creates nothing.
 */
using System;
using System.IO;
using Xunit;

namespace DialQuadetro.Tests
{
    /// <summary>Recordings fetched over SSH from the sshd on loopback, as the user that test.sh creates.</summary>
    public class RecordingTests
    {
        /// <summary>
        /// Host, port, credentials and day folder are fixed; only the file name and the target
        /// folder vary.
        /// </summary>
        static bool Download(string file, string localDir)
        {
            return global.Global.DownloadRecording(Pbx.Ip, 22, "dialtest", "dialtest", "2026/12/01", file, localDir);
        }

        [Fact]
        public void ARecordingArrivesInANewFolderUnderTheNameThatIsPlayed()
        {
            string day = global.Global.RecordingsFolder + "2026/12/01/";
            Directory.CreateDirectory(day);
            // The server file has an upper-case ".WAV", but the local copy is expected under a
            // lower-case ".wav".
            File.WriteAllText(day + "in-101-102-1.WAV", "RIFF");
            string localDir = Path.Combine(Path.GetTempPath(), "rec-" + Guid.NewGuid().ToString("N"));

            Assert.True(Download("in-101-102-1.WAV", localDir));
            Assert.Equal("RIFF", File.ReadAllText(Path.Combine(localDir, "in-101-102-1.wav")));
        }

        [Fact]
        public void AMissingOrUnnamedRecordingAnswersFalseAndLeavesNothing()
        {
            string localDir = Path.Combine(Path.GetTempPath(), "rec-" + Guid.NewGuid().ToString("N"));
            Assert.False(Download("nothing-here.wav", localDir));
            Assert.False(Download("", localDir));
            // A failed download must not leave an empty target folder behind.
            Assert.False(Directory.Exists(localDir));
        }
    }
}
