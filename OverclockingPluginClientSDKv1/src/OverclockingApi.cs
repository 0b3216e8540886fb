/*
 * Exposes overclocking operations to a client over a named-pipe IPC channel. Each request method
 * sends a typed request message under a string route and waits for the typed response. Where a
 * response has a payload, the method maps it through the Mapper extensions into client data
 * objects. A null response falls back to a default object, false or the caller's default value.
 * Each event method first tells the service, through the shared RegisterEvent route, to start or
 * stop sending an event, then adds or removes the local handler for that event name on the same
 * channel.
 */
using System;
using System.Threading.Tasks;

using Intel.IntelConnect.IPC.CommonTypes;
using Intel.IntelConnect.IPC.CommonTypes.InternalMassages;
using Intel.IntelConnect.IPC.Events.Client;
using Intel.IntelConnect.IPC.Sdk.v1;
using Microsoft.Extensions.Logging;

using Overclocking.Contract.Messages;
using Overclocking.Plugin.ClientSDK.v1.DataObjects;

namespace Overclocking.Plugin.ClientSDK.v1
{
    public class OverclockingApi
    {
        /// <summary>
        /// Builds a channel bound to PipeName; pass it to the constructor so every call below goes
        /// over that pipe.
        /// </summary>
        public static ISDKClientChannel CreateSdkChannel(ILoggerFactory loggerFactory)
        {
            return new SdkClientChannel(loggerFactory, PipeName);
        }

        public const string PipeName = "intelConnectWinSrvInfra";
        private readonly ISDKClientChannel _client;

        /// <summary>
        /// The stored channel is the only state; all requests and event handlers in this class
        /// share it.
        /// </summary>
        public OverclockingApi(ISDKClientChannel client) => _client = client;

        public async Task<string> GetEchoAsync(string message)
        {
            var response = await _client.RequestHandler.SendRequestAsync<ResponseEchoMessage, RequestEchoMessage>("Overclocking.Plugin.Echo", new RequestEchoMessage(message));
            // A null response yields null rather than an empty string.
            return response?.message;
        }

        public async Task<AutoOCPlatformEligibility> GetPlatformCompatibilityAsync()
        {
            ResponseGetPlatformCompatibilityMessage response =
                await _client.RequestHandler.SendRequestAsync<ResponseGetPlatformCompatibilityMessage, RequestGetPlatformCompatibilityMessage>("Overclocking.Plugin.GetPlatformCompatibility", new RequestGetPlatformCompatibilityMessage());
            // When the response is null, the whole null-conditional chain is null and a
            // default-constructed eligibility object is returned instead.
            return response?.PlatformCompatibility.ToAutoOCPlatformEligibility() ?? new AutoOCPlatformEligibility();
        }

        public async Task<AutoOCResult> TurnOnAutoOverclockingAsync()
        {
            ResponseTurnOnOverclockingMessage response =
                await _client.RequestHandler.SendRequestAsync<ResponseTurnOnOverclockingMessage, RequestTurnOnOverclockingMessage>("Overclocking.Plugin.TurnOnAutoOverclocking", new RequestTurnOnOverclockingMessage());
            // Turning on and turning off return the same result shape; a null response gives a
            // default AutoOCResult.
            return response?.AutoOverclockingResult.ToAutoOCResult() ?? new AutoOCResult();
        }

        public async Task<AutoOCResult> TurnOffOverclockingAsync()
        {
            ResponseTurnOffAutoOverclockingMessage response =
                await _client.RequestHandler.SendRequestAsync<ResponseTurnOffAutoOverclockingMessage, RequestTurnOffAutoOverclockingMessage>("Overclocking.Plugin.TurnOffAutoOverclocking", new RequestTurnOffAutoOverclockingMessage());
            return response?.AutoOverclockingResult.ToAutoOCResult() ?? new AutoOCResult();
        }

        public async Task RegisterAutoOverclockingEventAsync(Action<AutoOCPageData> eventCallback, Action<string, int> abortCallback)
        {
            // The true flag asks the service to start publishing this event; this request is
            // awaited before the local handler is attached.
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(true, new[] { "Overclocking.Plugin.OverclockingDataEvent" }));

            // Each data message is converted with ToAutoOCPageData before it reaches the caller,
            // so monitor codes arrive as enums with unknown values mapped to Undefined. An abort
            // message passes its reason and code to abortCallback.
            _client.EventHandler.RegisterEvent("Overclocking.Plugin.OverclockingDataEvent", new EventToAction<OverclockingEventMessage>(
                    msg => eventCallback(msg.AutoOverclockingPageData.ToAutoOCPageData()),
                    abortMsg => abortCallback(abortMsg.reason, abortMsg.code)));
        }

        public async Task UnregisterAutoOverclockingEventAsync()
        {
            // Unregistering reuses the RegisterEvent route with a false flag, then detaches the
            // local handler for the same event name.
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(false, new[] { "Overclocking.Plugin.OverclockingDataEvent" }));
            _client.EventHandler.UnregisterEvent("Overclocking.Plugin.OverclockingDataEvent");
        }

        public async Task RegisterBenchmarkingEventAsync(Action<OCBenchmarkData> eventCallback, Action<string, int> abortCallback)
        {
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(true, new[] { "Overclocking.Plugin.BenchmarkingEvent" }));

            // Benchmark messages are mapped to OCBenchmarkData, which copies the score and the
            // last-run value.
            _client.EventHandler.RegisterEvent("Overclocking.Plugin.BenchmarkingEvent", new EventToAction<BenchmarkEventMessage>(
                    msg => eventCallback(msg.BenchmarkData.ToOCBenchmarkData()),
                    abortMsg => abortCallback(abortMsg.reason, abortMsg.code)));
        }

        public async Task UnregisterBenchmarkingEventAsync()
        {
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(false, new[] { "Overclocking.Plugin.BenchmarkingEvent" }));
            _client.EventHandler.UnregisterEvent("Overclocking.Plugin.BenchmarkingEvent");
        }

        public async Task RegisterXtuSvcMonitoringEventAsync(Action<Boolean> eventCallback, Action<string, int> abortCallback)
        {
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(true, new[] { "Overclocking.Plugin.XtuServiceMonitoringEvent" }));

            // The service-state event carries no payload object, so its boolean is passed to the
            // callback unchanged.
            _client.EventHandler.RegisterEvent("Overclocking.Plugin.XtuServiceMonitoringEvent", new EventToAction<XtuServiceMonitoringEventMessage>(
                    msg => eventCallback(msg.IsXtuSvcOn),
                    abortMsg => abortCallback(abortMsg.reason, abortMsg.code)));
        }

        public async Task UnregisterXtuSvcMonitoringEventAsync()
        {
            await _client.RequestHandler.SendRequestAsync<NullMessage, EventRegistrationMessage>("Overclocking.Plugin.RegisterEvent", new EventRegistrationMessage(false, new[] { "Overclocking.Plugin.XtuServiceMonitoringEvent" }));
            _client.EventHandler.UnregisterEvent("Overclocking.Plugin.XtuServiceMonitoringEvent");
        }

        public async Task<Boolean> SuspendResumeXTUAsync(Boolean toSuspend)
        {
            ResponseSuspendResumeXTUMessage response = await _client.RequestHandler.SendRequestAsync<ResponseSuspendResumeXTUMessage, RequestSuspendResumeXTUMessage>
                ("Overclocking.Plugin.SuspendResumeXTU", new RequestSuspendResumeXTUMessage(toSuspend));
            // A null response is reported as false, the same as a failed suspend or resume.
            return response?.Result ?? false;
        }

        public async Task<Boolean> AddUpdateSettingAsync(String SettingName, int settingValue)
        {
            ResponseAddUpdateSettingMessage response = await _client.RequestHandler.SendRequestAsync<ResponseAddUpdateSettingMessage, RequestAddUpdateSettingMessage>
                                                    ("Overclocking.Plugin.AddUpdateSetting", new RequestAddUpdateSettingMessage(SettingName, settingValue));

            // False covers both a rejected update and no response at all.
            return response?.IsSetSuccessful ?? false;
        }

        public async Task<int> GetSettingValueAsync(String SettingName, int defaultValue)
        {
            ResponseGetSettingValueMessage response = await _client.RequestHandler.SendRequestAsync<ResponseGetSettingValueMessage, RequestGetSettingValueMessage>
                                                    ("Overclocking.Plugin.GetSettingValue", new RequestGetSettingValueMessage(SettingName, defaultValue));

            // The default value goes to the service and also serves as the local fallback. For
            // example, GetSettingValueAsync("x", 5) returns 5 if the response is null.
            return response?.SettingValue ?? defaultValue;
        }
    }
}
