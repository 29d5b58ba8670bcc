/*
 * Runs a component's serialized commands one at a time. Awake passes each listed command to the
 * subclass's InitializeCommand. ExecuteOrQueueCommand starts a command, or queues it while another
 * is still running, until that one reports completion. State enter and exit events and OnDestroy
 * are forwarded to every command in the list, whether enabled or not.
 */
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
    public abstract class BaseCommandExecutor<TCommandType, TExecutionParamType> :
            BasicViewBehaviour,
            IEnterStateHandler,
            IExitStateHandler,
            ICommandExecutor
        where TCommandType : ISerializedCommand, IDestroyableSerializedCommand, IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// Holds commands requested while another is running. OnCommandCompleted takes them out in
        /// first-in, first-out order.
        /// </summary>
        private readonly Queue<TCommandType> _commandsToExecuteQueue = new Queue<TCommandType>();
        /// <summary>
        /// True from the start of a command until its completion callback finds the queue empty, or
        /// until Execute throws.
        /// </summary>
        private bool _isExecuting;

        [SerializeField]
        protected List<TCommandType> _commands;

        public abstract void ExecuteCommand(TExecutionParamType command);
        protected abstract void InitializeCommand(TCommandType command);

        /// <summary>
        /// Called once and only once. MonoBehaviour instances should use this to perform post-compilation setup.
        /// </summary>
        private void Awake()
        {
            foreach (var command in _commands)
            {
                InitializeCommand(command);
            }
        }

        /// <summary>
        /// MonoBehaviour instances call this method when they are about to be destroyed. Generally this happens because
        /// Destroy has been called, or it is a non-static field of a Scene-owned object, and the Scene is being unloaded.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var command in _commands)
            {
                command.OnDestroy();
            }
        }

        protected void ExecuteOrQueueCommand(TCommandType command)
        {
            if (_isExecuting)
            {
                _commandsToExecuteQueue.Enqueue(command);
            }
            else
            {
                _isExecuting = true;
                InternalExecuteCommand(command);
            }
        }

        private void InternalExecuteCommand(TCommandType command)
        {
            // The callback is registered before Execute, so it is already in place if the command
            // completes during Execute.
            command.OnComplete(OnCommandCompleted);
            try
            {
                command.Execute();
            }
            catch
            {
                // Clearing the flag lets the next request run at once. Commands already in the
                // queue stay there and run only after that next command completes.
                _isExecuting = false;
                throw;
            }
        }

        private void OnCommandCompleted()
        {
            if (_commandsToExecuteQueue.Count > 0)
            {
                // The flag stays true across this hand-off, so requests that arrive now are queued
                // behind the dequeued command.
                InternalExecuteCommand(_commandsToExecuteQueue.Dequeue());
            }
            else
            {
                _isExecuting = false;
            }
        }

        public void OnEnterState()
        {
            foreach (var command in _commands)
                command.OnEnterState();
        }

        public void OnExitState()
        {
            foreach (var command in _commands)
                command.OnExitState();
        }

        public IList<ISerializedCommand> GetCommands()
        {
            // Returns null, not an empty list, when no commands are serialized. Otherwise it
            // returns a new list.
            return _commands == null ? null : _commands.Cast<ISerializedCommand>().ToList();
        }
    }
}
