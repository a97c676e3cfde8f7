// Stand-in for the store's expansion-file (OBB) downloader plugin (a device service): instead of
// fetching from the store it copies the file named by SourcePath, a host setting, to ExpansionPath
// in chunks on a background task, so the progress rises while it runs.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace ObbDownloader {
    public static class ExpansionDownloader {
        // Set by the host (the player's --obb-source setting); null or a missing file means there
        // is nothing to fetch, so a fetch fails.
        public static string SourcePath;
        // Where the expansion file lives once downloaded; never inside the checkout.
        public static string ExpansionPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "obb", "main.obb");
        // Copy pace, settable by the host: bytes per chunk and the pause after each chunk.
        public static int ChunkSize = 64 * 1024;
        public static int ChunkDelayMilliseconds = 20;

        private static long bytesCopied;
        private static long totalBytes;
        private static volatile bool running;
        private static volatile bool done;
        private static volatile string error;

        public static bool IsRunning { get { return running; } }
        public static bool IsDone { get { return done; } }
        public static string Error { get { return error; } }
        public static long BytesCopied { get { return Interlocked.Read(ref bytesCopied); } }
        public static long TotalBytes { get { return Interlocked.Read(ref totalBytes); } }

        // 0..1; 1 once the file is in place.
        public static float Progress {
            get {
                if (done) return 1f;
                long total = TotalBytes;
                return total <= 0 ? 0f : (float)((double)BytesCopied / total);
            }
        }

        public static string GetExpansionFilePath() {
            return Path.GetDirectoryName(ExpansionPath);
        }

        // The main expansion file's path, or null while it is not there.
        public static string GetMainOBBPath() {
            return File.Exists(ExpansionPath) ? ExpansionPath : null;
        }

        // Starts the download; a second call while one runs does nothing.
        public static void FetchOBB() {
            if (running) return;
            done = false;
            error = null;
            Interlocked.Exchange(ref bytesCopied, 0);
            Interlocked.Exchange(ref totalBytes, 0);
            if (string.IsNullOrEmpty(SourcePath) || !File.Exists(SourcePath)) {
                error = "no expansion file to fetch (source: " + (SourcePath ?? "not set") + ")";
                Debug.LogError("OBB downloader: " + error);
                return;
            }
            running = true;
            string source = SourcePath, target = ExpansionPath;
            int chunk = Math.Max(1, ChunkSize), delay = Math.Max(0, ChunkDelayMilliseconds);
            Task.Run(() => Copy(source, target, chunk, delay));
        }

        private static void Copy(string source, string target, int chunk, int delay) {
            string partial = target + ".part";
            try {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (FileStream input = File.OpenRead(source))
                using (FileStream output = File.Create(partial)) {
                    Interlocked.Exchange(ref totalBytes, input.Length);
                    byte[] buffer = new byte[chunk];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                        output.Write(buffer, 0, read);
                        Interlocked.Add(ref bytesCopied, read);
                        if (delay > 0) Thread.Sleep(delay);
                    }
                }
                // Moved into place only when complete, so a half-copied file never counts as there.
                File.Move(partial, target, true);
                done = true;
            } catch (Exception e) {
                error = e.Message;
                try { File.Delete(partial); } catch (IOException) { }
            } finally {
                running = false;
            }
        }
    }
}
