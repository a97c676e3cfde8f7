// Stand-in for the store's expansion-file (OBB) downloader plugin (a device service): instead of
// fetching from the store it copies the file named by SourcePath, a host setting, to ExpansionPath
// in chunks on a background thread of its own, so the progress rises while it runs.
using System;
using System.IO;
using System.Threading;

namespace ObbDownloader {
    public static class ExpansionDownloader {
        // Set by the host (the player's --obb-source setting); null or a missing file means there
        // is nothing to fetch, so a fetch fails.
        public static string SourcePath;
        // Where the expansion file lives once downloaded; never inside the checkout.
        public static string ExpansionPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "obb", "main.obb");
        // Copy pace: bytes per chunk and the pause after each chunk.
        private const int chunkSize = 64 * 1024;
        private const int chunkDelayMilliseconds = 20;

        private static long bytesCopied;
        private static long totalBytes;
        private static volatile bool running;
        private static volatile string error;

        public static bool IsRunning { get { return running; } }
        public static string Error { get { return error; } }

        // 0..1 of the file copied.
        public static float Progress {
            get {
                long total = Interlocked.Read(ref totalBytes);
                return total <= 0 ? 0f : (float)((double)Interlocked.Read(ref bytesCopied) / total);
            }
        }

        // The main expansion file's path, or null while it is not there.
        public static string GetMainOBBPath() {
            return File.Exists(ExpansionPath) ? ExpansionPath : null;
        }

        // Starts the download; a second call while one runs does nothing.
        public static void FetchOBB() {
            if (running) return;
            error = null;
            Interlocked.Exchange(ref bytesCopied, 0);
            Interlocked.Exchange(ref totalBytes, 0);
            if (string.IsNullOrEmpty(SourcePath) || !File.Exists(SourcePath)) {
                error = "no expansion file to fetch (source: " + (SourcePath ?? "not set") + ")";
                return;
            }
            running = true;
            string source = SourcePath, target = ExpansionPath;
            // A thread of its own: a pool thread may start late when the pool is busy.
            new Thread(() => Copy(source, target)) { IsBackground = true }.Start();
        }

        private static void Copy(string source, string target) {
            string partial = target + ".part";
            try {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (FileStream input = File.OpenRead(source))
                using (FileStream output = File.Create(partial)) {
                    Interlocked.Exchange(ref totalBytes, input.Length);
                    byte[] buffer = new byte[chunkSize];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                        output.Write(buffer, 0, read);
                        Interlocked.Add(ref bytesCopied, read);
                        Thread.Sleep(chunkDelayMilliseconds);
                    }
                }
                // Moved into place only when complete, so a half-copied file never counts as there.
                File.Move(partial, target, true);
            } catch (Exception e) {
                error = e.Message;
                try { File.Delete(partial); } catch (IOException) { }
            } finally {
                running = false;
            }
        }
    }
}
