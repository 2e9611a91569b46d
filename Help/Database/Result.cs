/*
 * Holds a status, a message and an optional exception describing how a database load or command
 * ended. It is built either directly or from a DbAccessCmd.Result.
 */
using System;
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using LibWin_DateTimeUtility = Alvovio.Diag.Framework.WinApi.DateTimeUtility;
using SymHelpSharedGlobals = Alvovio.Help.Globals;

namespace Alvovio.Help.Database
{
    public class Result
    {
        public enum StatusType
        {
            Success,
            Error,
            Exception
        }

        public StatusType Status { get; private set; }
        public Exception Exception { get; private set; }
        /// <summary>
        /// Set by both string constructors and by conversion for Success, Error and Unknown;
        /// converting an Exception status leaves it null.
        /// </summary>
        public string Message { get; private set; }

        public Result(StatusType status, string message)
        {
            Status = status;
            Message = message;
        }

        public Result(StatusType status, string message, Exception exception)
             : this(status, message)
        {
            Exception = exception;
        }

        /// <summary>
        /// Success keeps Data's text as Message. Error stores an Exception found in Data along with
        /// its message, or else Data's text. Unknown is reported as Error with a message saying the
        /// command did not execute.
        /// </summary>
        public Result(DbAccessCmd.Result result)
        {
            switch (result.Status)
            {
                case DbAccessCmd.Status.Success:
                    Status = StatusType.Success;
                    Message = result.Data.ToString();
                    break;

                case DbAccessCmd.Status.Error:
                    Status = StatusType.Error;

                    if (result.Data is Exception)
                    {
                        Exception = result.Data as Exception;
                        Message = Exception.Message;
                    }
                    else
                    {
                        Message = result.Data.ToString();
                    }
                    break;

                case DbAccessCmd.Status.Exception:
                    Status = StatusType.Exception;
                    // In this case Data must hold an Exception for the cast to succeed.
                    Exception = (Exception)result.Data;
                    break;
                case DbAccessCmd.Status.Unknown:
                    Status = StatusType.Error;
                    Message = string.Format("Status was Unknown, which indicates the command did not execute.  Its message is: {0}", result.Data);
                    break;

            }
        }
    }
}
