// Stand-in for the IPC SDK's client side: a channel over a named pipe that sends named requests,
// pairs each reply with its request, and hands event and abort frames to registered handlers.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Intel.IntelConnect.IPC.CommonTypes;
using Intel.IntelConnect.IPC.CommonTypes.InternalMassages;
using Intel.IntelConnect.IPC.Events.Client;
using Microsoft.Extensions.Logging;

namespace Intel.IntelConnect.IPC.Events.Client
{
    public interface IEventToAction
    {
        void Invoke(string body);
        void Abort(AbortMessage message);
    }

    public class EventToAction<T> : IEventToAction
    {
        private readonly Action<T> _onEvent;
        private readonly Action<AbortMessage> _onAbort;

        public EventToAction(Action<T> onEvent, Action<AbortMessage> onAbort)
        {
            _onEvent = onEvent;
            _onAbort = onAbort;
        }

        public void Invoke(string body) => _onEvent(JsonSerializer.Deserialize<T>(body));
        public void Abort(AbortMessage message) => _onAbort(message);
    }

    /// <summary>Handlers by event name; an aborted stream's handler is dropped.</summary>
    public class ClientEventHandler
    {
        private readonly ConcurrentDictionary<string, IEventToAction> _handlers = new ConcurrentDictionary<string, IEventToAction>();

        public void RegisterEvent(string eventName, IEventToAction action) => _handlers[eventName] = action;
        public void UnregisterEvent(string eventName) => _handlers.TryRemove(eventName, out _);

        internal void Raise(string eventName, string body)
        {
            if (_handlers.TryGetValue(eventName, out var action)) action.Invoke(body);
        }

        internal void Abort(string eventName, AbortMessage message)
        {
            foreach (var name in eventName == null ? _handlers.Keys : new[] { eventName })
                if (_handlers.TryRemove(name, out var action)) action.Abort(message);
        }
    }
}

namespace Intel.IntelConnect.IPC.Sdk.v1
{
    public interface ISDKClientChannel : IDisposable
    {
        RequestHandler RequestHandler { get; }
        ClientEventHandler EventHandler { get; }
    }

    public class RequestHandler
    {
        private readonly FramePipe _pipe;
        private readonly ILogger _logger;
        private readonly ConcurrentDictionary<int, TaskCompletionSource<string>> _pending = new ConcurrentDictionary<int, TaskCompletionSource<string>>();
        private int _lastId;

        internal RequestHandler(FramePipe pipe, ILogger logger)
        {
            _pipe = pipe;
            _logger = logger;
        }

        /// <summary>Sends the request and waits for its reply; a reply with no body gives null.</summary>
        public async Task<TResponse> SendRequestAsync<TResponse, TRequest>(string name, TRequest request)
        {
            int id = Interlocked.Increment(ref _lastId);
            var reply = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending[id] = reply;
            _logger.LogDebug("Request {Name} #{Id}", name, id);
            await _pipe.SendAsync(new Frame(Frame.Request, name, id, JsonSerializer.Serialize(request)));
            string body = await reply.Task;
            return body == null ? default : JsonSerializer.Deserialize<TResponse>(body);
        }

        internal void Complete(Frame reply)
        {
            if (_pending.TryRemove(reply.Id, out var waiting)) waiting.TrySetResult(reply.Body);
        }

        internal void FailAll()
        {
            foreach (var id in _pending.Keys)
                if (_pending.TryRemove(id, out var waiting)) waiting.TrySetException(new IOException("The service closed the pipe"));
        }
    }

    public class SdkClientChannel : ISDKClientChannel
    {
        private readonly NamedPipeClientStream _stream;
        private readonly FramePipe _pipe;
        private readonly ILogger _logger;

        public RequestHandler RequestHandler { get; }
        public ClientEventHandler EventHandler { get; } = new ClientEventHandler();

        /// <summary>Connects to the service's pipe, waiting up to five seconds for it.</summary>
        public SdkClientChannel(ILoggerFactory loggerFactory, string pipeName)
        {
            _logger = loggerFactory.CreateLogger<SdkClientChannel>();
            _stream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            _stream.Connect(5000);
            _pipe = new FramePipe(_stream);
            RequestHandler = new RequestHandler(_pipe, _logger);
            _ = Task.Run(ReadLoopAsync);
        }

        private async Task ReadLoopAsync()
        {
            Frame frame;
            while ((frame = await _pipe.ReadAsync()) != null)
            {
                try
                {
                    switch (frame.Kind)
                    {
                        case Frame.Reply: RequestHandler.Complete(frame); break;
                        case Frame.Event: EventHandler.Raise(frame.Name, frame.Body); break;
                        case Frame.Abort: EventHandler.Abort(frame.Name, JsonSerializer.Deserialize<AbortMessage>(frame.Body)); break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Handling {Kind} {Name} failed", frame.Kind, frame.Name);
                }
            }
            _logger.LogInformation("The pipe to the service closed");
            RequestHandler.FailAll();
            EventHandler.Abort(null, new AbortMessage("The connection to the service closed", -1));
        }

        public void Dispose() => _stream.Dispose();
    }
}
