/*
 * Positional records give each message a constructor, matching properties and value equality; the
 * ones that carry data wrap the classes from Overclocking.Plugin.Contract.DataObjects whole rather
 * than copying their fields.
 */
using Overclocking.Plugin.Contract.DataObjects;

namespace Overclocking.Contract.Messages
{
    // The request and reply bodies that the client SDK and the service exchange, one pair a
    // request name; the events that the service publishes follow them.
    public record RequestEchoMessage(string message);
    public record ResponseEchoMessage(string message);

    /// <summary>
    /// A record with no parameters carries no input, so its type alone is the request.
    /// </summary>
    public record RequestGetPlatformCompatibilityMessage;
    public record ResponseGetPlatformCompatibilityMessage(PlatformCompatibility PlatformCompatibility);

    public record RequestTurnOnOverclockingMessage;
    public record ResponseTurnOnOverclockingMessage(AutoOverclockingResult AutoOverclockingResult);

    public record RequestTurnOffAutoOverclockingMessage;
    public record ResponseTurnOffAutoOverclockingMessage(AutoOverclockingResult AutoOverclockingResult);

    /// <summary>
    /// True asks for a suspend and false for a resume, as the client example uses it.
    /// </summary>
    public record RequestSuspendResumeXTUMessage(bool ToSuspend);
    public record ResponseSuspendResumeXTUMessage(bool Result);

    public record RequestAddUpdateSettingMessage(string SettingName, int SettingValue);
    public record ResponseAddUpdateSettingMessage(bool IsSetSuccessful);

    public record RequestGetSettingValueMessage(string SettingName, int DefaultValue);
    /// <summary>
    /// This is int?, so the reply can hold null as well as a number.
    /// </summary>
    public record ResponseGetSettingValueMessage(int? SettingValue);

    public record OverclockingEventMessage(AutoOverclockingPageData AutoOverclockingPageData);
    public record BenchmarkEventMessage(BenchmarkData BenchmarkData);
    public record XtuServiceMonitoringEventMessage(bool IsXtuSvcOn);
}
