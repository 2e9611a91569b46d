/*
 * Builds window view models from a loosely typed parameter dictionary. CreateViewModel picks a
 * builder by the exact requested type T, and each builder reads its own string keys, falling back
 * to defaults when optional keys are absent. The process, task and Windows Update builders log bad
 * input and rethrow it as ArgumentException. Process and task windows share one entry point that
 * chooses by key, and a task window receives a delegate from CreateTask that TaskVM later invokes
 * in the background.
 */
using System;
using System.Collections.Generic;
using Alvovio.Help.UI;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// This class determines which IWindowViewmodel class to return, depending on the passed parameters
    /// </summary>
    public abstract class ViewModelFactory
    {
        /// <summary>
        /// Creates a view model object to help display window content
        /// </summary>
        /// <typeparam name="T">The window view model interface type</typeparam>
        /// <param name="parameters">The parameters to determine the type of WindowViewModel to return</param>
        /// <returns>An instance of the requested window view model</returns>
        public static IWindowViewModel CreateViewModel<T>(Dictionary<string, object> parameters)
            where T : IWindowViewModel
        {
            // Both types go through CreateProcessVM, so the dictionary keys, not T, decide which
            // of the two is built.
            if (typeof(T) == typeof(ProcessOutputVM) || typeof(T) == typeof(TaskVM))
            {
                return CreateProcessVM(parameters);
            }
            else if (typeof(T) == typeof(WindowsUpdateVM))
            {
                return CreateWindowsUpdateVM(parameters);
            }
            else if (typeof(T) == typeof(LMIConnectionVM))
            {
                return CreateLMIConnectionVM(parameters);
            }
            else if (typeof(T) == typeof(CaseAuthorizationVM))
            {
                return CreateCaseAuthorizationVM(parameters);
            }
            else if(typeof(T) == typeof(CaseIdVM))
            {
                return CreateCaseIdVM(parameters);
            }
            else if(typeof (T)== typeof (CtuNotesVM))
            {
                return CreateCtuNotesVM(parameters);
            }
            else
            {
                // Any other type is created through its parameterless constructor and the
                // dictionary is ignored; a type without such a constructor makes Activator throw.
                return (T)Activator.CreateInstance(typeof(T));
            }
            
        }

        #region CreateViewModel

        private static IWindowViewModel CreateCtuNotesVM(Dictionary<string, object> parameters)
        {
            // EnableReport is false when the dictionary or the key is absent; a present value must
            // be a boxed bool, or the cast throws.
            return new CtuNotesVM(parameters != null && parameters.ContainsKey("EnableReport") && (bool) parameters["EnableReport"]);
        }

        private static IWindowViewModel CreateCaseIdVM(Dictionary<string, object> parameters)
        {
            var vm = new CaseIdVM();

            //we expect the data entered into the text box is already validated
            vm.CaseId = parameters != null && parameters.ContainsKey("CaseId") && parameters["CaseId"] != null
                ? parameters["CaseId"].ToString()
                : string.Empty;

            return vm;
        }

        private static IWindowViewModel CreateCaseAuthorizationVM(Dictionary<string, object> parameters)
        {
            // Missing keys fall back to the enum's default value, empty data and no upload on
            // exit.
            var uploadType = (int) (parameters != null && parameters.ContainsKey("UploadType") ? (SfdcUploadType) parameters["UploadType"] : default(SfdcUploadType));
            var data = parameters != null && parameters.ContainsKey("Data") ? parameters["Data"].ToString() : string.Empty;
            var uploadOnExit = (parameters != null && parameters.ContainsKey("UploadOnExit") && (bool) parameters["UploadOnExit"]);

            return new CaseAuthorizationVM((SfdcUploadType)uploadType, uploadOnExit)
            {
                UploadData = data
            };
        }

        private static IWindowViewModel CreateLMIConnectionVM(Dictionary<string, object> parameters)
        {
            // The connection view model gets the inverse of the flag: SafeMode true builds
            // LMIConnectionVM(false) with IsSafeMode true, and an absent key builds
            // LMIConnectionVM(true).
            var safeMode = parameters != null && parameters.ContainsKey("SafeMode") && (bool)parameters["SafeMode"];
            return new LMIConnectionVM(!safeMode) {IsSafeMode = safeMode};
        }

        private static IWindowViewModel CreateWindowsUpdateVM(Dictionary<string, object> parameters)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");

            try
            {
                // Success is required: a missing key throws KeyNotFoundException and a non-bool
                // value throws InvalidCastException, and both are logged and rethrown as
                // ArgumentException with the original as the inner exception.
                return new WindowsUpdateVM((bool)parameters["Success"]);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                throw new ArgumentException("parameters", ex);
            }
        }

        /// <summary>
        /// A parameterless delegate returning object; TaskVM invokes it with its Parameters, so a
        /// task built from it needs Arguments to be null or empty.
        /// </summary>
        private delegate object Task();

        private static IWindowViewModel CreateProcessVM(Dictionary<string, object> parameters)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");

            // Process is checked first, so a dictionary holding both Process and TaskType yields a
            // ProcessOutputVM, and one holding neither is rejected.
            if (parameters.ContainsKey("Process"))
            {
                return CreateProcessOutputVM(parameters);
            }

            if (parameters.ContainsKey("TaskType"))
            {
                return CreateTaskVM(parameters);
            }

            throw new ArgumentException("parameters");
        }

        private static IWindowViewModel CreateProcessOutputVM(Dictionary<string, object> parameters)
        {
            ProcessWrapper prWrapper;
            bool restart;
            ProcessEngine processEngine;
            LtString title;
            try
            {
                // The 'as' casts yield null rather than throwing when a value has another type,
                // while a non-bool EnableRestart fails the unboxing and lands in the catch.
                prWrapper = parameters["Process"] as ProcessWrapper;
                restart = parameters.ContainsKey("EnableRestart") && (bool)parameters["EnableRestart"];
                processEngine = parameters.ContainsKey("ProcessEngine") ? parameters["ProcessEngine"] as ProcessEngine : null;
                title = parameters.ContainsKey("Title") ? new LtString(parameters["Title"] as string) : new LtString();
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                throw new ArgumentException("parameters", ex);
            }

            return new ProcessOutputVM(prWrapper, title, restart, processEngine);
        }

        private static IWindowViewModel CreateTaskVM(Dictionary<string, object> parameters)
        {
            TaskType taskType;
            object[] arguments;
            LtString title;
            try
            {
                // TaskType must be present and hold a TaskType value; a missing key or a wrong
                // type is logged and turned into ArgumentException, and Arguments that are not an
                // object[] become null.
                taskType = (TaskType)parameters["TaskType"];
                arguments = parameters.ContainsKey("Arguments") ? parameters["Arguments"] as object[] : null;
                title = parameters.ContainsKey("Title") ? new LtString(parameters["Title"] as string) : new LtString();
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                throw new ArgumentException("parameters", ex);
            }

            return new TaskVM(title)
                {
                    Task = CreateTask(taskType),
                    Parameters = arguments
                };
        }

        private static Delegate CreateTask(TaskType taskType)
        {
            Task task = null;
            if (taskType == TaskType.CreateRestorePoint)
            {
                task = () =>
                    {
                        // Example: if the first attempt creates a point that fails validation and
                        // the second creates and validates one, the result is 0; two failed
                        // attempts leave 1, which TaskVM reports as failure. Validation runs only
                        // after a successful creation because && short-circuits.
                        const int tryCount = 2;
                        var returnValue = 1;
                        for (var index = 0; index < tryCount; index++)
                        {
                            if (SystemRestore.CreateRestorePoint() && SystemRestore.ValidateLastRestorePoint())
                            {
                                returnValue = 0;
                                break;
                            }
                        }
                        return returnValue;
                    };
            }
            return task;
        }

        #endregion
    }
}
