/*
 * Serves as the application entry point. It allows only one instance to run and forwards the
 * command line of any later launch to the running window. It installs a last-chance exception
 * dialog, then builds the main form from the optional first argument. The form is run only if it
 * did not choose to quit during construction.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using SolmeZa.WindForms;
using SolmeZa;
using InterfaceFactoryNS;

namespace C4DProfilerV2
{
    using Array = System.Array;

    internal static class Program
    {
        private static C4DProfilerV2 _mainFrm;
        private static bool showingError;


        [STAThread]
        private static void Main(string[] args)
        {
            // Make Sure only one instance is running
            if (
                !ApplicationInstanceManager.CreateSingleInstance(Assembly.GetExecutingAssembly().GetName().Name, SingleInstanceCallback))
                return;

            // Runs before the main form is built, so the form's constructor can rely on whatever
            // it sets up.
            Factory.LoadMe();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Attached before the form is built, so exceptions thrown during construction also
            // reach the dialog.
            AppDomain.CurrentDomain.UnhandledException += ExceptionDisplayer;
            _mainFrm = new C4DProfilerV2(args.Length == 0 ? string.Empty : args[0]);
            if (_mainFrm.QuitChosen)
                return;
            Application.Run(_mainFrm);
        }


        private static void SingleInstanceCallback(object sender,
            InstanceCallbackEventArgs args)
        {
            // A second launch can arrive before the form exists; its arguments are dropped in that
            // case.
            if (args == null || _mainFrm == null) return;
            // Invoke runs the lambda on the form's thread and waits for it; the trailing true is
            // the value passed in as x.
            _mainFrm.Invoke(new Action<bool>
                (
                    x =>
                    {
                        _mainFrm.ApendArgs(args.CommandLineArgs);
                        _mainFrm.Activate(x);
                    }
                ), true);

        }

        static void ExceptionDisplayer(object sender,
            UnhandledExceptionEventArgs ee)
        {
            // Only the first unhandled exception gets a dialog; later ones are ignored for the
            // rest of the process. A non-Exception object reaches ShowException as null.
            if (showingError) return;
            DebugLogging.CleanUp();
            showingError = true;
            new ShowException(ee.ExceptionObject as Exception).ShowDialog();
        }
    }
}
