/*
 * Tests the tool library: TaskQueue workers, retries, thread limits and shutdown, along with
 * SetValue event order and static-property reflection. Also covered are PathUtils folder naming
 * and overwriting under AccountConfig.AppDataPath, HttpUtils against a LoopbackServer, a ping, and
 * SingleInstanceWrapper.Run. TaskQueue runs actions on its own threads, so its tests poll with
 * WaitUntil instead of asserting right after Add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TorlaVex.Config;
using TorlaVex.Tool.Helpers;
using TorlaVex.Tool.Utils;
using Xunit;

namespace TorlaVex.Tests
{
    public class ToolTests
    {
        /// <summary>
        /// Starts at "old" so that assigning "new" is a real change that raises events.
        /// </summary>
        private sealed class Sample : NotifyPropertyChangeBase
        {
            private string _name = "old";

            public string Name
            {
                get => _name;
                set => SetValue(ref _name, value);
            }
        }

        public static int StaticValue { get; set; }

        /// <summary>
        /// SpinUntil returns false once 10000 ms pass, so a stuck queue fails the assertion instead
        /// of hanging the run.
        /// </summary>
        private static void WaitUntil(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 10000));

        [Fact]
        public void TaskQueue_RunsActionsWithItsContextOnWorkers()
        {
            var context = new object();
            var seen = new List<object>();
            // Recorded so the action can assert that it runs on a thread other than the test's.
            var testThread = Thread.CurrentThread.ManagedThreadId;
            using (var queue = new TaskQueue(context))
            {
                var item = queue.Add(c =>
                {
                    Assert.NotEqual(testThread, Thread.CurrentThread.ManagedThreadId);
                    // Locked because the worker writes the list while the test thread reads it
                    // afterwards.
                    lock (seen) seen.Add(c);
                });
                WaitUntil(() => queue.CompletedTaskCount == 1);
                Assert.Equal(TaskState.Completed, item.State);
                Assert.Same(context, Assert.Single(seen));
                Assert.Equal(0, queue.ErrorTaskCount);
            }
        }

        [Fact]
        public void TaskQueue_RetriesAFailingActionUpToItsMaxErrorCount()
        {
            using (var queue = new TaskQueue())
            {
                var calls = 0;
                // With a maximum error count of 2 the test expects 3 calls, the first try plus two
                // retries, with each failure counted in ErrorTaskCount and the last exception
                // kept.
                var failing = queue.Add(_ =>
                {
                    Interlocked.Increment(ref calls);
                    throw new InvalidOperationException("fails");
                }, 2);
                WaitUntil(() => calls == 3 && failing.State == TaskState.Error);
                Assert.Equal("fails", failing.Exception.Message);
                Assert.Equal(3, queue.ErrorTaskCount);

                var once = 0;
                // Fails on its first call and succeeds on its single retry, so ErrorTaskCount
                // rises from 3 to 4, one per failed attempt.
                var recovering = queue.Add(_ =>
                {
                    if (Interlocked.Increment(ref once) == 1)
                    {
                        throw new InvalidOperationException();
                    }
                }, 1);
                WaitUntil(() => recovering.State == TaskState.Completed);
                Assert.Null(recovering.Exception);
                Assert.Equal(4, queue.ErrorTaskCount);
            }
        }

        [Fact]
        public void TaskQueue_GrowsToMaxAndShrinksToMin()
        {
            var release = new ManualResetEventSlim();
            using (var queue = new TaskQueue())
            {
                // The test expects -1 and 5, which is above the 4 threads the queue grows to
                // below, to be refused for MinThreadCount, and 0 for MaxThreadCount.
                Assert.Throws<ArgumentOutOfRangeException>(() => queue.MinThreadCount = -1);
                Assert.Throws<ArgumentOutOfRangeException>(() => queue.MinThreadCount = 5);
                Assert.Throws<ArgumentOutOfRangeException>(() => queue.MaxThreadCount = 0);

                for (var i = 0; i < 10; i++)
                {
                    // Ten blocked actions keep every worker busy, which pushes the queue up to its
                    // maximum of 4 threads.
                    queue.Add(_ => release.Wait());
                }
                WaitUntil(() => queue.CurrentThreadCount == 4);
                release.Set();
                // After release, all 10 tasks must finish and the queue must drop back to a single
                // thread.
                WaitUntil(() => queue.CompletedTaskCount == 10 && queue.CurrentThreadCount == 1);
            }
        }

        [Fact]
        public void TaskQueue_ClearStopAndDispose()
        {
            var release = new ManualResetEventSlim();
            var queue = new TaskQueue();
            queue.Add(_ => release.Wait());
            queue.Add(_ => release.Wait());
            queue.Add(_ => release.Wait());
            // Clear is expected to drop the queued tasks while they are still blocked.
            queue.Clear();
            Assert.Equal(0, queue.CurrentTaskCount);

            queue.Add(_ => release.Wait());
            // Stop is expected to leave no tasks and no worker threads.
            queue.Stop();
            Assert.Equal(0, queue.CurrentTaskCount);
            Assert.Equal(0, queue.CurrentThreadCount);

            queue.Dispose();
            Assert.Throws<ObjectDisposedException>(() => queue.Add(_ => { }));
            // Released only after Dispose so any blocked actions can return.
            release.Set();

            // A queue disposed while its worker finishes a task and goes back to wait must not
            // bring the process down.
            for (int i = 0; i < 1000; i++)
            {
                var idle = new TaskQueue();
                idle.Add(_ => { });
                // Alternating between 0 and 1 ms moves Dispose before, during or after the
                // worker's return to waiting.
                Thread.Sleep(i % 2);
                idle.Dispose();
            }
            // Gives workers still winding down time to fail while this test is running.
            Thread.Sleep(200);
        }

        [Fact]
        public void SetValue_RaisesChangingBeforeAndChangedAfter()
        {
            var sample = new Sample();
            var events = new List<string>();
            // The handlers read Name when they fire, so they record "old" during changing and
            // "new" during changed.
            sample.PropertyChanging += (s, e) => events.Add($"changing {e.PropertyName} {sample.Name}");
            sample.PropertyChanged += (s, e) => events.Add($"changed {e.PropertyName} {sample.Name}");

            sample.Name = "new";
            // Assigning the same value again is expected to raise no events.
            sample.Name = "new";

            Assert.Equal(new[] { "changing Name old", "changed Name new" }, events);
        }

        [Fact]
        public void ReflectionHelper_ReadsAndSetsAStaticProperty()
        {
            ReflectionHelper.SetStaticPropertyValue(typeof(ToolTests), nameof(StaticValue), 7);
            Assert.Equal(7, ReflectionHelper.GetStaticPropertyValue<int>(typeof(ToolTests), nameof(StaticValue)));
            Assert.Throws<ArgumentException>(() => ReflectionHelper.GetStaticPropertyValue<int>(typeof(ToolTests), "Missing"));
        }

        [Fact]
        public void PathUtils_KeepsFoldersNumbersPastFilesAndOverwritesText()
        {
            // Removes earlier PathTest folders and files so the numbering below starts fresh.
            Directory.CreateDirectory(AccountConfig.AppDataPath);
            foreach (var dir in Directory.GetDirectories(AccountConfig.AppDataPath, "PathTest*"))
            {
                Directory.Delete(dir, true);
            }
            foreach (var taken in Directory.GetFiles(AccountConfig.AppDataPath, "PathTest*"))
            {
                File.Delete(taken);
            }

            var first = PathUtils.CreateFileDirectoryIfNeed("PathTest");
            Assert.Equal(Path.Combine(AccountConfig.AppDataPath, "PathTest"), first);
            // A second call returns the existing folder instead of adding a number.
            Assert.Equal(first, PathUtils.CreateFileDirectoryIfNeed("PathTest"));
            // A file already holding the name pushes the folder to the name with " (1)" added.
            File.WriteAllText(Path.Combine(AccountConfig.AppDataPath, "PathTestFile"), "");
            var numbered = PathUtils.CreateFileDirectoryIfNeed("PathTestFile");
            Assert.EndsWith(Path.DirectorySeparatorChar + "PathTestFile (1)", numbered);
            Assert.True(Directory.Exists(numbered));

            Assert.Equal("", PathUtils.CreatUserRoleFilePath("", "PathTestEmpty"));
            var file = PathUtils.CreatUserRoleFilePath("role.txt", "PathTestRole");
            Assert.Equal(Path.Combine(AccountConfig.AppDataPath, "PathTestRole", "role.txt"), file);

            PathUtils.TxtFileOverwrite(file, "a longer text");
            // Writing a shorter text after a longer one checks that no tail is left: the file must
            // read "short", not "short" plus leftover characters.
            PathUtils.TxtFileOverwrite(file, "short");
            Assert.Equal("short", File.ReadAllText(file));
        }

        [Fact]
        public void HttpUtils_GetsTheBodyAsText()
        {
            using (var server = new LoopbackServer())
            {
                // Non-ASCII text checks that the UTF-8 bytes sent by Reply come back unchanged.
                server.Map("/page", "<p>域名</p>");
                Assert.Equal("<p>域名</p>", HttpUtils.GetHtmlContent(server.Url + "page"));
            }
        }

        [Fact]
        public void NetWorkHelp_PingsLoopbackAndAnswersWithoutWininet()
        {
            // Loopback must answer the ping, while IsConnectInternet is expected to return false
            // in this run.
            Assert.True(NetWorkHelp.PingIpOrDomainName("127.0.0.1"));
            Assert.False(NetWorkHelp.IsConnectInternet());
        }

        [Fact]
        public void SingleInstanceWrapper_RunReturns()
        {
            // Passes as long as Run returns for an empty argument array without throwing.
            new SingleInstanceWrapper().Run(new string[0]);
        }
    }
}
