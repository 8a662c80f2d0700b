/*
 * Downloads one URL to a file on a background task, reporting state changes and, optionally,
 * progress through events. Start resets the per-run cancellation source and counters.
 * StartDownloadTask then sends the request, reads the length, may start the progress monitor, and
 * hands the response to DownloadHandler, which streams it to disk. Stop only cancels the shared
 * source, and the download task itself then reports Stopped, Completed or Error. The download task
 * writes _downloadedSize and _fileSize, and the monitor task and the public properties read them.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaVex.Config.Helpers.Impls
{
    public class FileDownloadHelper : IFileDownloadHelper
    {
        /// <summary>
        /// After an empty read before the known size is reached, DownloadHandler waits
        /// _errorSleepTimeMs and retries. _curErrorCount counts such reads in a row and resets on
        /// any data. Because the check runs before the increment, the 11th empty read in a row
        /// throws. _monitorIntervalMs is the progress sampling period.
        /// </summary>
        private readonly int _errorSleepTimeMs = 500;
        private readonly int _redoErrorCount = 10;
        private readonly int _monitorIntervalMs = 1000;

        private int _curErrorCount = 0;
        /// <summary>
        /// Zero means the length is unknown; then no monitor runs and the download ends at the
        /// first empty read.
        /// </summary>
        private long _fileSize = 0;
        private long _downloadedSize = 0;
        private CancellationTokenSource? _cts;
        private Task? _downloadTask;

        public long FileSize => _fileSize;
        public long DownloadedSize => _downloadedSize;
        public bool MonitorDownloadProgress { get; set; } = false;
        public FileDownloadSettings? Settings { get; private set; }
        public FileDownloadState State { get; private set; } = FileDownloadState.Unstart;
        public Exception? LastError { get; private set; }

        public event EventHandler<FileDownloadProgressUpdateEventArgs>? FileDownloadProgressUpdate;
        public event EventHandler<FileDownloadStateChangedEventArgs>? FileDownloadStateChanged;

        /// <summary>
        /// Subscriber exceptions are swallowed so a throwing handler cannot abort the download or
        /// monitor task.
        /// </summary>
        private void OnFileDownloadProgressUpdate(long fileSize, long curSize, double speed, double progress)
        {
            try
            {
                FileDownloadProgressUpdate?.Invoke(this, new FileDownloadProgressUpdateEventArgs(fileSize, curSize, speed, progress));
            }
            catch
            {

            }
        }
        /// <summary>
        /// State is set before handlers run, so they see the new state. LastError keeps the last
        /// non-null exception and a new Start does not clear it.
        /// </summary>
        private void OnFileDownloadStateChanged(FileDownloadState state, Exception? ex = null)
        {
            State = state;
            try
            {
                if (ex != null)
                {
                    LastError = ex;
                }
                FileDownloadStateChanged?.Invoke(this, new FileDownloadStateChangedEventArgs(state, ex));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Disposes only the current source; a source replaced by InitStart was already disposed
        /// there.
        /// </summary>
        ~FileDownloadHelper()
        {
            _cts?.Dispose();
        }

        public Task Start(FileDownloadSettings settings)
        {
            // Starting, Downloading and Stopping mean a run is in progress. Any other state, such
            // as Unstart, Completed, Stopped or Error, allows a new run.
            if (State == FileDownloadState.Starting || State == FileDownloadState.Downloading || State == FileDownloadState.Stopping)
            {
                throw new InvalidOperationException("State error");
            }
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            OnFileDownloadStateChanged(FileDownloadState.Starting);

            // InitStart must run before StartDownloadTask, which captures the new _cts for its
            // token and for its own disposal.
            InitStart();

            _downloadTask = StartDownloadTask();
            return _downloadTask;
        }
        /// <summary>
        /// The default buffer is 80 × 1024 = 81,920 bytes per read.
        /// </summary>
        public Task Start(string fileUrl, string filePath, int bufferLength = 80 * 1024)
        {
            return Start(new FileDownloadSettings(fileUrl, filePath, bufferLength));
        }
        public void Stop()
        {
            // Only a running download is stopped; before any Start, or once it has ended, there is
            // nothing to cancel and the state stays as it is.
            if (State != FileDownloadState.Starting && State != FileDownloadState.Downloading)
            {
                return;
            }
            OnFileDownloadStateChanged(FileDownloadState.Stopping);
            // The source is disposed by the download task when it ends, not here, so the task
            // still reads its token and reports Stopped.
            _cts!.Cancel();
        }

        private void InitStart()
        {
            // Resets per-run state. _fileSize is not reset here; it is overwritten when the first
            // response's headers are read.
            _cts?.Dispose();
            _cts = new CancellationTokenSource();
            _downloadTask = null;
            _curErrorCount = 0;
            _downloadedSize = 0;
        }

        private async Task DownloadHandler(HttpResponseMessage res)
        {
            var buf = new byte[Settings!.BufferLength];
            using (var stream = await res.Content.ReadAsStreamAsync())
            {
                // FileMode.Create truncates any existing file, and FileShare.None keeps other
                // opens out while it is written.
                using (var fs = new FileStream(Settings.FilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    while (!_cts!.IsCancellationRequested)
                    {
                        var readLen = await stream.ReadAsync(buf, 0, buf.Length, _cts.Token);
                        // An empty read ends the loop once the known size is reached, which with
                        // _fileSize zero is the first empty read. Otherwise it is treated as a
                        // transient failure and retried after a delay.
                        if (readLen <= 0)
                        {
                            if (_downloadedSize >= _fileSize)
                            {
                                break;
                            }
                            else
                            {
                                if (_cts.IsCancellationRequested)
                                {
                                    break;
                                }
                                else
                                {
                                    if (_curErrorCount >= _redoErrorCount)
                                    {
                                        throw new FileDownloadException("download stream read error");
                                    }
                                    _curErrorCount++;
                                    await Task.Delay(_errorSleepTimeMs); // 内部出错，等待一段时间再进行尝试，以防出现忙等待
                                    continue;
                                }
                            }
                        }

                        await fs.WriteAsync(buf, 0, readLen, _cts.Token);
                        // Progress is taken from the file's length rather than from summed read
                        // counts.
                        _downloadedSize = fs.Length;
                        _curErrorCount = 0;
                    }

                    // A cancellation seen by the loop condition ends here as Stopped. One raised
                    // inside ReadAsync or WriteAsync throws instead and is handled by
                    // StartDownloadTask.
                    if (_cts.IsCancellationRequested)
                    {
                        OnFileDownloadStateChanged(FileDownloadState.Stopped);
                    }
                    else
                    {
                        await fs.FlushAsync(_cts.Token);
                        OnFileDownloadStateChanged(FileDownloadState.Completed);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the download on the thread pool. Exceptions inside the body become state changes
        /// rather than faulting the returned task.
        /// </summary>
        private Task StartDownloadTask()
        {
            var cts = _cts!;
            return Task.Run(async () =>
            {
                try
                {
                    var httpCompletionOption = HttpCompletionOption.ResponseHeadersRead;
                    var directoryName = Path.GetDirectoryName(Settings!.FilePath);
                    Directory.CreateDirectory(directoryName!);
                    
                    // Runs at most twice. The first request streams from the headers; if no
                    // positive Content-Length arrives, the request is repeated with
                    // ResponseContentRead, which buffers the whole body before DownloadHandler
                    // reads it.
                    while (true)
                    {
                        using (var http = new HttpClient())
                        {
                            using (var req = new HttpRequestMessage(HttpMethod.Get, Settings!.FileUrl))
                            {
                                if (Settings.Headers.Count > 0)
                                {
                                    foreach (var item in Settings.Headers)
                                    {
                                        // Headers go on the defaults of a new client per attempt,
                                        // so the repeated request does not add them twice.
                                        http.DefaultRequestHeaders.Add(item.Key, item.Value);
                                    }
                                }
                                using (var res = await http.SendAsync(req, httpCompletionOption, _cts!.Token))
                                {
                                    res.EnsureSuccessStatusCode();
                                    // When the request is repeated, Downloading is raised once per
                                    // attempt.
                                    OnFileDownloadStateChanged(FileDownloadState.Downloading);

                                    if (httpCompletionOption == HttpCompletionOption.ResponseHeadersRead)
                                    {
                                        // Runs only on the first attempt, so after the repeat
                                        // _fileSize stays zero and no monitor starts.
                                        _fileSize = res.Content.Headers.ContentLength == null || res.Content.Headers.ContentLength <= 0 ? 0 : res.Content.Headers.ContentLength.Value;
                                    }
                                    if (_fileSize > 0)
                                    {
                                        // The returned task is not awaited; the monitor ends on
                                        // its own when the state leaves Downloading or the
                                        // download task completes.
                                        StartMonitorTask();
                                    }
                                    else if (httpCompletionOption == HttpCompletionOption.ResponseHeadersRead)
                                    {
                                        httpCompletionOption = HttpCompletionOption.ResponseContentRead;
                                        continue;
                                    }

                                    await DownloadHandler(res);
                                }
                                break;
                            }
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    OnFileDownloadStateChanged(FileDownloadState.Stopped);
                }
                catch (Exception ex)
                {
                    OnFileDownloadStateChanged(FileDownloadState.Error, ex);
                }
                // This runs on every exit path and disposes this run's own source, which a
                // handler that has already started the next run has replaced in _cts.
                cts.Dispose();
                Console.WriteLine("DownloadTask Exit");
            }, _cts!.Token);
        }
        /// <summary>
        /// Samples the downloaded size every _monitorIntervalMs and reports speed in bytes per
        /// second and progress in percent. Going from 2,000,000 to 3,048,576 of 10,000,000 bytes
        /// over 1.0 s gives 1,048,576 B/s and about 30.49%.
        /// </summary>
        private Task StartMonitorTask()
        {
            if (!MonitorDownloadProgress)
            {
                return Task.CompletedTask;
            }
            return Task.Run(() =>
            {
                var startTime = DateTime.Now;
                var lastTime = startTime;
                var lastCurSize = _downloadedSize;
                var curSize = _downloadedSize;
                var fileSize = _fileSize;
                while (!_cts!.IsCancellationRequested)
                {
                    Thread.Sleep(_monitorIntervalMs);
                    curSize = _downloadedSize;
                    var cur = curSize - lastCurSize;
                    var speed = cur / (DateTime.Now - lastTime).TotalSeconds;
                    lastTime = DateTime.Now;
                    lastCurSize = curSize;
                    var progress = (double)curSize / fileSize * 100;
                    // Checked after sleeping but before reporting, so no update is raised once the
                    // download has stopped, completed or failed.
                    if (State != FileDownloadState.Downloading)
                    {
                        break;
                    }
                    OnFileDownloadProgressUpdate(fileSize, curSize, speed, progress);
                    if (_downloadTask == null || _downloadTask.IsCompleted)
                    {
                        break;
                    }
                }
                Console.WriteLine("MonitorTask Exit");
            }, _cts!.Token);
        }
    }
}
