// Stand-in for Windows Workflow Foundation 3 (System.Workflow.*), which exists only in the
// .NET Framework on Windows and is served by no package. It holds only the members that
// WorkflowInvoker calls: a workflow runs by creating an instance of its type on the thread pool.
using System.Reflection;
using System.Threading;
using System.Workflow.ComponentModel;

namespace System.Workflow.ComponentModel
{
    public class Activity
    {
    }
}

namespace System.Workflow.Activities
{
    public class SequentialWorkflowActivity : Activity
    {
    }
}

namespace System.Workflow.Runtime
{
    public class WorkflowRuntime
    {
        // No workflow here waits, so nothing raises WorkflowIdled.
#pragma warning disable 0067
        public event EventHandler<WorkflowEventArgs> WorkflowIdled;
#pragma warning restore 0067
        public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

        public bool IsStarted { get; private set; }

        public void StartRuntime()
        {
            IsStarted = true;
        }

        public void StopRuntime()
        {
            IsStarted = false;
        }

        /// <summary>
        /// Unlike the real runtime, which starts itself here if stopped, this stub never checks
        /// IsStarted; the type is first used in Start.
        /// </summary>
        public WorkflowInstance CreateWorkflow(Type workflowType)
        {
            return new WorkflowInstance { Runtime = this, WorkflowType = workflowType };
        }

        internal void Run(object workflowType)
        {
            Activity workflow;
            try
            {
                workflow = (Activity)Activator.CreateInstance((Type)workflowType);
            }
            catch (TargetInvocationException e)
            {
                WorkflowTerminated?.Invoke(this, new WorkflowTerminatedEventArgs { Exception = e.InnerException });
                return;
            }
            WorkflowCompleted?.Invoke(this, new WorkflowCompletedEventArgs { WorkflowDefinition = workflow });
        }
    }

    public class WorkflowInstance
    {
        internal WorkflowRuntime Runtime;
        internal Type WorkflowType;

        public void Start()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(Runtime.Run), WorkflowType);
        }
    }

    public class WorkflowEventArgs : EventArgs
    {
    }

    public class WorkflowCompletedEventArgs : WorkflowEventArgs
    {
        public Activity WorkflowDefinition { get; internal set; }
    }

    public class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        public Exception Exception { get; internal set; }
    }
}
