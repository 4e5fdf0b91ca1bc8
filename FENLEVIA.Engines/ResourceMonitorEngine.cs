using System;
using System.Diagnostics;
using System.Threading;

namespace FENLEVIA.Engines
{
    /// <summary>
    /// Engine that controls ram usage.
    /// </summary>
    public class ResourceMonitorEngine
    {
        #region Member variables

        PerformanceCounter _ramCounter;
        string _processName;
        Thread _worker;
        bool _runThread;
        bool _isPaused;

        /// <summary>
        /// Both values start at double.MinValue. If the constructor fails, _startRam stays at that
        /// value and the ratios below become meaningless.
        /// </summary>
        double _startRam = double.MinValue;
        double _currentRam = double.MinValue;

        #endregion

        /// <summary>
        /// Records the available memory at construction as the baseline for every later ratio. Any
        /// failure leaves _ramCounter null.
        /// </summary>
        public ResourceMonitorEngine()
        {
            try
            {
                _processName = Process.GetCurrentProcess().ProcessName;
                _ramCounter = new PerformanceCounter("Memory", "Available KBytes");
                // This first NextValue sample is the reference value; all later readings are
                // divided by it.
                _startRam = Convert.ToDouble(_ramCounter.NextValue());
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Method run in a loop to monitor the ram counter (available kilobytes)
        /// </summary>
        private void GetRamCounter()
        {
            // Checks every 10 seconds, comparing available KB to the baseline. For example,
            // 2,000,000 KB at start and 250,000 KB now gives 0.125.
            while (_runThread)
            {

                Thread.Sleep(10000);
                _currentRam = Convert.ToDouble(_ramCounter.NextValue());

                // Report the ratio of available RAM to the starting value.
                try
                {
                    FireResourceUse(_currentRam / _startRam);
                }
                catch
                {
                }

                //Available RAM has dropped to 15% of its starting value, notify the main thread to pause
                if (_currentRam / _startRam <= 0.15)
                {
                    System.GC.Collect(); // clean up
                    if (_isPaused == false)
                    {
                        try
                        {
                            // The flag is set before the event fires, so pause is signalled once
                            // per low period even if a handler throws.
                            _isPaused = true;
                            FirePauseThreads();
                        }
                        catch
                        {
                            // no-op
                        }
                    }
                }
                //Resources are back to normal, notify the main thread to resume
                else if (_currentRam / _startRam >= 0.35 && _isPaused)
                {
                    try
                    {
                        // Resume is signalled only after a pause, so listeners never see a resume
                        // without a matching pause.
                        _isPaused = false;
                        FireResumeThreads();
                    }
                    catch
                    {
                        // no-op
                    }
                }
            }
        }

        #region Exposed Methods

        /// <summary>
        /// Method to start the monitor engine as a separate thread
        /// </summary>
        public void Start()
        {
            // Without a counter (the constructor failed) there is nothing to monitor.
            if (_ramCounter == null)
            {
                return;
            }
            _runThread = true;
            _worker = new Thread(new ThreadStart(GetRamCounter));
            // A background thread, so the monitor does not keep the process alive when Stop is
            // never called.
            _worker.IsBackground = true;
            _worker.Start();
        }

        /// <summary>
        /// Method to stop the engine's monitor thread
        /// </summary>
        public void Stop()
        {
            // Clearing _runThread ends the loop on its next pass, but Abort also stops the thread
            // during its 10-second sleep.
            _runThread = false;
            if (this._worker != null)
            {
                try
                {
                    this._worker.Abort();
                    this._worker = null;
                }
                catch
                {
                    // then just ignore it
                }
            }
        }

        #endregion

        #region Event Handling

        #region PauseThreads

        /// <summary>
        /// Delegate to inform caller all threads of ram workload need to be paused
        /// </summary>
        public delegate void PauseThreadsHandler();
        public event PauseThreadsHandler PauseThreads;
        private void FirePauseThreads()
        {
            try
            {
                PauseThreads();
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region ResumeThreads

        /// <summary>
        /// Delegate to inform caller all threads of ram workload can be resumed
        /// </summary>
        public delegate void ResumeThreadsHandler();
        public event ResumeThreadsHandler ResumeThreads;
        private void FireResumeThreads()
        {
            try
            {
                ResumeThreads();
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region ResourceUse

        /// <summary>
        /// Delegate to inform caller the state of ram resources with percentage available
        /// </summary>
        public delegate void ResourceUseChangedHandler(double d);
        public event ResourceUseChangedHandler ResourceUseChanged;
        private void FireResourceUse(double d)
        {
            try
            {
                ResourceUseChanged(d);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #endregion
    }
}
