namespace Alvovio.Diag.Framework.Win
{
    using System;
    using System.Collections.Generic;
    using System.Security.Principal;

    using Newtonsoft.Json;

    public class APICommand
    {
        private uint _SerialNumber = 0;
        private string _Name = "";
        private string _Arguments = "";
        private APIListener _API;
        internal bool _HasResponded = false;

        /// <summary>
        /// These values are sent as uint status codes, so existing numbers must not change.
        /// </summary>
        public enum CommandStatus : int
        {
            OK = 0,          // The command was completed and provided a "true" result
            False = 1,       // The command was completed and provided a "false" result
            Canceled = 2,    // The command was canceled
            Exception = 3,   // The command failed with an exception
            NoEffect = 4,    // The command finished but there was nothing to do
        }

        internal APICommand(uint serial_no, String name, String json_args, APIListener api)
        {
            _SerialNumber = serial_no;
            _Name = name;
            _API = api;
            _Arguments = json_args;
        }

        public void SendResponse(CommandStatus status, object result = null)
        {
            // A command gets exactly one response. The flag is set before serializing, so even a
            // failed attempt counts, and a second call throws InvalidOperationException.
            if (_HasResponded)
                throw new System.InvalidOperationException();
            _HasResponded = true;
            string returnData;
            try {
                // A null result serializes to the JSON text "null".
                returnData = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                _API.SendResponse(_SerialNumber, (uint)status, returnData);
            } catch {
                // A failure here means there is an error with the implementation of command result.
                _API.SendResponse(_SerialNumber, (uint)CommandStatus.Exception, "");
                // The Exception status is already queued, so a caller's fallback SendResponse on
                // this command will throw InvalidOperationException.
                throw;
            }
            return;
        }

        public String Name { get { return _Name; } }
        public String JsonArguments { get { return _Arguments; } }
    }

    public abstract class APICommandHandler
    {
        // Derived classes should implement this procedure to execute the command and return its status.
        // The result object is serialized and sent back as the command response.
        protected abstract APICommand.CommandStatus DoCommand(APICommand command, out object result);
        protected abstract string CommandName { get; }
        internal bool HandleCommand(APICommand command)
        {
            // only handle this command if its name matches the name this handler is responsible for
            if (command == null || command.Name != CommandName)
                return false;

            try {
                // Call the derived class to handle this command
                object result;
                APICommand.CommandStatus status = DoCommand(command, out result);
                // Send the response
                command.SendResponse(status, result);
            }catch{
                // something terrible happened. DoCommand may fail if command.SendResponse was called multiple times.
                command.SendResponse(APICommand.CommandStatus.Exception);
            }
            return true;
        }
    }

    public abstract class APICommandHandler<T> : APICommandHandler
    {
        protected sealed override APICommand.CommandStatus DoCommand(APICommand command, out object result)
        {
            // unpack the command arguments from command into typed argument variable
            T args = default(T);
            try {
                // Missing or malformed JSON leaves args at default(T), which is null for reference
                // types, so handlers must accept it.
                if (command.JsonArguments != null)
                    args = JsonConvert.DeserializeObject<T>(command.JsonArguments);
            } catch {
                args = default(T);
            }
            // Call the derived class
            return DoCommand(args, out result);
        }
        // Derived class should implement this procedure insead of command handling.
        protected abstract APICommand.CommandStatus DoCommand(T arguments, out object result);
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// First match wins, so handler order decides which handler serves a name claimed twice.
        /// Returns false when no handler matches or the command is null.
        /// </summary>
        public static bool HandleCommand(this IEnumerable<APICommandHandler> handlers, APICommand command)
        {
            // Call all the handlers in turn; if any of them return true break the loop
            foreach (var h in handlers) {
                if (h.HandleCommand(command))
                    return true;
            }
            return false;
        }
    }

}
