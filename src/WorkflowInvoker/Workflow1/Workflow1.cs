using System.Workflow.Activities;

namespace Workflow1
{
    /// <summary>
    /// The workflow that WorkflowInvoker runs.
    /// </summary>
    public sealed class Workflow1 : SequentialWorkflowActivity
    {
    }
}
