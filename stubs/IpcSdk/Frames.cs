// Stand-in for the IPC SDK's wire format: each frame is one line of JSON on the pipe, carrying its
// kind, a name, the id that pairs a reply with its request, and a JSON body (null for none).
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Intel.IntelConnect.IPC.CommonTypes
{
    public record Frame(string Kind, string Name, int Id, string Body)
    {
        public const string Request = "request", Reply = "reply", Event = "event", Abort = "abort";
    }

    /// <summary>Reads and writes frames on one pipe; writes from several threads go out whole.</summary>
    public class FramePipe
    {
        private readonly StreamReader _reader;
        private readonly StreamWriter _writer;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        public FramePipe(Stream stream)
        {
            _reader = new StreamReader(stream);
            _writer = new StreamWriter(stream) { AutoFlush = true };
        }

        public async Task SendAsync(Frame frame)
        {
            await _writeLock.WaitAsync();
            try { await _writer.WriteLineAsync(JsonSerializer.Serialize(frame)); }
            finally { _writeLock.Release(); }
        }

        /// <summary>The next frame, or null once the other side has closed the pipe.</summary>
        public async Task<Frame> ReadAsync()
        {
            try
            {
                var line = await _reader.ReadLineAsync();
                return line == null ? null : JsonSerializer.Deserialize<Frame>(line);
            }
            catch (IOException) { return null; }
            catch (ObjectDisposedException) { return null; }
        }
    }

    /// <summary>The reply body of a request that answers nothing.</summary>
    public record NullMessage;
}

namespace Intel.IntelConnect.IPC.CommonTypes.InternalMassages
{
    public record EventRegistrationMessage(bool Register, string[] EventNames);

    /// <summary>Why an event stream ended.</summary>
    public record AbortMessage(string reason, int code);
}
