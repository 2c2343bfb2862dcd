/*
 * Holds a server entry with name, URL, BO and hosting environment, an exception that carries a
 * WsError_e code, and a relay for tool actions. ToolCommunication is a MarshalByRefObject, so it
 * is used by reference across application domain boundaries. One side calls DoAction, and every
 * subscriber to ActionEvent receives the sender, the action and the arguments.
 */
using Newtonsoft.Json;
using System;


namespace AlvoMex
{
    #region ServerData
    public class ServerData
    {
        /// <summary>
        /// Leaves every property at its default: the strings are null and Environment is AZURE, the
        /// enum's zero value.
        /// </summary>
        public ServerData()
        { }
        public ServerData(string name, string url, string bo):this(name, url, bo, "AZURE")
        { }
        /// <summary>
        /// Trims each text value and leaves null as null. This TryParse overload is case-sensitive,
        /// so "AWS" gives AWS, while "aws", null or any other unmatched text falls back to AZURE.
        /// </summary>
        public ServerData(string name, string url, string bo, string environment)
        {
            Name = name?.Trim();
            URL = url?.Trim();
            BO= bo?.Trim();
            if(Enum.TryParse<Environments_e>(environment, out Environments_e env))
            {
                Environment = env;
            }
            else
            {
                Environment = Environments_e.AZURE;
            }
        }
        public string Name { get; set; }
        public string URL { get; set; }
        public string BO { get; set; }
        public Environments_e Environment { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
    #endregion

    #region MeException
    public class MeException : System.Exception
    {
        WsError_e _error;
        /// <summary>
        /// Chains to the code constructor with GENERAL_ERROR. Error can only be NO_ERROR if that
        /// code is passed in explicitly.
        /// </summary>
        public MeException() : this(WsError_e.GENERAL_ERROR)
        {
        }

        public MeException(WsError_e error)
        {
            _error = error;
        }

        public WsError_e Error { get { return _error; } }
    }
    #endregion

    #region ToolCommunication
    public class ToolCommunication : System.MarshalByRefObject
    {

        #region Enum
        /// <summary>
        /// Several names are aliases of just three values: Connect, Open and GotoSpecificStep equal
        /// OpenTool, for example. Handlers that compare or switch on Action therefore cannot tell
        /// aliases apart.
        /// </summary>
        public enum Action { OpenTool, SelectVehicle, NextUnit, Connect = OpenTool, Open = OpenTool, GotoSpecificStep = OpenTool, Disconnect = SelectVehicle, OpenWhmclonetool = NextUnit, Applications_CloseToToolbar = NextUnit }
        #endregion

        #region Delegates

        public delegate void OpenToolDelegate(string app, params string[] args);
        public delegate void ActionEventDelegate(string toolSender, Action action, params string[] args);

        #endregion

        #region Events
        public event ActionEventDelegate ActionEvent;
        #endregion

        #region Methods
        public void DoAction(string toolSender, Action action, params string[] args)
        {
            // The event field is read once, and the call does nothing when there are no
            // subscribers.
            ActionEvent?.Invoke(toolSender, action, args);
        }
        #endregion

        #region MarshalByRefObject Overrides
        // Intialize lifetime service for unlimit Life Time (of the object created)
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
    }
    #endregion
}
