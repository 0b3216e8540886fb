using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IntelOverclockingSDK.Common;
using IntelOverclockingSDK.Common.Constants;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Event;
using Intel.Benchmark.SDK.Profile;
using OverclockingXtuSdkWrapper.Enum;

namespace OverclockingXtuSdkWrapper
{
    /// <summary>
    ///     Interface Class - Client can use IOverclockingCOMEventHandler Interface to implment all event handler methods
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOverclockingCOMEventHandler
    {
        /// <summary>
        ///     Called when XTU is about to go to sleep
        /// </summary>
         void OnComXtuSleep();

        /// <summary>
        ///     Called when XTU is about to wake from sleep
        /// </summary>
         void OnComXtuAwake();

        /// <summary>
        ///     Called When Intel Xtu Benchmark gets the BenchmarkData.Status as BenchmarkCompleted or BenchmarkCompletedPartially, then we can capture BenchMarkScore and BenchmarkStateList
        /// </summary>
        /// <param name="score">Benchmark score</param>
        /// <param name="BenchmarkStatus">Benchmark status</param>
        void OnBenchmarkRunEvent(decimal score, int BenchmarkStatus);
    }

    /// <summary>
    ///     Interface class - For all the C++ calls that need processing through SDK
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("8BBD7E0A-0597-4F46-8B7F-2FDB4AF92610")]
    public interface IOverclockingComInterface
    {
        /// <summary>
        ///     Initialize XTU SDK.
        /// </summary>
        bool InitializeSDK();

        /// <summary>
        ///     Initialize Benchmark SDK.
        /// </summary>
        /// <returns>true if init succeeded</returns>
        bool InitializeBenchmarkSDK();

        /// <summary>
        ///     Start XTU Broadcast events.
        /// </summary>
        bool RegisterToXTUEventBroadcast();

        /// <summary>
        ///     Start XTU COM events.
        /// </summary>
        /// <param name="eventHandler">event handler to handle the events</param>
        bool RegisterToXTUCOMEvents(IOverclockingCOMEventHandler eventHandler);

        /// <summary>
        ///     Start XTU Benchmark events.
        /// </summary>
        bool RegisterToXTUBenchmarkEvents();

        /// <summary>
        ///     Start XTU Benchmark COM events.
        /// </summary>
        /// <param name="eventHandler">event handler to handle the events</param>
        /// <param name="eventType">type of event to monitor, according to defined event type enum</param>
        bool RegisterToXTUBenchmarkCOMEvents(
            IOverclockingCOMEventHandler eventHandler,
            EventType eventType);

        /// <summary>
        ///     UnRegister for Benchmark COM Events
        /// </summary>
        bool UnRegisterFromXTUBenchmarkCOMEvents();

        /// <summary>
        ///     Enable Speed Optimizer.
        /// </summary>
        int EnableISO();

        /// <summary>
        ///     Disable Speed Optimizer.
        /// </summary>
        int DisableISO();

        /// <summary>
        ///     Get (I)ntel(S)peed (O)ptimizer status
        /// </summary>
        /// <returns>status of ISO as a bitmap</returns>
        int GetISOStatus();

        /// <summary>
        ///     Get (I)ntel(S)peed (O)ptimizer SUPPORT status
        /// </summary>
        /// <returns>boolean of ISO support status</returns>
        bool IsISOSupported();

        /// <summary>
        ///     Get (S)ystem (C)ompatibility (F)lags
        /// </summary>
        /// <returns>two-byte field of bit-OR'd flags</returns>
        IsoSystemCompatibilityFlags GetSystemCompatibilityFlags();

        /// <summary>
        ///     Start XTU SDK Monitoring.
        /// </summary>
        /// <returns>bool if successful</returns>
        bool StartMonitoring();

        /// <summary>
        ///     Stop XTU SDK Monitoring.
        /// </summary>
        /// <returns>true if successful</returns>
        bool StopMonitoring();

        /// <summary>
        ///     Check if Monitoring is Running
        /// </summary>
        /// <returns>true if running, false if stopped</returns>
        bool MonitorIsRunning();

        /// <summary>
        ///     Get Max PCore Frequency
        /// </summary>
        /// <returns>Max PCore Frequency</returns>
        decimal GetMaxPCoreFreq(out int MonitorUnavailable);

        /// <summary>
        ///     Get Max ECore Frequency
        /// </summary>
        /// <returns>Max ECore Frequency</returns>
        decimal GetMaxECoreFreq(out int MonitorUnavailable);

        /// <summary>
        ///     Get Package Temperature
        /// </summary>
        /// <returns>Package Temperature</returns>
        decimal GetPackageTemp(out int MonitorUnavailable);

        /// <summary>
        ///     Get Package TDP
        /// </summary>
        /// <returns>Package TDP</returns>
        decimal GetPackageTDP(out int MonitorUnavailable);

        /// <summary>
        ///     Get CPU Utilization
        /// </summary>
        /// <returns>CPU Utilization</returns>
        decimal GetCPUUtilization(out int MonitorUnavailable);

        /// <summary>
        ///     Is ISO ON
        /// </summary>
        /// <returns>true if ISO is ON</returns>
        bool IsIsoOn();

        /// <summary>
        ///     Is ISO OFF
        /// </summary>
         /// <returns>true if ISO is OFF</returns>
        bool IsIsoOff();

        /// <summary>
        /// Gets Installed IPF Version.
        /// </summary>
        /// <param name="IsGetSuccess">out variable used to communicate call status</param>
        /// <returns>Returns IPF Version value as string</returns>
        string GetInstalledIpfVersion(out int IsGetSuccess);

        /// <summary>
        /// Gets Tuning PLugin Version.
        /// </summary>
        /// <param name="IsGetSuccess">out variable used to communicate call status</param>
        /// <returns>Returns Tuning plugin Version value as string</returns>
        string GetXTUVersion(out int IsGetSuccess);

        /// <summary>
        /// Gets Bios UPV Status.
        /// </summary>
        /// <param name="IsGetSuccess">out variable used to communicate call status</param>
        /// <returns>Returns Bios Underwolt Protection Status (bool)</returns>
        bool GetBiosUPVEnabled(out int IsGetSuccess);

        /// <summary>
        /// Gets System HW SKU
        /// </summary>
        /// <param name="IsGetSuccess">out variable used to communicate call status</param>
        /// <returns>Returns HW SKU value as String</returns>
        string GetHWSKU(out int IsGetSuccess);

        /// <summary>
        /// Checks if the platform is environment is ready for the overclocking
        /// </summary>
        /// <returns>true if platform compatibility check is completed else false</returns>
        bool PlatformCompatibilityCheck();

        /// <summary>
        /// Gets the List of platform compatibility issues
        /// </summary>
        /// <returns>returns list of compatibility issues</returns>
        string[] GetListPlatformCompatibilityIssues();

        /// <summary>
        ///     Run benchmark
        /// </summary>
        void RunBenchmark();

        /// <summary>
        ///     Trigger Sleep/ Awake COM event.
        /// </summary>
        /// <param name="isSuspended">pass true for OnComXtuSleep, false for OnComXtuAwake</param>
        void TriggerXTUComEvent(bool isSuspended);

        /// <summary>Check if the CPU supports overclocking</summary>
        /// <returns>true if the CPU supports overclocking, false if not</returns>
        bool IsOverclockSupported();

        /// <summary>
        /// Is System in an unlocked state where speed guard is deactivated and OC is possible
        /// </summary>
        /// <returns>true if CPUInfo indicates unlocked state, false if not</returns>
        bool IsSystemUnlocked();

        /// <summary>
        /// Checks if TurboBoost is enabled
        /// </summary>
        /// <returns>True if enabled, false if not enabled</returns>
        bool IsTurboBoostTechnologyEnabled();

        /// <summary>
        /// Get the number of allowed TurboBins
        /// </summary>
        /// <returns>Number of Turbo bins allowed</returns>
        int NumAllowedOCTurboBins();
    }

    /// <summary>
    ///     OverclockingComInterface Class - Interfaces with SDK
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("783C72AB-E233-479F-9D76-446FA27F5719")]
    public class OverclockingComInterface : IOverclockingComInterface
    {
        /// <summary>
        /// Created in the constructor, so SDK methods can be called before InitializeSDK; their
        /// results then depend on the SDK state.
        /// </summary>
        private readonly IIntelOverclockingLibrary _theOcLib;
        private readonly IEventBroadcastLibrary _theEventBroadcastLib;
        /// <summary>
        /// Stays null until InitializeBenchmarkSDK succeeds, and the benchmark registration and run
        /// methods use it without a check.
        /// </summary>
        private IBenchmarkLibrary _theBenchmarkLib;
        public event EventHandler OnComXtuSleep;
        public event EventHandler OnComXtuAwake;
        public event EventHandler BenchmarkRun_Event;
        public event EventHandler BenchmarkCOMEventHandler;
        /// <summary>
        /// Public fields that CaptureBenchMarkInfo writes just before it raises BenchmarkRun_Event,
        /// so the COM callback reads the latest result.
        /// </summary>
        public decimal BenchmarkScore = 0;
        public int BenchmarkStatus = 0;
        private readonly Logger _logger = new Logger();
        /// <summary>
        /// These flags keep each subscription from being added twice, so a repeated register call
        /// does not deliver duplicate callbacks.
        /// </summary>
        private bool IsSubscribedToXTUBMEvent = false;
        private bool IsSubscribedToXTUBroadcastEvent = false;
        private bool IsSubscribedToXTUBenchmarkCOMEvent = false;
        private bool IsSubscribedToXTUCOMEvent = false;

        /// <summary>
        ///     Constructor for COM interface library
        /// </summary>
        public OverclockingComInterface()
        {
            _theOcLib = new IntelOverclockingLibrary();
            _theEventBroadcastLib = EventBroadcastLibrary.Instance;
        }

    /// <summary>
    /// Initialize the XTU SDK
    /// </summary>
    /// <returns>true if initialized, false if not</returns>
    public bool InitializeSDK()
        {
            try
            {
                return _theOcLib.Initialize();
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while calling initialize XTU SDK - {ex}");
                return false;
            }
        }

        /// <summary>
        ///     Method for InitializeBenchmarkSDK
        /// </summary>
        /// <returns>returns true if intialized, false if not</returns>
        public bool InitializeBenchmarkSDK()
        {
            try
            {
                // The benchmark library is a shared singleton, so Initialize acts on the same
                // instance for every wrapper object.
                _theBenchmarkLib = BenchmarkLibrary.Instance;
                _theBenchmarkLib.Initialize();
                return true;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while XTU Benchmark initialization - {ex}");
                return false;
            }
        }

        /// <summary>
        ///     Registers to XTU EventBroadcast
        /// </summary>
        /// <returns>returns true if desired event found, false if not</returns>
        public bool RegisterToXTUEventBroadcast()
        {
            if (IsSubscribedToXTUBroadcastEvent)
            {
                _logger.SendInfo("ComInterface : Already listening to XTU Broadcast Events");
                return true;
            }
            try 
            {
                // The sleep and wake handlers are attached only when Initialize returns true, so a
                // false result leaves the flag unset and a later call tries again.
                bool isDesiredEventFound = _theEventBroadcastLib.Initialize();
                if (isDesiredEventFound)
                {
                    _theEventBroadcastLib.XtuGoingToSleep += OnXtuSleep;
                    _logger.SendInfo("ComInterface : Successfully listening to XTU going to sleep event");
                    _theEventBroadcastLib.XtuWakeFromSleep += OnXtuAwake;
                    _logger.SendInfo("ComInterface : Successfully listening to XTU wake up from sleep event");
                    IsSubscribedToXTUBroadcastEvent = true;
                }
                return isDesiredEventFound;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while XTU initialization - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Start XTU COM events.
        /// </summary>
        /// <param name="OCComEventHandler">event handler to handle the events</param>
        public bool RegisterToXTUCOMEvents(IOverclockingCOMEventHandler OCComEventHandler)
        {
            // The first handler stays bound for the life of the object; a later call with another
            // handler returns true but does not replace it.
            if (IsSubscribedToXTUCOMEvent)
            {
                _logger.SendInfo("ComInterface : Already listening to XTU COM Events");
                return true;
            }
            try
            {
                // The lambdas capture the COM handler, so callbacks go to that client until the
                // object is released; no unregister method is given for them.
                OnComXtuSleep += (sender, args) => OCComEventHandler.OnComXtuSleep();
                OnComXtuAwake += (sender, args) => OCComEventHandler.OnComXtuAwake();
                IsSubscribedToXTUCOMEvent = true;
                _logger.SendInfo("ComInterface : Client subscribed to xtu com events"); 
                return true;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while COM client subscribing to Overclocking events - {ex}");
                return false;
            }
        }

        /// <summary>
        ///     Method for XTU Benchmark events registration.
        /// </summary>
        public bool RegisterToXTUBenchmarkEvents()
        {
            try 
            {
                // Needs InitializeBenchmarkSDK first; if it has not run, the null library throws,
                // the error is logged and false is returned.
                if (!IsSubscribedToXTUBMEvent)
                {
                    _theBenchmarkLib.BenchmarkfullRunCompleted += CaptureBenchMarkInfo;
                    _logger.SendInfo("ComInterface : Successfully listening to BenchmarkfullRunCompleted");
                    IsSubscribedToXTUBMEvent = true;
                }
                else
                {
                    _logger.SendInfo("ComInterface : Already listening to BenchmarkfullRunCompleted");
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while registering to XTU Benchmark events - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Unsubscribe from Benchmark event
        /// </summary>
        public void UnRegisterFromXTUBenchmarkEvent()
        {
            // The flag is cleared even when nothing was subscribed, so this call may be made any
            // number of times.
            if(IsSubscribedToXTUBMEvent)
            {
                _theBenchmarkLib.BenchmarkfullRunCompleted -= CaptureBenchMarkInfo;
                _logger.SendInfo("ComInterface : Unsubscribed from XTU BM event - BenchmarkRun_Event");
            }
            IsSubscribedToXTUBMEvent = false;            
        }

        /// <summary>
        ///     Method to send Benchmark events to client.
        /// </summary>
        public bool RegisterToXTUBenchmarkCOMEvents(IOverclockingCOMEventHandler OCComEventHandler, EventType eventType)
        {
            try
            {
                if (!IsSubscribedToXTUBenchmarkCOMEvent)
                {
                    // The delegate is kept in a field so that the unregister method can remove
                    // this same instance.
                    BenchmarkCOMEventHandler = (sender, args) => OCComEventHandler.OnBenchmarkRunEvent(BenchmarkScore, BenchmarkStatus);
                    BenchmarkRun_Event += BenchmarkCOMEventHandler;
                    _logger.SendInfo($"ComInterface : Client subscribed to event type - {eventType}");
                    // This logs the flag before it is set, so it always shows False here.
                    _logger.SendInfo($"ComInterface : {IsSubscribedToXTUBenchmarkCOMEvent}");
                    IsSubscribedToXTUBenchmarkCOMEvent = true;
                }
                else
                {
                    _logger.SendInfo("ComInterface : Already listening to BenchmarkRun_Event");
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while COM client subscribing to Benchmarking COM events - {ex}");
                return false;
            }
        }

        /// <summary>
        ///     Method to unsubscribe from Benchmarking COM event.
        /// </summary>
        public bool UnRegisterFromXTUBenchmarkCOMEvents()
        {
            try
            {
                if(IsSubscribedToXTUBenchmarkCOMEvent)
                {
                    // Removes only the delegate stored at registration; the flag reset below
                    // allows a new client to register later.
                    BenchmarkRun_Event -= BenchmarkCOMEventHandler;
                    _logger.SendInfo($"ComInterface : Unsubscribed from XTU event - {EventType.Benchmark_Run})");
                }
                IsSubscribedToXTUBenchmarkCOMEvent = false;
                return true;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error occured while unsubscribing from XTU Benchmark COM event - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Method to disable ISO
        /// </summary>
        /// <returns>returns 0 if Ok</returns>
        public int DisableISO()
        {
            try
            {
                // Perform the UpdateSO state with status 0 ( Off ).
                return _theOcLib.TuningLib.UpdateSpeedOptimizerState(false);
            }
            catch (Exception e)
            {
                // Wraps the failure in a new exception carrying the original text, so COM callers
                // receive a failed HRESULT rather than a return code.
                throw new Exception($"ComInterface : Failed to stop Speed Optimizer with exception - - {e}");
            }
        }

        /// <summary>
        /// Method to enable ISO
        /// </summary>
        /// <returns>returns 0 if Ok</returns>
        public int EnableISO()
        {
            try
            {
                // Perform the UpdateSO state with status 1 ( On ).
                return _theOcLib.TuningLib.UpdateSpeedOptimizerState(true);
            }
            catch (Exception e)
            {
                throw new Exception($"ComInterface : Failed to start speed optimizer with exception - {e}");
            }
        }

        /// <summary>
        /// Gets ISO status.
        /// </summary>
        /// <returns>Returns the status of the current ISO as reported by the speed optimizer</returns>
        public int GetISOStatus()
        {
            try
            {
                // The raw state value is passed through unchanged; IsIsoOn and IsIsoOff read the
                // same call in their own ways.
                return (int)_theOcLib.TuningLib.GetSpeedOptimizerState();
            }
            catch (Exception e)
            {
                throw new Exception($"ComInterface : Failed to fetch ISO status with exception - {e}");
            }
        }
        /// <summary>
        /// Gets System Compatibility Flags.
        /// </summary>
        /// <returns>Returns Mapped Iso Compatibility Flags type error code using IsoSystemCompatibilityFlags</returns>
        public IsoSystemCompatibilityFlags GetSystemCompatibilityFlags()
        {
            try
            {
                // Converted through Extensions, so source flags with no mapping are dropped from
                // the value returned.
                return _theOcLib.SystemInfoLib.GetSystemCompatibilityFlags().ToIsoSystemCompatibilityFlags();
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to get System compatibility Flags - {ex}");
            }
        }

        /// <summary>
        /// Gets List of Platform compatibility Issues.
        /// </summary>
        /// <returns>Returns list of platform compatibility issues as strings</returns>
        public string[] GetListPlatformCompatibilityIssues()
        {
            // Not wrapped in try/catch, so SDK exceptions reach the COM caller directly.
            return _theOcLib.SystemInfoLib.ListPlatformCompatibilityIssues().ToArray();
        }

        /// <summary>
        /// Gets ISO support status.
        /// </summary>
        /// <returns>Returns the ISO support status of the system as invoked with an API call</returns>
        public bool IsISOSupported()
        {
            try
            {
                return _theOcLib.SystemInfoLib.Processor.IsIntelSpeedOptimizerSupported();
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while checking for ISO support - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Starts Overclocking SDK Monitoring. 
        /// </summary>
        /// <returns>true if started. Throws in case of an exception </returns>
        public bool StartMonitoring()
        {
            try
            {
                _theOcLib.MonitoringLib.Start();
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to start Monitoring with exception - {ex}");
            }
        }

        /// <summary>
        /// Stops Overclocking SDK Monitoring. 
        /// </summary>
        /// <returns>true if stopped. Throws in case of an exception </returns>
        public bool StopMonitoring()
        {
            try
            {
                _theOcLib.MonitoringLib.Stop();
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to stop Monitoring with exception - {ex}");
            }
        }

        /// <summary>
        /// Checks if Monitoring SDK is Running.
        /// </summary>
        /// <returns>Boolean value. Throws in case of an exception </returns>
        public bool MonitorIsRunning()
        {
            try
            {
                return _theOcLib.MonitoringLib.IsRunning();
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to get state of Monitoring with exception - {ex}");
            }
        }

        /// <summary>
        /// Gets Max PCore Frequency
        /// </summary>
        /// <returns>decimal value of Max Core Frequency</returns>
        public decimal GetMaxPCoreFreq(out int MonitorUnavailable)
        {
            // Out codes: 0 means read, 1 means monitor not ready, 2 means an exception was caught.
            // The return value is -1 whenever the code is not 0.
            MonitorUnavailable = 2;
            // Monitor identifier passed to the SDK; the same pattern repeats below with a
            // different id per reading.
            const uint MonitorMaxPCoreFreq = 0x000003F2;
            try
            {
                // Checking readiness first lets a not-ready monitor be reported as 1 instead of
                // being read.
                if (_theOcLib.MonitoringLib.MonitorIsReady(MonitorMaxPCoreFreq))
                {
                    decimal value = _theOcLib.MonitoringLib.GetValue(MonitorMaxPCoreFreq);
                    MonitorUnavailable = 0;
                    return value;

                }
                else
                {
                    MonitorUnavailable = 1;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching Max PCore Frequency - {ex}");
                return -1;
            }
        }

        /// <summary>
        /// Gets Max ECore Frequency
        /// </summary>
        /// <returns>decimal value of Max E Core Frequency</returns>
        public decimal GetMaxECoreFreq(out int MonitorUnavailable)
        {
            MonitorUnavailable = 2;

            const uint MonitorMaxECoreFreq = 0x000003F3;
            try
            {
                if (_theOcLib.MonitoringLib.MonitorIsReady(MonitorMaxECoreFreq))
                {
                    decimal value = _theOcLib.MonitoringLib.GetValue(MonitorMaxECoreFreq);
                    MonitorUnavailable = 0;
                    return value;
                }
                else
                {
                    MonitorUnavailable = 1;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching Max ECore Frequency - {ex}");
                return -1;
            }
        }

        /// <summary>
        /// Gets Package Temperature
        /// </summary>
        /// <returns>decimal value of Package Temp</returns>
        public decimal GetPackageTemp(out int MonitorUnavailable)
        {
            MonitorUnavailable = 2;

            const uint MonitorPackageTemp = 0xA1000001;
            try
            {
                if (_theOcLib.MonitoringLib.MonitorIsReady(MonitorPackageTemp))
                {
                    decimal value = _theOcLib.MonitoringLib.GetValue(MonitorPackageTemp);
                    MonitorUnavailable = 0;
                    return value;
                }

                else
                {
                    MonitorUnavailable = 1;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching Package temperature - {ex}");
                return -1;
            }
        }

        /// <summary>
        /// Gets Package TDP
        /// </summary>
        /// <returns>decimal value of Package TDP</returns>
        public decimal GetPackageTDP(out int MonitorUnavailable)
        {
            MonitorUnavailable = 2;

            const uint MonitorPackageTDP = 0x000003E8;
            try
            {
                if (_theOcLib.MonitoringLib.MonitorIsReady(MonitorPackageTDP))
                {
                    decimal value = _theOcLib.MonitoringLib.GetValue(MonitorPackageTDP);
                    MonitorUnavailable = 0;
                    return value;
                }                
                else
                {
                    MonitorUnavailable = 1;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching Package TDP - {ex}");
                return -1;
            }
        }

        /// <summary>
        /// Gets CPU Utilization
        /// </summary>
        /// <returns>decimal value of CPU Utilization</returns>
        public decimal GetCPUUtilization(out int MonitorUnavailable)
        {
            MonitorUnavailable = 2;

            const uint MonitorCPUUtilization = 0x000003F0;
            try
            {
                if (_theOcLib.MonitoringLib.MonitorIsReady(MonitorCPUUtilization))
                {
                    decimal value = _theOcLib.MonitoringLib.GetValue(MonitorCPUUtilization);
                    MonitorUnavailable = 0;
                    return value;
                }
                else
                {
                    MonitorUnavailable = 1;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching cpu utilization - {ex}");
                return -1;
            }
        }

        /// <summary>
        /// Gets ISO ON status.
        /// </summary>
        /// <returns>Returns boolean value wether ISO ON or not.</returns>
        public bool IsIsoOn()
        {
            try
            {
                // ON is decided by the SDK's result extension, while OFF below compares against 5
                // directly, so a state can be neither on nor off.
                return ((SPEED_OPTIMIZER_RESULT)_theOcLib.TuningLib.GetSpeedOptimizerState()).IndicatesISOIsOn();
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to get ISO ON Status - {ex}");
            }
        }

        /// <summary>
        /// Gets OFF status.
        /// </summary>
        /// <returns>true if OFF otherwise false. Throws in case of exception.</returns>
        public bool IsIsoOff()
        {
            try
            {
                // Only state 5 counts as off; any other value returns false.
                return _theOcLib.TuningLib.GetSpeedOptimizerState() == 5;
            }
            catch (Exception ex)
            {
                throw new Exception($"ComInterface : Failed to get ISO OFF Status - {ex}");
            }
        }

        /// <summary>
        /// Checks whether platform environment is ready for overclocking.
        /// </summary>
        /// <returns>true if the platform environment is ready, otherwise false</returns>
        public bool PlatformCompatibilityCheck()
        {
            return _theOcLib.PlatformCompatibilityCheck();
        }

        /// <summary>
        /// Gets Installed IPF Version
        /// </summary>
        /// <param name="IsGetSuccess">out parameter to receive status if the get is successful or not.</param>
        /// <returns>Returns version as string. Empty string if there is any error.</returns>
        public string GetInstalledIpfVersion(out int IsGetSuccess)
        {
            try
            {
                // Set before the call so that it is 0 on success; the catch overwrites it with 1.
                IsGetSuccess = 0;
                return _theOcLib.SystemInfoLib.GetInstalledIpfVersion();
            }
            catch (Exception ex)
            {
                _logger.SendInfo($"ComInterface : Get Installed IPF Version failed - {ex}");
                IsGetSuccess = 1;
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets XTU Version
        /// </summary>
        /// <param name="IsGetSuccess">out parameter to receive status if the get is successful or not.</param>
        /// <returns>Returns version as string. Empty string if there is any error.</returns>
        public string GetXTUVersion(out int IsGetSuccess)
        {
            try
            {
                IsGetSuccess = 0;
                return _theOcLib.SystemInfoLib.GetProviderVersion();
            }
            catch (Exception ex)
            {
                // The same message text is used by the other getters, so the log text does not say
                // which value failed.
                _logger.SendInfo($"ComInterface : Get Installed IPF Version failed - {ex}");
                IsGetSuccess = 1;
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets Bios UPV status.
        /// </summary>
        /// <param name="IsGetSuccess">out parameter to receive status if the get is successful or not.</param>
        /// <returns>Returns Bios UPV status as bool. False in case of exception.</returns>
        public bool GetBiosUPVEnabled(out int IsGetSuccess)
        {
            try
            {
                IsGetSuccess = 0;
                return _theOcLib.SystemInfoLib.Processor.IsUnderVoltProtectionEnabled();
            }
            catch (Exception ex)
            {
                _logger.SendInfo($"ComInterface : Get Installed IPF Version failed - {ex}");
                IsGetSuccess = 1;
                return false;
            }
        }

        /// <summary>
        /// Gets HW SKU of system.
        /// </summary>
        /// <param name="IsGetSuccess">out parameter to receive status if the get is successful or not.</param>
        /// <returns>Returns HW SKU as string. Empty string if there is any exception.</returns>
        public string GetHWSKU(out int IsGetSuccess)
        {
            try
            {
                IsGetSuccess = 0;
                // The SKU is reported as the processor brand string.
                return _theOcLib.SystemInfoLib.Processor.GetBrandString();
            }
            catch (Exception ex)
            {
                _logger.SendInfo($"ComInterface : Get Installed IPF Version failed - {ex}");
                IsGetSuccess = 1;
                return string.Empty;
            }
        }

        /// <summary>
        ///     On completion of BenchMark event subscription to Client.
        /// </summary>
        /// <param name="benchResultsList">Benchmark results list</param>
        public void CaptureBenchMarkInfo(XtuBenchmarkData benchResultsList)
        {
            // Called from the SDK event; the score and status are stored before the COM event is
            // raised so the client callback reads them.
            _logger.SendInfo($"ComInterface : Benchmark event with benchmark status - {benchResultsList.Status}");
            BenchmarkScore = benchResultsList.BenchmarkScore;
            BenchmarkStatus = (int)benchResultsList.Status;
            BenchmarkRun_Event?.Invoke(this, EventArgs.Empty);
            // Unsubscribes after the first result, so each benchmark run needs
            // RegisterToXTUBenchmarkEvents called again before it starts.
            UnRegisterFromXTUBenchmarkEvent();
        }

        /// <summary>
        /// Run Benchmark
        /// </summary>
        public void RunBenchmark()
        {
          // Always runs the multi-threaded Cinebench R23 benchmark, and needs
          // InitializeBenchmarkSDK to have run first.
          _theBenchmarkLib.StartBenchmarkRun(BenchmarkId.Cinebench_R23_MT);
            _logger.SendInfo("ComInterface : Run Benchmark started");
        }

        /// <summary>
        /// Method that triggers OnXtuSleep from client.
        /// </summary>
        void OnXtuSleep()
        {
            // Forwards the broadcast event to whichever COM client subscribed; with no subscribers
            // nothing is raised.
            OnComXtuSleep?.Invoke(this, EventArgs.Empty);
            _logger.SendInfo("ComInterface : Suspend polling invoked");
        }

        /// <summary>
        /// Method that triggers OnXtuAwake from client.
        /// </summary>
        void OnXtuAwake()
        {
            OnComXtuAwake?.Invoke(this, EventArgs.Empty);
            _logger.SendInfo("ComInterface : Resume polling invoked");
        }

        /// <summary>
        ///     Method to trigger  Sleep/Resume events to TC
        /// </summary>
        /// <param name="isSuspended">pass true for OnComXtuSleep and false for OnComXtuAwake</param>
        public void TriggerXTUComEvent(bool isSuspended)
        {
            // Raises the same events as the broadcast path, so clients cannot tell a manual
            // trigger from a real sleep or wake.
            if (isSuspended)
            {
                OnComXtuSleep?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnComXtuAwake?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Check if the CPU supports overclocking</summary>
        /// <returns>true if the CPU supports overclocking, false if not</returns>
        public bool IsOverclockSupported()
        {
            try
            {
                bool isOverclockSupported = _theOcLib.SystemInfoLib.Processor.IsOverclockSupported();
                _logger.SendInfo($"ComInterface : IsOverclockSupported = {isOverclockSupported}");
                return isOverclockSupported;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while checking for overclocking support - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Is System in an unlocked state where speed guard is deactivated and OC is possible
        /// </summary>
        /// <returns>true if CPUInfo indicates unlocked state, false if not</returns>
        public bool IsSystemUnlocked()
        {
            try
            {
                bool isSystemUnlocked = _theOcLib.SystemInfoLib.Processor.IsSystemUnlocked();
                _logger.SendInfo($"ComInterface : IsSystemUnlocked = {isSystemUnlocked}");
                return isSystemUnlocked;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while checking if system is unlocked - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Checks if TurboBoost is enabled
        /// </summary>
        /// <returns>True if enabled, false if not enabled</returns>
        public bool IsTurboBoostTechnologyEnabled()
        {
            try
            {
                bool isTurboBoostTechnologyEnabled = _theOcLib.SystemInfoLib.Processor.IsTurboBoostTechnologyEnabled();
                _logger.SendInfo($"ComInterface : IsTurboBoostTechnologyEnabled = {isTurboBoostTechnologyEnabled}");
                return isTurboBoostTechnologyEnabled;
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while checking Turbo Boost Technology status - {ex}");
                return false;
            }
        }

        /// <summary>
        /// Get the number of allowed TurboBins
        /// </summary>
        /// <returns>Number of Turbo bins allowed</returns>
        public int NumAllowedOCTurboBins()
        {
            try
            { 
                // The SDK returns the count as text; a value that cannot be parsed is logged as a
                // warning and -1 is returned, just as for an exception.
                string NumAllowedOCTurboBinsString = _theOcLib.SystemInfoLib.Processor.NumAllowedOCTurboBins();
                int intConversionResult;
                if (int.TryParse(NumAllowedOCTurboBinsString, out intConversionResult))
                {
                    _logger.SendInfo($"ComInterface : NumAllowedOCTurboBins = {intConversionResult}");
                    return intConversionResult;
                }
                else
                {
                    _logger.SendWarn($"ComInterface : NumAllowedOCTurboBins value could not be parsed.");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _logger.SendError($"ComInterface : Error while fetching number of allowed OC Turbo bins - {ex}");
                return -1;
            }
        }
    }
}
