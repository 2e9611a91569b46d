/*
 * Static helpers that query, start and stop Windows services through ServiceController. The public
 * start and stop methods open a controller by name, act on its current status and hand the open
 * controller to private overloads. Those overloads poll in 250 ms steps, check the background
 * worker for cancellation and report progress computed by PercentFromQuarterSecond. Failures
 * caught in WaitForServiceStop, WaitForServiceStart and StopService are also kept in the shared
 * static Exception field, and no method here clears it.
 */
using System;
using System.ServiceProcess;
using Alvovio.Help;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    static public class ServiceControls
    {
        static public Exception Exception; //!< If an exception was encountered, it will be assigned to this 

        /// <summary>
        /// Reading Status throws when the service cannot be found or queried; any such exception
        /// makes the result false and is not stored.
        /// </summary>
        static public bool IsInstalled(string sService)
        {
            using(var service = new ServiceController(sService))
            {
                try
                {
                    var status = service.Status;
                    return (true);
                }
                catch { }
            }

            return (false);
        }

        /// <summary>
        /// Exceptions from the controller propagate to the caller; the initial Stopped value is
        /// overwritten whenever the read succeeds.
        /// </summary>
        static public ServiceControllerStatus GetCurrentStatus(string sService)
        {
            var status = ServiceControllerStatus.Stopped;
            using (var service = new ServiceController(sService)) status = service.Status;

            return (status);
        }

        /// <summary>
        /// Maps a poll count n to a percentage that rises quickly and then flattens toward 100
        /// without reaching it, using 1 - 1/((n-1)/40 + 1). For example, 0 gives 0, 2 gives 2, 41
        /// gives 50 and 121 gives 75. Position 1 is treated as 1.1, so it lands just above zero and
        /// truncates to 0.
        /// </summary>
        static int PercentFromQuarterSecond(int Position)
        {
            double Percent = 0.0;
            int LimitSeconds = 10;
            int LimitQuarters = LimitSeconds * 4;

            if ((LimitQuarters > 0) && (Position > 0))
            {
                double actual = (Position == 1) ? 1.1 : Position;
                Percent = 1.0 - (1.0 / (((actual - 1.0) / LimitQuarters) + 1.0));
            }
            else
            {
                Percent = 0.0;
            }

            return (Math.Min(100, Math.Max(0, (int) (Percent * 100.0))));
        }

        /// <summary>
        /// Does not issue a stop. An already Stopped service returns true at once and only
        /// StopPending is waited on; any other state returns false.
        /// </summary>
        static public bool WaitForServiceStop(string serviceName, ScriptBackgroundWorker bw)
        {
            try
            {
                using (var service = new ServiceController(serviceName))
                {
                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Stopped:
                            return (true);

                        case ServiceControllerStatus.StopPending:
                            return (WaitForServiceStop(service, bw));

                        default:
                            return (false);
                    }
                }
            }
            catch (Exception e)
            {
                Exception = e;
                e.ReportTo(ReportException.To.Both);
            }

            return (false);
        }

        /// <summary>
        /// bw may be null, which disables cancellation and progress. The loop has no overall time
        /// limit: it ends when the service reports Stopped, on cancellation (returning false), or
        /// when another exception escapes to the caller.
        /// </summary>
        static bool WaitForServiceStop(ServiceController service, ScriptBackgroundWorker bw)
        {
            try
            {
                int Position = 0;
                while (service.Status != ServiceControllerStatus.Stopped)
                {
                    if (bw != null) bw.CheckForCancel();

                    // WaitForStatus throws a timeout after 250 ms; swallowing it turns each call
                    // into one poll step, so cancellation and progress are checked between steps.
                    try { service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(250)); }
                    catch (System.ServiceProcess.TimeoutException) { }

                    if (bw != null && bw.WorkerReportsProgress) bw.ReportProgress(PercentFromQuarterSecond(Position));
                    Position++;
                }
                return (true);
            }
            catch (OperationCanceledException) { }

            return (false);
        }

        /// <summary>
        /// Works like WaitForServiceStop, but first resumes a paused or pausing service with
        /// Continue. A stopped service is not started and returns false. Exceptions are also shown
        /// to the user in a message box.
        /// </summary>
        static public bool WaitForServiceStart(string serviceName, ScriptBackgroundWorker bw)
        {
            try
            {
                using (var service = new ServiceController(serviceName))
                {
                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Running:
                            return (true);

                        case ServiceControllerStatus.StartPending:
                        case ServiceControllerStatus.ContinuePending:
                            return (WaitForServiceStart(service, bw));

                        case ServiceControllerStatus.PausePending:
                        case ServiceControllerStatus.Paused:
                            service.Continue();
                            return (WaitForServiceStart(service, bw));

                        default:
                            return (false);
                    }
                }
            }
            catch (Exception e)
            {
                SdMessageBox.Show("service.Status = exception: " + e.Message + " : " + e.StackTrace);
                Exception = e;
                e.ReportTo(ReportException.To.Both);
            }

            return (false);
        }

        /// <summary>
        /// bw must not be null here, since it is used without a check. Unlike the stop loop, this
        /// one gives up with false when the service falls back to Stopped or Paused after a poll
        /// step.
        /// </summary>
        static bool WaitForServiceStart(ServiceController service, ScriptBackgroundWorker bw)
        {
            try
            {
                int Position = 0;
                while (service.Status != ServiceControllerStatus.Running)
                {
                    bw.CheckForCancel();

                    try { service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(250)); }
                    catch (System.ServiceProcess.TimeoutException) { }

                    if (bw.WorkerReportsProgress)
                    {
                        bw.ReportProgress(PercentFromQuarterSecond(Position));
                    }

                    Position++;

                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Stopped:
                        case ServiceControllerStatus.Paused:
                            return (false);
                    }
                }
                return (true);
            }
            catch (OperationCanceledException) { }

            return (false);
        }

        /// <summary>
        /// bw may be null. A service in any state other than Stopped or StopPending gets Stop
        /// followed by a wait with no time limit; a pending stop is only waited on.
        /// </summary>
        static public bool StopService(string service_name, ScriptBackgroundWorker bw)
        {
            try
            {
                using (var service = new ServiceController(service_name))
                {
                    if(bw != null && bw.WorkerReportsProgress)
                        bw.ReportProgress(0, LtString.Format("StoppingServiceX_LT", service_name));

                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Stopped:
                            return (true);

                        case ServiceControllerStatus.StopPending:
                            return (WaitForServiceStop(service, bw));

                        default:
                            service.Stop();
                            return (WaitForServiceStop(service, bw));
                    }
                }
            }
            catch (Exception e)
            {
                Exception = e;
                e.ReportTo(ReportException.To.Both);
            }
            return (false);
        }

        /// <summary>
        /// bw must not be null. Mirrors StopService for starting, but exceptions are only reported
        /// and are not stored in the Exception field.
        /// </summary>
        static internal bool StartService(string service_name, ScriptBackgroundWorker bw)
        {
            try
            {
                using (var service = new ServiceController(service_name))
                {
                    if (bw.WorkerReportsProgress)
                        bw.ReportProgress(0, LtString.Format("StartingServiceX_LT", service_name));

                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Running:
                            return (true);

                        case ServiceControllerStatus.StartPending:
                        case ServiceControllerStatus.ContinuePending:
                            return (WaitForServiceStart(service, bw));

                        case ServiceControllerStatus.PausePending:
                        case ServiceControllerStatus.Paused:
                            service.Continue();
                            return (WaitForServiceStart(service, bw));

                        default:
                            service.Start();
                            return (WaitForServiceStart(service, bw));
                    }
                }
            }
            catch (Exception e)
            {
                e.ReportTo(ReportException.To.Both);
            }
            return (false);
        }
    }
}
