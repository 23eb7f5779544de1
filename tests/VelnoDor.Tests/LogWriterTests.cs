using System;
using System.IO;
using System.Linq;
using System.Threading;
using VelnoDor.Utilities;
using Xunit;

namespace VelnoDor.Tests
{
    public class LogWriterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "VelnoDorLog" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void WriteAtOrBelowTraceLevelLandsAsOneLineAndAboveIsDropped()
        {
            var log = new LogWriter(folder, "App.txt") { TraceLevel = 2 };
            log.Write(2, MessageType.ERROR, "kept", "boom", "at A\r\nat B");
            log.Write(3, MessageType.INFO, "dropped");

            var file = Directory.GetFiles(folder).Single();
            Assert.Matches(@"App\d{12}\.log$", file);
            var line = File.ReadAllLines(file).Single();
            var parts = line.Split('|');
            Assert.Equal(new[] { "2", "ERROR" }, parts.Skip(1).Take(2));
            Assert.EndsWith("LogWriterTests.cs", parts[3]);
            Assert.Equal(new[] { "WriteAtOrBelowTraceLevelLandsAsOneLineAndAboveIsDropped ", " 23 ", " kept", "boom", "at A at B" }, parts.Skip(4));
        }

        [Fact]
        public void AfterNumOfLinesWritesTheNextWriteStartsANewFile()
        {
            var log = new LogWriter(folder, "Roll", 2);
            log.Write(1, MessageType.INFO, "one");
            log.Write(1, MessageType.INFO, "two");
            Thread.Sleep(1100);
            log.Write(1, MessageType.INFO, "three");

            var files = Directory.GetFiles(folder).OrderBy(f => f).ToList();
            Assert.Equal(2, files.Count);
            Assert.Equal(2, File.ReadAllLines(files[0]).Length);
            Assert.EndsWith("| three||", File.ReadAllLines(files[1]).Single());
        }
    }
}
