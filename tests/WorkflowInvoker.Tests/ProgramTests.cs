/*
 * Tests the WorkflowInvoker program by running its entry point once with the console captured,
 * then starting more workflows on the single runtime from WorkflowFactory and reading what Main's
 * still-hooked handlers print. RunAfterMain redirects the console, adds its own completion and
 * termination handlers, starts the workflow, and waits for those handlers before reading the
 * output.
 */
using System;
using System.IO;
using System.Threading;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Xunit;

namespace WorkflowInvoker.Tests
{
    public class ProgramTests
    {
        private static readonly string _mainOutput;

        // Main runs once a process (its wait handle is static and the runtime is shared),
        // so it runs here, before any test, and its handlers stay hooked to the runtime.
        static ProgramTests()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // Main is called by reflection with an empty argument array, and its output is read
            // only after it returns.
            typeof(WorkflowFactory).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            _mainOutput = output.ToString();
        }

        public class CompletingWorkflow : Activity
        {
        }

        public class FailingWorkflow : Activity
        {
            public FailingWorkflow()
            {
                // Throwing here makes the runtime's CreateInstance fail, so WorkflowTerminated is
                // raised with this message as the exception.
                throw new InvalidOperationException("no input");
            }
        }

        [Fact]
        public void MainRunsWorkflow1ToCompletion()
        {
            // Newlines are normalised so the expected text matches whatever Environment.NewLine
            // is.
            Assert.Equal("Waiting for workflow completion.\nWorkflow 1 completed.\nDone.\n",
                _mainOutput.Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void FactoryHandsOutOneStartedRuntime()
        {
            WorkflowRuntime runtime = WorkflowFactory.GetWorkflowRuntime();
            Assert.Same(runtime, WorkflowFactory.GetWorkflowRuntime());
            Assert.True(runtime.IsStarted);
        }

        [Fact]
        public void OtherCompletedWorkflowIsReportedAsWorkflow2()
        {
            // CompletingWorkflow is not Workflow1, and the expected report names it Workflow 2.
            Assert.Equal("Workflow 2 completed.", RunAfterMain(typeof(CompletingWorkflow)));
        }

        [Fact]
        public void FailingWorkflowIsReportedAsTerminatedWithItsMessage()
        {
            Assert.Equal("Workflow instance terminated, reason: 'no input'.", RunAfterMain(typeof(FailingWorkflow)));
        }

        // Main's handlers run first, so once the test's own has run, they have printed.
        private static string RunAfterMain(Type workflowType)
        {
            WorkflowRuntime runtime = WorkflowFactory.GetWorkflowRuntime();
            StringWriter output = new StringWriter();
            ManualResetEventSlim ended = new ManualResetEventSlim(false);
            // Each call adds another pair of handlers to the shared runtime and removes none.
            runtime.WorkflowCompleted += new EventHandler<WorkflowCompletedEventArgs>(delegate { ended.Set(); });
            runtime.WorkflowTerminated += new EventHandler<WorkflowTerminatedEventArgs>(delegate { ended.Set(); });
            Console.SetOut(output);
            runtime.CreateWorkflow(workflowType).Start();
            // The thirty-second bound makes a workflow that never ends fail the test instead of
            // hanging it.
            Assert.True(ended.Wait(TimeSpan.FromSeconds(30)));
            // Trim drops the trailing newline, leaving the single reported line.
            return output.ToString().Trim();
        }
    }
}
