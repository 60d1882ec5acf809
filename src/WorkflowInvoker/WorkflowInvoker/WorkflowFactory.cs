using System;
using System.Workflow.Runtime;

namespace WorkflowInvoker
{
    public static class WorkflowFactory
    {
        private static WorkflowRuntime _workflowRuntime = null;
        private static object _syncRoot = new Object();

        /// <summary>
        /// Create a WorkflowRuntime instance      
        /// </summary>
        /// <returns>Returns the WorkflowRuntime instance, creating it on first use</returns>
        public static WorkflowRuntime GetWorkflowRuntime()
        {
            // The lock ensures concurrent first callers share one runtime rather than each
            // creating and starting their own.
            lock (_syncRoot)
            {
                if (null == _workflowRuntime)
                {
                    AppDomain currentDomain = AppDomain.CurrentDomain;
                    // Both exit paths are hooked so the runtime is stopped however the process or
                    // domain goes away. The handler can therefore run twice.
                    currentDomain.ProcessExit += new EventHandler(StopWorkflowRuntime);
                    currentDomain.DomainUnload += new EventHandler(StopWorkflowRuntime);
                    // Used to create and manage the workflow runtime and its environment                
                    _workflowRuntime = new WorkflowRuntime();
                    _workflowRuntime.StartRuntime();
                }
            }

            // Return Workflow Runtime
            return _workflowRuntime;
        }

        /// <summary>
        /// Stops the specified WorkflowRuntime instance.
        /// </summary>
        /// <param name="sender">Contains a reference to the object, 
        /// typically, the WorkflowRuntime instance, raising the event.</param>
        /// <param name="e">An EventArgs that contains event data.</param>
        private static void StopWorkflowRuntime(object sender, EventArgs e)
        {
            if (_workflowRuntime != null)
            {
                // The IsStarted check makes a second stop call a no-op.
                if (_workflowRuntime.IsStarted)
                {
                    // A disposed runtime during shutdown is ignored, since stopping it is already
                    // moot.
                    try
                    {
                        _workflowRuntime.StopRuntime();
                    }
                    catch (ObjectDisposedException)
                    {
                        // this is a race condition between 
                        // the app domain and process
                    }
                }
            }
        }
    }

}
