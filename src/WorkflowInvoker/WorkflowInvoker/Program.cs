/*
 * Runs one Workflow1 instance on the shared runtime from WorkflowFactory and blocks the main
 * thread until that instance ends. The handlers are attached before the instance starts, so early
 * events are not missed. The completed and terminated handlers signal the static AutoResetEvent
 * that Main waits on, while the idled handler only logs.
 */
using System;
using System.Workflow.Runtime;
using System.Threading;
using Workflow1;

namespace WorkflowInvoker
{
    class Program
    {
        /// <summary>
        /// Starts unsignaled, so WaitOne in Main blocks until a handler calls Set.
        /// </summary>
        static AutoResetEvent waitHandle = new AutoResetEvent(false);

        static void Main(string[] args)
        {
            //instantiate the workflow runtime
            WorkflowRuntime workflowRuntime = WorkflowFactory.GetWorkflowRuntime();

            //Add the WorkflowIdled, WorkflowCompleted and WorkflowTerminated event handlers.
            workflowRuntime.WorkflowIdled += new EventHandler<WorkflowEventArgs>(workflowIdled);
            workflowRuntime.WorkflowCompleted += new EventHandler<WorkflowCompletedEventArgs>(workflowCompleted);
            workflowRuntime.WorkflowTerminated += new EventHandler<WorkflowTerminatedEventArgs>(workflowTerminated);

            Console.WriteLine("Waiting for workflow completion.");

            //Create the workflow and start it running.
            WorkflowInstance instance = null;
            instance = workflowRuntime.CreateWorkflow(typeof(Workflow1.Workflow1));
            instance.Start();

            // Blocks until workflowCompleted or workflowTerminated signals; if neither event
            // fires, Main never returns.
            waitHandle.WaitOne();
            Console.WriteLine("Done.");

        }

        static void workflowTerminated(object sender, WorkflowTerminatedEventArgs e)
        {
            Console.WriteLine("Workflow instance terminated, reason: '{0}'.", e.Exception.Message);
            waitHandle.Set();
        }

        static void workflowCompleted(object sender, WorkflowCompletedEventArgs e)
        {
            // Any definition that is not a Workflow1 is reported as workflow 2.
            if (e.WorkflowDefinition is Workflow1.Workflow1)
            {
                Console.WriteLine("Workflow 1 completed.");
            }
            else
            {
                Console.WriteLine("Workflow 2 completed.");
            }
            waitHandle.Set();
        }

        static void workflowIdled(object sender, WorkflowEventArgs e)
        {
            Console.WriteLine("Workflow instance idled.");
        }
    }
}
